/*
 * Parses a zone's battles node into BattleViews keyed by battle id. ZoneModel mirrors them as
 * BattleModels that keep only that id.
 */
using System.Collections.Generic;
using Assets.Core.Extensions;
using Assets.Core.Models.PvEMaps.zones.battles;

namespace Assets.Core.Models.PvEMaps.zones
{
    public class ZoneView
    {
        public readonly Dictionary<string, BattleView> BattlesView = new Dictionary<string, BattleView>();

        public ZoneView(Dictionary<string, object> node)
        {
            foreach (var pair in node.GetNode("battles"))
                BattlesView.Add(pair.Key, new BattleView(pair.Key, (Dictionary<string, object>) pair.Value));
        }
    }

    public class ZoneModel
    {
        public readonly Dictionary<string, BattleModel> Battles = new Dictionary<string, BattleModel>();

        public ZoneModel(ZoneView view)
        {
            // The key and pair.Value.Id are the same string, since ZoneView builds each BattleView
            // with that key as its Id.
            foreach (var pair in view.BattlesView) Battles.Add(pair.Key, new BattleModel {Id = pair.Value.Id});
        }
    }
}
