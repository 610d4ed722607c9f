/*
 * Drives whole battles and single stages of the match-3 board through the Host helpers. A battle's
 * JSON becomes a Match3MapVirtualPlayer, and Host.Paint lays pieces as eight-letter rows. Each
 * test then calls one stage (Harvesting, ShiftDownMapIteration, ProcessingActions, GameMatch3Vp)
 * and checks cells, score, tasks and the action Record. Cell ids run row by row from the top, id =
 * row * 8 + column. The time test advances the stubbed host with MonoBehaviour.RunFrame, and the
 * infects test sets the static Infects.IsAvailable and never resets it.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Core.Models.Match3;
using Assets.Core.Models.Match3.elements.behaviours.building;
using UnityEngine;
using Xunit;

public class BoardTests
{
    /// <summary>
    /// Two goals, tower 2 and ice 4, six in all; the FuuuFactor test's percentages are taken from
    /// them.
    /// </summary>
    private const string NoCreators = "{'type':'steps','value':10,'tasks':[{'element':'tower','value':2},{'element':'ice','value':4}]}";

    /// <summary>
    /// Single quotes keep the test JSON readable and become the double quotes JSON needs; the type
    /// defaults to PvEBattle, and the infects Hp check shows that the type matters.
    /// </summary>
    private static Match3MapVirtualPlayer Plain(string json = NoCreators, GameTypes type = GameTypes.PvEBattle)
    {
        return Host.Map(Host.Battle(json.Replace('\'', '"')), type);
    }

    /// <summary>
    /// Always plays the first move CheckFieldAvailable offers until OnGameover fires, so the board
    /// must not run out of moves first. Each move must cost one step and leave no empty cell, and
    /// every move but the last raises OnEndTurn, since the move that ends the game gets no turn
    /// end.
    /// </summary>
    [Fact]
    public void ContentBattlePlaysMoveByMoveToGameOver()
    {
        var map = Host.Map(Host.Content("1"));
        int endTurns = 0, moves = 0;
        bool? victory = null;
        map.OnEndTurn += () => endTurns++;
        map.OnGameover += isVictory => victory = isVictory;
        while (victory == null)
        {
            var variant = map.CheckFieldAvailable()[0];
            var steps = map.Steps;
            map.ProcessingActions(variant.CellFrom, variant.CellTo);
            moves++;
            Assert.Equal(steps - 1, map.Steps);
            Assert.DoesNotContain(map, cell => cell.IsEmpty);
            Assert.Equal(moves - (victory == null ? 0 : 1), endTurns);
        }
        // Victory must match all tasks being done, and a defeat may come only with the steps used
        // up.
        Assert.Equal(map.Tasks.All(task => task.IsComplete), victory);
        Assert.True(victory == true || map.Steps == 0);
        Assert.True(map.Score > 0 && map.SpentSteps == moves);
    }

    /// <summary>
    /// With visually on, ProcessingActions raises OnExchange once with 3, the code
    /// CheckProcessAvailable gives a swap that makes a line. It holds the turn's record back until
    /// GameMatch3Vp hands it to OnShowIterationsRecord, where the swap comes first and no destroy
    /// starts before 0.2.
    /// </summary>
    [Fact]
    public void VisualMapHandsTheExchangeAndThenTheTurnsRecord()
    {
        var map = Host.Map(Host.Content("1"), visually: true);
        var exchanges = new List<int>();
        Match3MapActionsRecord shown = null;
        map.OnExchange += (process, cell1, cell2, id) => exchanges.Add(process);
        map.OnShowIterationsRecord += record => shown = record;
        var variant = map.CheckFieldAvailable()[0];
        // Drops what board creation recorded, so the record under test starts with the swap.
        map.Record.Clear();
        map.ProcessingActions(variant.CellFrom, variant.CellTo);
        Assert.Equal(new[] {3}, exchanges);
        Assert.Null(shown);
        map.GameMatch3Vp();
        Assert.Same(map.Record, shown);
        Assert.Equal(ActionType.Interaction, shown[0].Type);
        Assert.All(shown.Where(action => action.Type == ActionType.Destroy), action => Assert.True(action.StartTime >= 0.2f));
        Assert.Contains(shown, action => action.Type == ActionType.Move && action.FromCreater);
    }

    /// <summary>
    /// Pieces go in columns 1, 2, 4, 5 and 7 (id % 8 % 3 != 0), giving 5 × 8 = 40 frozen cells.
    /// Colour is (row + column / 3) % 2, so row 0 reads red at 1–2, blue at 4–5 and red at 7, and
    /// each column alternates. Only columns 0, 3 and 6 are generated; a score of 0 means none of
    /// them completed a line, such as a red beside the red pair.
    /// </summary>
    [Fact]
    public void StartingBoardHasNoLineWithTheBattlesOwnPieces()
    {
        var cells = Enumerable.Range(0, 64).Where(id => id % 8 % 3 != 0).Select(id =>
            "'" + id + "':{'element':'" + ((id / 8 + id % 8 / 3) % 2 == 0 ? "red" : "blue") + "','effect':'frozen'}");
        var map = Plain("{'value':9,'cells':{" + string.Join(",", cells) + "}}");
        Assert.Equal(0, map.Score);
        Assert.Equal(40, map.Count(map.IsHasEffect));
    }

    /// <summary>
    /// Cells 0 and 9 are diagonal, not side by side, and such a swap ends the game as a defeat.
    /// </summary>
    [Fact]
    public void SwapOfCellsThatAreNotNeighboursLoses()
    {
        var map = Plain();
        bool? victory = null;
        map.OnGameover += isVictory => victory = isVictory;
        map.ProcessingActions(0, 9);
        Assert.False(victory);
    }

    /// <summary>
    /// on_time copies its value 5 into both TimeLimit and Steps, and the game is over only when
    /// TimeLimit reaches 0.
    /// </summary>
    [Fact]
    public void TunerSetsTheRulesOfEachBattleType()
    {
        var time = Plain("{'type':'on_time','value':5,'tasks':[{'element':'tower','value':1}]}");
        Assert.Equal(new[] {5, 5}, new[] {time.TimeLimit, time.Steps});
        Assert.Equal(GameTypes.Time, time.GameType);
        Assert.False(time.GameOverCondition(time));
        time.TimeLimit = 0;
        Assert.True(time.GameOverCondition(time));

        // In pvp, completing only the first of two tasks already wins, yet the game goes on until
        // Steps reach 0.
        var pvp = Plain("{'type':'pvp','value':3,'tasks':[{'element':'tower','value':1},{'element':'ice','value':1}]}");
        Assert.False(pvp.GameOverCondition(pvp) || pvp.VictoryCondition(pvp));
        pvp.Tasks[0].Count = 1;
        Assert.True(pvp.VictoryCondition(pvp));
        Assert.False(pvp.GameOverCondition(pvp));
        pvp.Steps = 0;
        Assert.True(pvp.GameOverCondition(pvp));

        // A balloon battle with an ice task is lost at once when no ice trigger is on the board,
        // while one trigger at 9 keeps it going.
        var iced = Plain("{'type':'balloon','value':3,'tasks':[{'element':'ice','value':9}],'cells':{'9':{'trigger':'ice'}}}");
        Assert.False(iced.GameOverCondition(iced));
        var bare = Plain("{'type':'balloon','value':3,'tasks':[{'element':'ice','value':9}]}");
        Assert.True(bare.GameOverCondition(bare) && !bare.VictoryCondition(bare));

        // With steps, finishing the task ends the game as a win, unless need_spend_moves makes the
        // player use the moves that remain.
        var steps = Plain("{'type':'steps','value':4,'tasks':[{'element':'tower','value':1}]}");
        steps.Tasks[0].Count = 1;
        Assert.True(steps.GameOverCondition(steps) && steps.VictoryCondition(steps));
        var spend = Plain("{'type':'steps','value':4,'need_spend_moves':true,'tasks':[{'element':'tower','value':1}]}");
        spend.Tasks[0].Count = 1;
        Assert.False(spend.GameOverCondition(spend));

        // When the battle names no type, the tasks choose it: a dropdown task gives DropDown, and
        // a bonus_chest task beside it gives FindChest.
        Assert.Equal(GameTypes.DropDown, Plain("{'value':4,'tasks':[{'type':'dropdown','element':'dropdown','value':2}]}").GameType);
        Assert.Equal(GameTypes.FindChest, Plain("{'value':4,'tasks':[{'type':'dropdown','element':'dropdown','value':2},{'element':'bonus_chest','value':1}]}").GameType);
        Assert.Equal(GameTypes.Steps, steps.GameType);
    }

    /// <summary>
    /// Only the listed cells become creators and dropdown exits. A web with no element gets a
    /// simple piece under it, and the battle's own red at 11 is not marked new. Infects start with
    /// Hp 1 in PvE and 2 in a PvpBattle.
    /// </summary>
    [Fact]
    public void TunerPlacesTheBattlesCellsInTwoPasses()
    {
        const string cells = "{'value':9,'cells':{'0':{'creater':true},'56':{'dropdown':true},'9':{'trigger':'ice'}," +
                             "'10':{'element':'tower','effect':'frozen'},'11':{'element':'red','effect':'web'},'12':{'effect':'web'}," +
                             "'13':{'element':'emptycell'},'14':{'element':'infects'},'15':{'element':'tower','effect':'web'}}}";
        var map = Plain(cells);
        Assert.True(map[0].IsCreator && map[56].IsDropdown && !map[1].IsCreator && !map[57].IsDropdown);
        Assert.True(map.IsTrigger(map[9], "ice") && map.CanChain(map[9]));
        Assert.Equal(new[] {"tower", "red", "emptycell", "infects"}, new[] {10, 11, 13, 14}.Select(id => map[id].Element.Id));
        Assert.Equal(new[] {"frozen", "web", "web", "web"}, new[] {10, 11, 12, 15}.Select(id => map[id].Element.Effect.Id));
        Assert.True(map.IsSimple(map[12]) && !map[11].Element.IsNew);
        Assert.Equal(1, ((BuildingElementBase) map[14].Element).Hp);
        var pvp = Plain(cells, GameTypes.PvpBattle);
        Assert.Equal(2, ((BuildingElementBase) pvp[14].Element).Hp);
    }

    /// <summary>
    /// A one-second on_time battle counts down only while frames run, and the five-second guard
    /// ends the loop if OnGameover never fires. Running out of time is a defeat, leaves TimeLimit
    /// at 0 and takes at least one real second.
    /// </summary>
    [Fact]
    public void TimeBattleRunsDownToGameOver()
    {
        var map = Plain("{'type':'on_time','value':1,'tasks':[{'element':'tower','value':1}]}");
        bool? victory = null;
        map.OnGameover += isVictory => victory = isVictory;
        var watch = System.Diagnostics.Stopwatch.StartNew();
        while (victory == null && watch.Elapsed.TotalSeconds < 5) MonoBehaviour.RunFrame();
        Assert.False(victory);
        Assert.Equal(0, map.TimeLimit);
        Assert.True(watch.Elapsed.TotalSeconds >= 1);
    }

    /// <summary>
    /// Scores by shape: rrr at 0–2 is 30, the g column at 4, 12 and 20 is 30, bbbb at 24–27 is 60,
    /// and the plus of five y around 46 is 80, 200 in all. Only the tower at 3 is left, at Hp 2
    /// after lines on two sides in one harvest, where the two-iteration test below ends at 1.
    /// Cleared cells stay empty, so the second call finds no line.
    /// </summary>
    [Fact]
    public void LinesInRowsAndColumnsAreHarvestedAndScoredByShape()
    {
        var map = Plain();
        Host.Paint(map,
            "rrrtg...",
            "....g...",
            "....g...",
            "bbbb....",
            "......y.",
            ".....yyy",
            "......y.",
            "rgbrgbrg");
        Assert.True(map.Harvesting());
        Assert.Equal(30 + 30 + 60 + 80, map.Score);
        Assert.Equal("...t....", Host.Row(map, 0));
        Assert.All(Enumerable.Range(1, 6), row => Assert.Equal("........", Host.Row(map, row)));
        Assert.Equal(2, ((BuildingElementBase) map[3].Element).Hp);
        Assert.False(map.Harvesting());
    }

    /// <summary>
    /// rrr at 56–58 breaks the frozen effect on 58, which keeps its red. It also takes the ice
    /// under 56 and 57 (count 2), each ice destroyed at the same moment as the red above it. The
    /// blue line at 48–50 clears row 6 except the dropdown item at 51, which is not collected, so
    /// that count stays 0.
    /// </summary>
    [Fact]
    public void HarvestBreaksEffectsTakesTheTriggersUnderItAndLeavesItems()
    {
        var map = Plain("{'value':9,'tasks':[{'element':'tower','value':2},{'element':'ice','value':4},{'type':'dropdown','element':'dropdown','value':3}]}");
        Host.Paint(map, "rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb", "bbBdgbrg", "rrrybpyp");
        map[56].SetTaskElement("ice", false);
        map[57].SetTaskElement("ice", false);
        map[58].Element.SetEffect("frozen", new Dictionary<string, object>());
        map.Harvesting();
        Assert.Equal("..rybpyp", Host.Row(map, 7));
        Assert.False(map.IsHasEffect(map[58]) || map.IsTrigger(map[56], "ice") || map.IsTrigger(map[57], "ice"));
        Assert.Equal(2, map.Tasks[1].Count);
        var destroys = map.Record.Where(action => action.Type == ActionType.Destroy).ToList();
        Assert.All(destroys.Where(action => action.Element.Id == "ice"), ice =>
            Assert.Equal(destroys.Single(action => action.CellId == ice.CellId && action.Element.Id == "red").StartTime, ice.StartTime));
        Assert.Equal("...d....", Host.Row(map, 6));
        Assert.Equal(0, map.Tasks[2].Count);
    }

    /// <summary>
    /// Swapping 57 (r) with 49 (b) makes rrr at 49–51 above the tower at 59. The fall then brings g
    /// from 42 and 43 to 50 and 51, beside the g at 52: a second line next to the tower, which ends
    /// at Hp 1.
    /// </summary>
    [Fact]
    public void BuildingBesideTheSwapsLineAndTheCascadesLineTakesTwoHits()
    {
        var map = Plain();
        Host.Paint(map, "rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "ypggbrgb", "ybrrgbrg", "grptbrgb");
        map.ProcessingActions(57, 49);
        Assert.Equal(1, ((BuildingElementBase) map[59].Element).Hp);
    }

    /// <summary>
    /// The emptycell at 33 cuts column 1, so pieces reach 41, 49 and 57 through the teleport from
    /// 25, which gives three Teleport actions. Creators 0 and 1 each spawn three. Column 7 has no
    /// creator: the dropdown at 55 falls to the exit at 63 and is collected, and the two gaps rise
    /// to 7 and 15. The first pass returns false, and the next returns true with nothing left to
    /// move.
    /// </summary>
    [Fact]
    public void ShiftDownFillsThroughTeleportsCreatorsAndSlidesAndCollectsDropdowns()
    {
        var map = Plain("{'value':9,'tasks':[{'type':'dropdown','element':'dropdown','value':3}],'cells':{'0':{'creater':true}," +
                        "'1':{'creater':true},'33':{'element':'emptycell'},'25':{'teleport_out':41},'63':{'dropdown':true}}}");
        Host.Paint(map, "rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb", "r#brgbrg", "..rgbrgb", "..brgbrd", "..rgbrg.");
        Assert.False(map.ShiftDownMapIteration());
        Assert.Equal(new[] {7, 15}, map.Where(cell => cell.IsEmpty).Select(cell => cell.Id));
        Assert.Equal(3, map.Record.Count(action => action.Type == ActionType.Teleport && action.MoveToId == 41));
        Assert.Equal(6, map.Record.Count(action => action.FromCreater));
        Assert.Equal(6, map.Count(cell => cell.Element != null && cell.Element.IsNew));
        Assert.Equal(1, map.Tasks[0].Count);
        Assert.True(map.ShiftDownMapIteration());

        // The tower at 19 blocks the fall into 27 and 35, so pieces slide in twice from 18, up and
        // left of 27. Each slide lasts √2 / 8, the diagonal's length in cells over 8, and column 2
        // drops behind them, leaving 2 and 10 empty.
        var slides = Plain();
        Host.Paint(slides, "rgbrgbrg", "gbrgbrgb", "rgbtgbrg", "gbr.brgb", "rgb.gbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb");
        Assert.False(slides.ShiftDownMapIteration());
        Assert.Equal(new[] {2, 10}, slides.Where(cell => cell.IsEmpty).Select(cell => cell.Id));
        var moves = slides.Record.Where(action => action.MoveToId == 27 && action.LinkDirection == LinkDirection.Left).ToList();
        Assert.Equal(2, moves.Count);
        Assert.All(moves, action => Assert.Equal(new[] {18, Mathf.Sqrt(2) / 8}, new[] {action.MoveFromId, action.Duration}));
    }

    /// <summary>
    /// Bottom row rrgrtbpy. The codes are 0 for cells that are not neighbours (56, 58), 1 for a
    /// swap with the tower at 60 and 2 for neighbours that make no line (0, 1). Code 3 is for 59
    /// into 58, which makes rrr at 56–58 and sets direction to Left. The variant lists 59, the
    /// moving piece's cell, not 58.
    /// </summary>
    [Fact]
    public void CheckProcessAvailableTellsWhySwapsDoOrDoNotWork()
    {
        var map = Plain();
        Host.Paint(map, "rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "rrgrtbpy");
        var direction = string.Empty;
        Assert.Equal(0, map.CheckProcessAvailable(map[56], map[58], ref direction));
        Assert.Equal(1, map.CheckProcessAvailable(map[59], map[60], ref direction));
        Assert.Equal(2, map.CheckProcessAvailable(map[0], map[1], ref direction));
        Assert.Equal(3, map.CheckProcessAvailable(map[59], map[58], ref direction));
        Assert.Equal("Left", direction);
        Assert.Contains(map.CheckFieldAvailable(), variant => variant.CellFrom == 59 && variant.CellTo == 58 &&
                                                               variant.Cells.OrderBy(id => id).SequenceEqual(new[] {56, 57, 59}));
    }

    /// <summary>
    /// The expected values fit each count capped at its goal, over the sum of goals: (1 + 1) / 6 =
    /// 33, and with ice at 9, (1 + 4) / 6 = 83.
    /// </summary>
    [Fact]
    public void FuuuFactorIsThePercentOfTheGoalsReached()
    {
        var map = Plain();
        map.Tasks[0].Count = 1;
        map.Tasks[1].Count = 1;
        Assert.Equal(33, map.FuuuFactor());
        map.Tasks[1].Count = 9;
        Assert.Equal(83, map.FuuuFactor());
    }

    /// <summary>
    /// The b column at 40, 48 and 56 is destroyed from 0 for 0.25 s, and the tower at 57 beside it
    /// takes damage at 0 with no duration. Falls start at 0.25, when the destroys end, and the
    /// creator's three pieces come at least 0.125 s apart.
    /// </summary>
    [Fact]
    public void RecordQueuesClearingFallsSpawnsDamageEffectsAndSwaps()
    {
        var map = Plain("{'value':9,'cells':{'0':{'creater':true}}}");
        Host.Paint(map, "rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "bbrgbrgb", "brgbrgbr", "btrgbrgb");
        map.Harvesting();
        var destroys = map.Record.Where(action => action.Type == ActionType.Destroy).ToList();
        Assert.Equal(3, destroys.Count);
        Assert.All(destroys, action => Assert.Equal(new[] {0f, 0.25f}, new[] {action.StartTime, action.Duration}));
        var damage = Assert.Single(map.Record, action => action.Type == ActionType.GetDamage);
        Assert.Equal(new[] {0f, 0f, 0f}, new[] {damage.StartTime, damage.Duration, map[57].Element.StartTime});
        map.ShiftDownMapIteration();
        var firstFall = map.Record.First(action => action.Type == ActionType.Move);
        Assert.Equal(new[] {32, 40, 0.25f, 0.25f}, new[] {firstFall.MoveFromId, firstFall.MoveToId, firstFall.StartTime, firstFall.Duration});
        var spawns = map.Record.Where(action => action.FromCreater).Select(action => action.StartTime).ToList();
        Assert.Equal(3, spawns.Count);
        Assert.True(spawns[1] >= spawns[0] + 0.125f && spawns[2] >= spawns[1] + 0.125f);

        // After the reset, the effect on 8 gives that cell StartTime 0.3. The swap of 9 with 10
        // starts at that same 0.3 and keeps 9 busy until 0.5.
        map.ResetFieldStates();
        map.Record.Clear();
        map[8].Element.SetEffect("frozen", new Dictionary<string, object>());
        Assert.Equal(0.3f, map[8].Element.StartTime);
        map[9].Element.Interact(map[10], "Right");
        var swap = map.Record.Last();
        Assert.Equal(ActionType.Interaction, swap.Type);
        Assert.Equal(new[] {0.3f, 0.5f}, new[] {swap.StartTime, map[9].StartTime});

        // A MoveFromTo across the row is a special move from 0 lasting 1, which also marks cell 7
        // busy until 1.
        map.Record.MoveFromTo(map[0].Element, 0, 7);
        var special = map.Record.Last();
        Assert.True(special.SpecialMove);
        Assert.Equal(new[] {0f, 1f, 1f}, new[] {special.StartTime, special.Duration, map[7].StartTime});
    }

    /// <summary>
    /// When the map is built with create false and then Create, the Create action for 20 must hold
    /// the very element the map keeps there, the battle's purple.
    /// </summary>
    [Fact]
    public void SecondPassRepointsTheRecordToTheBattlesOwnElement()
    {
        var map = Host.Map(Host.Battle("{\"value\":9,\"cells\":{\"20\":{\"element\":\"purple\"}}}"), visually: true, create: false);
        map.Create();
        var created = Assert.Single(map.Record, action => action.Type == ActionType.Create && action.CellId == 20);
        Assert.Same(map[20].Element, created.Element);
        Assert.Equal("purple", created.Element.Id);
    }

    /// <summary>
    /// 400 draws over 2 colours average 200 each, and the range 150 to 250 allows for chance.
    /// </summary>
    [Fact]
    public void GeneratorDrawsEveryColourInPlayByItsWeight()
    {
        var generator = Plain().ElementsGenerator;
        generator.SetColors(2);
        var draws = Enumerable.Range(0, 400).Select(i => generator.GetRandomSimple()).ToList();
        Assert.Equal(2, generator.Elements.Count);
        Assert.All(generator.Elements.Keys, color => Assert.InRange(draws.Count(draw => draw == color), 150, 250));
    }

    /// <summary>
    /// Infects at 0 spread by one cell a turn, reaching 5 after four GameMatch3Vp(0) calls. The
    /// defence tower set to Hp 1 reaches 2 by the third turn, and a Preparing action is recorded
    /// for it.
    /// </summary>
    [Fact]
    public void TurnEndSpreadsInfectsAndHealsPreparedDefenceBuildings()
    {
        var map = Plain();
        Host.Paint(map, "igbrgbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb");
        var defence = (DefenceBuilding) map[63].SetElement("defence_tower", false);
        defence.SetHp(1);
        Infects.IsAvailable = true;
        var hp = new List<int>();
        for (var turn = 0; turn < 4; turn++)
        {
            map.GameMatch3Vp(0);
            hp.Add(defence.Hp);
        }
        Assert.Equal(5, map.Count(cell => map.IsCompareId(cell, "infects")));
        Assert.Equal(new[] {1, 1, 2, 2}, hp);
        Assert.Contains(map.Record, action => action.Type == ActionType.Preparing && action.Element == defence);
    }
}
