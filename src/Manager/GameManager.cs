using System;
using Assets.Core.Extensions;
using UnityEngine;

namespace Assets.Core.Manager
{
    /// <summary>
    /// Loads the content (References), builds the player's data from it and owns the sound manager.
    /// </summary>
    public class GameManager
    {
        public GameManager()
        {
            References = new References(JsonData.ParseFile(Application.dataPath + "/Core/Manager/References.json"));
            Player = new Player(References);
            SoundManager = new SoundManager();
        }

        public References References { get; private set; }

        public Player Player { get; private set; }

        public SoundManager SoundManager { get; private set; }

        /// <summary>Seconds now (Unix time).</summary>
        public double TsNow
        {
            get { return (DateTime.UtcNow - DateTime.UnixEpoch).TotalSeconds; }
        }
    }
}
