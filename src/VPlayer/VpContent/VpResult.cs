using System.IO;
using UnityEngine;

namespace Assets.Core.VPlayer.VpContent
{
    /// <summary>
    /// The log under the data folder: Load reads it (empty when there is none yet), Save appends a
    /// report.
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
            if (File.Exists(_logPath)) result = File.ReadAllText(_logPath);
            return result;
        }

        public void Save(string str)
        {
            File.AppendAllText(_logPath, str);
        }
    }
}
