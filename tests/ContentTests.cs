/*
 * Checks that a fresh GameManager loads content whose views match the player models. It also
 * checks that the node-reading extensions and VpProperty read a parsed JSON node, fall back to
 * defaults and write it back unchanged.
 */
using Assets.Core.Extensions;
using Assets.Core.Manager;
using Assets.Core.VPlayer.VpContent;
using Xunit;

public class ContentTests
{
    [Fact]
    public void GameManagerLoadsTheContentWithAModelForEachBattle()
    {
        var manager = new GameManager();
        var zone = Assert.Single(manager.References.PveMapViews["0"].Match3Zones);
        Assert.Equal(new[] {"1", "2", "3"}, zone.Value.BattlesView.Keys);
        foreach (var battle in zone.Value.BattlesView)
        {
            var model = manager.Player.PveMaps["0"].Zones[zone.Key].Battles[battle.Key];
            // Looking the view up again by the model's Id gives the same instance, so each player
            // battle model is tied to its view by id.
            Assert.Same(battle.Value, zone.Value.BattlesView[model.Id]);
            Assert.True(battle.Value.MapCells["7"].IsCreater && battle.Value.GameValue > 0 && battle.Value.Tasks.Count > 0);
        }
        Assert.Equal(new[] {"easy", "hard"}, manager.References.BattleComplexitiesView.Keys);
        Assert.Equal("blue_lined_v", manager.References.Match3View.ElementsView["blue"].GetBonusId("lined", false));
        Assert.Equal(50, manager.References.ScoresView.GetPoints("step"));
    }

    [Fact]
    public void ExtensionsReadANodeAsTheVirtualPlayersPropertiesExpect()
    {
        var node = Host.Node("{\"id\":\"random\",\"weight\":40,\"on\":true,\"params\":{\"depth\":2,\"name\":\"x\"}}");
        // Read raw through GetNode, the parsed integer depth comes back as a long (2L), while
        // GetInt hands back weight as an int.
        Assert.Equal(new object[] {"random", 40, true, 2L}, new object[] {node.GetString("id", ""), node.GetInt("weight"), node.GetBool("on"), node.GetNode("params")["depth"]});
        // Missing keys fall back: the given default for strings and ints, false for bools, and an
        // empty node from TryGetNode.
        Assert.Equal(new object[] {"-", 3, false, 0}, new object[] {node.GetString("no", "-"), node.GetInt("no", 3), node.GetBool("no"), node.TryGetNode("no").Count});
        var property = new VpProperty(node);
        Assert.Equal(new object[] {"random", 40, 2L, "x"}, new object[] {property.Id, property.Weight, property.GetParam<long>("depth"), property.GetParam<string>("name")});
        // Writing the property, parsing that text into a new VpProperty and writing again must
        // give identical JSON, so nothing GetProperty writes is lost on reading.
        Assert.Equal(JsonData.Write(property.GetProperty()), JsonData.Write(new VpProperty(JsonData.Parse(JsonData.Write(property.GetProperty()))).GetProperty()));
        var empty = new VpProperty(Host.Node("{}"));
        // An empty object gives an empty id, zero weight and no params instead of failing.
        Assert.Equal(new object[] {"", 0, 0}, new object[] {empty.Id, empty.Weight, empty.Params.Count});
    }
}
