/*
 * Tests the skinner box that picks colours for newly fallen pieces. AvailableChains maps each
 * AvailableChainType to a pattern built around a target cell. It reports either a combination,
 * meaning two matching pieces beside the target plus a new piece at CellFrom that can take their
 * colour, or a chain, meaning two old matching pieces beside a fresh new piece at the target.
 * SkinnerBox applies these according to the complexity's chances and chain cap. Boards are painted
 * row by row on an 8-wide map, so cell id is row × 8 + column. New marks a piece as undecided by
 * stamping it with the map's latest time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Assets.Core.Manager;
using Assets.Core.Models.Match3;
using Assets.Core.Models.PvEMaps.complexity;
using Assets.Core.Models.Randoms;
using Assets.game.match3.model.skinnerBox;
using Assets.game.match3.model.skinnerBox.chains;
using Xunit;

public class SkinnerBoxTests
{
    private static Match3MapVirtualPlayer Board(params string[] rows)
    {
        var map = Host.Map(Host.Battle("{\"value\":9}"));
        Host.Paint(map, rows);
        return map;
    }

    /// <summary>A new piece that the box has not decided yet.</summary>
    private static void New(Match3Map map, int cellId, string color)
    {
        // Stamping the map's latest time makes the piece fresh, which GetAvailableChain compares
        // against the time it is given.
        map[cellId].SetElement(color, false).StartTime = map.MaxTime();
    }

    [Fact]
    public void EachPatternNamesTheLineAroundCellToAndWhereThePieceComesFrom()
    {
        // Cell 27 is row 3, column 3, far enough from every edge for all sixteen patterns to fit.
        var map = Board("rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb", "rgbrgbrg", "gbrgbrgb");
        // Each entry lists the two combination cells, then CellFrom. For example, MidleHDown takes
        // 26 and 28 on either side of 27 and the piece below it at 35 (27 + 8).
        var expected = new Dictionary<AvailableChainType, int[]>
        {
            {AvailableChainType.MidleHDown, new[] {26, 28, 35}}, {AvailableChainType.MidleHUp, new[] {26, 28, 19}},
            {AvailableChainType.MidleVLeft, new[] {19, 35, 26}}, {AvailableChainType.MidleVRight, new[] {19, 35, 28}},
            {AvailableChainType.UpTwoLeft, new[] {19, 11, 26}}, {AvailableChainType.UpTwoRight, new[] {19, 11, 28}},
            {AvailableChainType.DownTwoRight, new[] {35, 43, 28}}, {AvailableChainType.DownTwoLeft, new[] {35, 43, 26}},
            {AvailableChainType.LeftTwoDown, new[] {26, 25, 35}}, {AvailableChainType.LeftTwoUp, new[] {26, 25, 19}},
            {AvailableChainType.RightTwoDown, new[] {28, 29, 35}}, {AvailableChainType.RightTwoUp, new[] {28, 29, 19}},
            {AvailableChainType.UpTwoDown, new[] {19, 11, 35}}, {AvailableChainType.DownTwoUp, new[] {35, 43, 19}},
            {AvailableChainType.RightTwoLeft, new[] {28, 29, 26}}, {AvailableChainType.LeftTwoRight, new[] {26, 25, 28}}
        };
        var chains = new AvailableChains(map);
        Assert.Equal(16, chains.AvailableChainDictionary.Count);
        foreach (var pair in chains.AvailableChainDictionary)
        {
            var chain = pair.Value(map[27]);
            Assert.Equal(pair.Key, chain.Type);
            Assert.Equal(expected[pair.Key], chain.CellsCombination.Select(cell => cell.Id));
            Assert.Equal(expected[pair.Key][2], chain.CellFrom.Id);
            // CellsChain is the two combination cells followed by cell 27 itself.
            Assert.Equal(expected[pair.Key].Take(2).Append(27), chain.CellsChain.Select(cell => cell.Id));
        }
        // At corner cell 0 the left neighbour is off the board, so the pattern comes back with no
        // CellFrom and an empty combination rather than null.
        var offBoard = chains.AvailableChainDictionary[AvailableChainType.MidleHDown](map[0]);
        Assert.True(offBoard.CellFrom == null && offBoard.CellsCombination.Count == 0);
    }

    [Fact]
    public void CheckCombinationWantsAWildcardAndOneColourThatCellToLacks()
    {
        // Only the bottom rows matter: 56 and 57 are red, 58 green, 59 a tower, and 50, just above
        // 58, is empty for New to fill.
        var map = Board("########", "########", "########", "########", "########", "########", "##.#####", "rrgt####");
        var chains = new AvailableChains(map);
        New(map, 50, "blue");
        // LeftTwoUp at 58 pairs 57 and 56 with CellFrom 50 and offers red, a colour 58 lacks.
        Assert.Equal("red", chains.GetAvailableCombination(map[58], AvailableChainType.LeftTwoUp).Color);
        // At 59 the two cells to the left are green and red, so they share no colour.
        Assert.Null(chains.GetAvailableCombination(map[59], AvailableChainType.LeftTwoUp));
        // At 56 the two cells to the left are off the board.
        Assert.Null(chains.GetAvailableCombination(map[56], AvailableChainType.LeftTwoUp));
        // A colour blocked on the new piece cannot be given to it.
        map[50].Element.BlockedColor.Add("red");
        Assert.Null(chains.GetAvailableCombination(map[58], AvailableChainType.LeftTwoUp));
        New(map, 50, "red");
        // A piece the box already modified is not used again, even when it is already red.
        map[50].IsModified = true;
        Assert.Null(chains.GetAvailableCombination(map[58], AvailableChainType.LeftTwoUp));
        New(map, 50, "blue");
        // When the target cell already holds red, there is no combination.
        map[58].SetElement("red", false).IsNew = false;
        Assert.Null(chains.GetAvailableCombination(map[58], AvailableChainType.LeftTwoUp));
        map[56].SetElement("green", false).IsNew = false;
        map[58].SetElement("blue", false).IsNew = false;
        // With 56 green and 58 blue, no pattern around 58 qualifies, so the full list is empty.
        Assert.Empty(chains.GetAvailableCombinations(map[58]));
    }

    [Fact]
    public void CheckChainWantsAFreshLineOfOldAndNewPieces()
    {
        // Row 7 reads red, red, empty, blue; cell 58 is then filled by New.
        var map = Board("########", "########", "########", "########", "########", "########", "########", "rr.b####");
        var chains = new AvailableChains(map);
        New(map, 58, "blue");
        var time = map.MaxTime();
        // The chain at 58 is 57, 56 and 58, and its colour is the one the two old pieces share.
        Assert.Equal("red", chains.GetAvailableChain(map[58], AvailableChainType.LeftTwoUp, time).ColorChain);
        // A time 0.3 later no longer matches the new piece's StartTime, so no chain is found.
        Assert.Null(chains.GetAvailableChain(map[58], AvailableChainType.LeftTwoUp, time + 0.3f));
        Assert.Null(chains.GetAvailableChain(map[59], AvailableChainType.LeftTwoUp, time));
        var same = chains.AvailableChainDictionary[AvailableChainType.LeftTwoUp](map[58]);
        // CheckChain on the same pattern object recomputes ColorChain on each call, so repainting
        // 56 and 57 green turns it green.
        Assert.True(same.CheckChain(time));
        map[56].SetElement("green", false).IsNew = false;
        map[57].SetElement("green", false).IsNew = false;
        Assert.True(same.CheckChain(time) && same.ColorChain == "green");
        New(map, 56, "red");
        New(map, 57, "red");
        // When both line pieces are new as well, there is no chain.
        Assert.Null(chains.GetAvailableChain(map[58], AvailableChainType.LeftTwoUp, time));
        // UncheckNew clears the new flag on 58, so nothing around it qualifies.
        map.UncheckNew();
        Assert.Empty(chains.GetAvailableChains(map[58], time));
    }

    [Fact]
    public void BoxGivesNewPiecesTheColourOfACombinationOrAFallingChain()
    {
        var combination = Board("########", "########", "########", "########", "########", "########", "##.#####", "rrg#####");
        New(combination, 50, "blue");
        var box = new SkinnerBox(combination, combination.ElementsGenerator, new BattleComplexityView(Host.Node("{\"colors\":3,\"combination_chance\":100}")));
        // Process(true) leaves the new piece blue even at a 100% combination chance.
        box.Process(true);
        Assert.Equal("blue", combination[50].Element.Id);
        box.Process(false);
        // Process(false) gives 50 the combination's red, read through Description.Id and flagged
        // IsModified.
        Assert.Equal("red", combination[50].Element.Description.Id);
        Assert.True(combination[50].IsModified);
        // SetColors leaves the generator with three colours, here red, green and blue, as colors 3
        // asks.
        box.SetColors();
        Assert.Equal(new[] {"red", "green", "blue"}, combination.ElementsGenerator.Elements.Keys);

        var chain = Board("########", "########", "########", "########", "########", "########", "########", "rr.#####");
        New(chain, 58, "blue");
        var complexity = Host.Node("{\"chain_chance\":100,\"max_chains\":1}");
        box = new SkinnerBox(chain, chain.ElementsGenerator, new BattleComplexityView(complexity));
        // At iteration 1 with no step counted, Process leaves 58 blue; after IncStep the same call
        // gives it the chain's red.
        box.IncIteration(1);
        box.Process(false);
        Assert.Equal("blue", chain[58].Element.Description.Id);
        // IsModified is cleared because a modified piece is not decided again.
        chain[58].IsModified = false;
        box.IncStep();
        box.Process(false);
        Assert.Equal("red", chain[58].Element.Description.Id);
    }

    [Fact]
    public void CombinationThatWouldLineUpAtOnceIsSkippedAndChainsStopAtTheCap()
    {
        // Column 2 holds red at 34 and 42 above the empty 50, so red at 50 would complete a
        // vertical line at once. The box keeps 50 blue but still marks it modified.
        var combination = Board("########", "########", "########", "########", "##r#####", "##r#####", "##.#####", "rrg#####");
        New(combination, 50, "blue");
        var box = new SkinnerBox(combination, combination.ElementsGenerator, new BattleComplexityView(Host.Node("{\"combination_chance\":100}")));
        box.Process(false);
        Assert.Equal("blue", combination[50].Element.Description.Id);
        Assert.True(combination[50].IsModified);

        // Two chains are possible: 56 and 57 red into 58, and 61 and 62 green into 60. max_chains
        // 1 lets only one of them recolour its piece.
        var chains = Board("########", "########", "########", "########", "########", "########", "########", "rr.#.gg#");
        New(chains, 58, "blue");
        New(chains, 60, "blue");
        box = new SkinnerBox(chains, chains.ElementsGenerator, new BattleComplexityView(Host.Node("{\"chain_chance\":100,\"max_chains\":1}")));
        box.IncIteration(0);
        box.Process(false);
        Assert.Equal(1, new[] {58, 60}.Count(id => chains[id].Element.Description.Id != "blue"));
    }

    [Fact]
    public async Task TurnsEndWhenEveryNewPieceIsGivenACombination()
    {
        var manager = new GameManager();
        // A complexity that always seeks combinations is registered under a new key and selected
        // below.
        manager.References.BattleComplexitiesView["always"] = new BattleComplexityView(Host.Node("{\"combination_chance\":100}"));
        var map = new Match3MapVirtualPlayer(GameTypes.PvEBattle, manager, Host.Content("1"), new SinRandomModel(1000), Host.Behaviour, new List<int>(), false);
        map.SetComplexity("always");
        // Turns run on a pool thread, so a turn that never finishes shows up as a 30-second
        // timeout instead of blocking the test.
        var turns = Task.Run(() =>
        {
            map.Create();
            while (map.SpentSteps < 10)
            {
                var variant = map.CheckFieldAvailable()[0];
                map.ProcessingActions(variant.CellFrom, variant.CellTo);
            }
        });
        // WhenAny returns the turns task only if it ended before the delay.
        Assert.Same(turns, await Task.WhenAny(turns, Task.Delay(TimeSpan.FromSeconds(30))));
    }
}
