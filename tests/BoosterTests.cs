/*
 * Builds each booster as the factory does, from the repository's node for its id or from test
 * JSON. The builder is keyed by the node's type, and each booster gets a one-task board painted
 * with Host.Paint. Each test checks the cells a booster accepts or targets and what Activate does
 * to cells, score, steps, time and the record. The default NoLines paint harvests nothing until a
 * booster acts.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Core.Extensions;
using Assets.Core.Factory;
using Assets.Core.Models.Match3;
using Assets.Core.Models.Match3.boosters;
using Assets.Core.Models.Match3.elements.behaviours.building;
using Xunit;

public class BoosterTests
{
    /// <summary>
    /// Each row shifts the r g b order by one, so no row or column holds three alike.
    /// </summary>
    private static readonly string[] NoLines = {"rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb"};

    private static Match3MapVirtualPlayer Board(params string[] rows)
    {
        var map = Host.Map(Host.Battle("{\"value\":9,\"tasks\":[{\"element\":\"tower\",\"value\":1}]}"));
        Host.Paint(map, rows.Length > 0 ? rows : NoLines);
        return map;
    }

    /// <summary>
    /// The type falls back to an empty string when the node has none.
    /// </summary>
    private static BoosterMatch3 Booster(Match3Map map, string id, string json = null)
    {
        var node = json == null ? map.BoostersRepository.GetNode(id) : Host.Node(json);
        return (BoosterMatch3) FactoryManager.Factory.Build(typeof (BoosterMatch3), node.GetString("type", ""), map, id, node);
    }

    /// <summary>
    /// Row 4 is rgb.tbrg: the tower at 36 is refused, as are an empty or null list, while the empty
    /// 35 and 28 are accepted. The bonus at 28 takes the colour of the piece there, blue in row 3's
    /// gbrgbrgb.
    /// </summary>
    [Fact]
    public void AddElementPutsTheCellsColourBonusNearTheCentreAndRefusesBuildings()
    {
        var map = Board("rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb", "rgb.tbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb");
        var booster = Booster(map, "add_element");
        Assert.False(booster.CheckActivate(new List<int> {36}) || booster.CheckActivate(new List<int>()) || booster.CheckActivate(null));
        Assert.True(booster.CheckActivate(new List<int> {35}) && booster.CheckActivate(new List<int> {28}));
        Assert.Equal(new[] {28}, booster.GetTargetCells());
        booster.Activate(new List<int> {28});
        Assert.True(map.IsBonus(map[28]));
        Assert.Equal("blue", map[28].Element.Description.FriendId);
    }

    /// <summary>
    /// Three moves left give three bonuses, each scored by a step entry on creation, 150 in all.
    /// </summary>
    [Fact]
    public void AddFatalityElementMakesABonusForEachMoveLeftScoringStepPoints()
    {
        var map = Board();
        map.Steps = 3;
        Booster(map, "add_fatality_element").Activate(new List<int> {-1});
        var bonuses = map.GetAllCells(map.IsBonus).ToList();
        Assert.Equal(3, bonuses.Count);
        Assert.Equal(150, map.Score);
        Assert.All(bonuses, cell => Assert.Equal("step", cell.Element.Scores[ActionType.Create].Single().Type));
    }

    /// <summary>
    /// Activate fires the bonus at 0 and clears row 0. An iteration called with true leaves the one
    /// at 56, and one called with false fires it. After ClearUsedBoosters, a new lined bonus at 0
    /// is left in place.
    /// </summary>
    [Fact]
    public void ActivateFatalityFiresTheFirstBonusThenOneEachIterationThatIsNotSpecial()
    {
        var map = Board("Rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "Gbrgbrgb");
        Booster(map, "activate_fatality_element").Activate(new List<int> {-1});
        Assert.Equal("........", Host.Row(map, 0));
        Assert.Single(map.GetAllCells(map.IsBonus));
        map.ProcessBoostersIteration(true);
        Assert.Single(map.GetAllCells(map.IsBonus));
        map.ProcessBoostersIteration(false);
        Assert.Equal("........", Host.Row(map, 7));
        map.ClearUsedBoosters();
        map[0].SetElement("red_lined_h", false);
        map.ProcessBoostersIteration(false);
        Assert.True(map.IsBonus(map[0]));
    }

    /// <summary>
    /// From 0 steps the free booster adds 5 and raises OnEndTurn once without counting as paid, and
    /// the paid one adds 5 more and counts. Adding time raises 20 to 35 and counts as paid.
    /// </summary>
    [Fact]
    public void AddMovesAndAddTimeLetTheGameGoOnAndCountFreeAndPaidUse()
    {
        var map = Board();
        map.Steps = 0;
        var endTurns = 0;
        map.OnEndTurn += () => endTurns++;
        Booster(map, "ui_free_add_moves").Activate(new List<int> {-1});
        Assert.Equal(new[] {5, 1, 0}, new[] {map.Steps, endTurns, map.CountUsedPayAddMovesBooster});
        Assert.True(map.IsUsedFreeBooster);
        Booster(map, "ui_add_moves").Activate(new List<int> {-1});
        Assert.Equal(new[] {10, 1}, new[] {map.Steps, map.CountUsedPayAddMovesBooster});

        var timed = Host.Map(Host.Battle("{\"type\":\"on_time\",\"value\":20,\"tasks\":[{\"element\":\"tower\",\"value\":1}]}"));
        Booster(timed, "ui_add_time").Activate(new List<int> {-1});
        Assert.Equal(new[] {35, 1}, new[] {timed.TimeLimit, timed.CountUsedPayAddMovesBooster});
        Assert.False(timed.IsUsedFreeBooster);
    }

    /// <summary>
    /// The block starts (size − 1) / 2 cells before the centre: 3 × 3 at 27 covers rows and columns
    /// 2–4. Width 4 at 26 covers columns 1–4, and at 62 its columns 5–8 are cut to 61–63, as corner
    /// 0 keeps 0, 1, 8, 9.
    /// </summary>
    [Fact]
    public void AreaDamageHitsTheWidthByHeightBlockCutAtTheEdges()
    {
        var map = Board("rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "gbrtbrgb", "rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb");
        var area = Booster(map, "area_damage");
        Assert.Equal(new[] {18, 19, 20, 26, 27, 28, 34, 35, 36}, area.GetCellsForHilight(27).Select(cell => cell.Id));
        Assert.Equal(new[] {0, 1, 8, 9}, area.GetCellsForHilight(0).Select(cell => cell.Id));
        var wide = Booster(map, "area_damage", "{\"type\":\"area_damage\",\"width\":4,\"height\":1}");
        Assert.Equal(new[] {61, 62, 63}, wide.GetCellsForHilight(62).Select(cell => cell.Id));
        Assert.Equal(new[] {25, 26, 27, 28}, wide.GetCellsForHilight(26).Select(cell => cell.Id));
        area.Activate(new List<int> {27});
        var hit = map.Record.Where(action => action.Type == ActionType.Destroy).Take(8).Select(action => action.CellId);
        Assert.Equal(new[] {18, 19, 20, 26, 28, 34, 35, 36}, hit.OrderBy(id => id));
        Assert.DoesNotContain(map, cell => cell.IsEmpty && cell.Row > 4);
        // The area's hit, and one from the line that a piece sliding in under the tower makes.
        Assert.Equal(1, ((BuildingElementBase) map[27].Element).Hp);
    }

    /// <summary>
    /// The pvp build's Create actions start at 2 or later, and its tower starts at Hp 2 against
    /// PvE's 3.
    /// </summary>
    [Fact]
    public void PvpBattleOpensWithDamageOnEveryBuilding()
    {
        var battle = Host.Battle("{\"type\":\"pvp\",\"value\":9,\"tasks\":[{\"element\":\"tower\",\"value\":2}],\"cells\":{\"60\":{\"element\":\"tower\"},\"61\":{\"element\":\"fence\"}}}");
        var pve = Host.Map(battle);
        var pvp = Host.Map(battle, GameTypes.PvpBattle, visually: true);
        Assert.All(pvp.Record.Where(action => action.Type == ActionType.Create), action => Assert.True(action.StartTime >= 2));
        Assert.Equal(3, ((BuildingElementBase) pve[60].Element).Hp);
        Assert.Equal(2, ((BuildingElementBase) pvp[60].Element).Hp);
        Assert.Equal(1, ((BuildingElementBase) pvp[61].Element).Hp);
    }

    /// <summary>
    /// The booster is made directly, not through the factory. Its State stays on through two
    /// ProcessBoostersStep calls, even across ClearUsedBoosters, and goes off at the third.
    /// </summary>
    [Fact]
    public void StateBoosterRunsOnTheMapForItsHinderSteps()
    {
        var map = Board();
        var booster = new TutorialEffectBooster(map, "tutorial_selected_booster", map.Match3Repository);
        map.ProcessBoostersStep();
        map.ProcessBoostersStep();
        map.ClearUsedBoosters();
        Assert.True(booster.State);
        map.ProcessBoostersStep();
        Assert.False(booster.State);
    }
}
