using System.Collections.Generic;
using Assets.Core.Models.PvEMaps;

namespace Assets.Core.Manager
{
    /// <summary>The player's data: a model for every PvE map of the content.</summary>
    public class Player
    {
        public readonly Dictionary<string, PveMapModel> PveMaps = new Dictionary<string, PveMapModel>();

        public Player(References references)
        {
            foreach (var pair in references.PveMapViews) PveMaps.Add(pair.Key, new PveMapModel(pair.Value));
        }
    }
}
