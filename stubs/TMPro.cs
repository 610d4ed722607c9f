// Stand-in for Unity's TextMeshPro package (TMPro): only the members that the project calls.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    public class TMP_Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        private int _value;

        /// <summary>Choosing another option tells the listeners, as a player's choice does.</summary>
        public int value
        {
            get { return _value; }
            set
            {
                if (value == _value) return;
                _value = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            _value = 0;
        }

        public void AddOptions(List<string> optionTexts)
        {
            foreach (var text in optionTexts) options.Add(new OptionData {text = text});
        }
    }
}
