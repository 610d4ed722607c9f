using System.Collections.Generic;
using System.Linq;
using Assets.Core.Extensions;
using Assets.Core.Manager;
using Assets.Core.Models.Match3;
using Assets.Core.Models.PvEMaps.zones.battles;
using Assets.Core.Models.Randoms;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The content, a host behaviour, battles and boards for the tests.</summary>
internal static class Host
{
    public static readonly GameManager Manager = new GameManager();
    public static readonly MonoBehaviour Behaviour = new GameObject().AddComponent<MonoBehaviour>();
    private const string Letters = "rgbypRGBYPtfcid#";
    private static readonly string[] Ids =
    {
        "red", "green", "blue", "yellow", "purple", "red_lined_h", "green_lined_h", "blue_lined_h", "yellow_lined_h",
        "purple_lined_h", "tower", "fence", "bonus_chest", "infects", "dropdown", "emptycell"
    };

    public static Dictionary<string, object> Node(string json)
    {
        return (Dictionary<string, object>) JsonData.Parse(json);
    }

    public static BattleView Battle(string json)
    {
        return new BattleView("test", Node(json));
    }

    public static BattleView Content(string id)
    {
        return Manager.References.PveMapViews["0"].Match3Zones["1"].BattlesView[id];
    }

    public static Match3MapVirtualPlayer Map(BattleView view, GameTypes type = GameTypes.PvEBattle, bool visually = false, bool create = true)
    {
        var map = new Match3MapVirtualPlayer(type, Manager, view, new SinRandomModel(7), Behaviour, new List<int>(), visually);
        if (create) map.Create();
        return map;
    }

    /// <summary>
    /// Puts rows of letters on the board from row 0: r g b y p pieces, R G B Y P their row bonuses,
    /// t tower, f fence, c chest, i infects, d dropdown, # hole, . empty. Forgets the record and tasks.
    /// </summary>
    public static void Paint(Match3Map map, params string[] rows)
    {
        for (var row = 0; row < rows.Length; row++)
            for (var col = 0; col < Match3Map.Width; col++)
            {
                var cell = map[row * Match3Map.Width + col];
                var letter = Letters.IndexOf(rows[row][col]);
                if (letter < 0) cell.ClearElement(null, false, string.Empty, false);
                else cell.SetElement(Ids[letter], false);
            }
        map.UncheckNew();
        map.Record.Clear();
        foreach (var task in map.Tasks) task.Count = 0;
    }

    /// <summary>A row as letters (as Paint takes them); a piece of another kind is '?'.</summary>
    public static string Row(Match3Map map, int row)
    {
        return new string(Enumerable.Range(0, Match3Map.Width).Select(col =>
        {
            var cell = map[row * Match3Map.Width + col];
            return cell.IsEmpty ? '.' : Ids.Contains(cell.Element.Id) ? Letters[System.Array.IndexOf(Ids, cell.Element.Id)] : '?';
        }).ToArray());
    }
}
