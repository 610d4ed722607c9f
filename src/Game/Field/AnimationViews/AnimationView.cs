using System;
using System.Collections;
using UnityEngine;

namespace Assets.Core.Game.Field.AnimationViews
{
    /// <summary>An effect on the field: Play shows it, and once it has played it asks to be destroyed.</summary>
    public class AnimationView : MonoBehaviour
    {
        protected Manager.GameManager Manager;

        public event Action<AnimationView> OnCallDestroy;

        public void Init(Manager.GameManager manager, object data)
        {
            Manager = manager;
        }

        public void Play()
        {
            StartCoroutine(Playing());
        }

        private IEnumerator Playing()
        {
            yield return new WaitForEndOfFrame();
            if (OnCallDestroy != null) OnCallDestroy(this);
        }
    }
}
