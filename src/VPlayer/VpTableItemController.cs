using UnityEngine;
using UnityEngine.UI;

namespace Assets.Core.VPlayer
{
    /// <summary>A result row of the virtual player's table.</summary>
    public class VpTableItemController : MonoBehaviour
    {
        public Text NumLabel;
        public Text StepsLabel;
        public Text ScoreLabel;
        public Text WinFailLabel;
        public Text DamageLabel;
        public Text FuuuFactorLabel;
    }
}
