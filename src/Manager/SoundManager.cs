using UnityEngine;

namespace Assets.Core.Manager
{
    public class SoundManager
    {
        /// <summary>Plays the sound through the host, which tells it in its log.</summary>
        public void PlaySound(string id)
        {
            Debug.Log("PlaySound " + id);
        }
    }
}
