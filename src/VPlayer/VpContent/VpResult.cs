using UnityEngine;

namespace Assets.Core.VPlayer.VpContent
{
    /// <summary>
    /// Builds the log path under the data folder; Load returns an empty string and Save does
    /// nothing.
    /// </summary>
    internal class VpResult
    {
        private readonly string _logPath;

        public VpResult()
        {
            _logPath = Application.dataPath+ "/VPlayerLog.txt";
        }
        
        public string Load()
        {
            var result = string.Empty;

            return result;
        }

        public void Save(string str)
        {
        }
    }
}
