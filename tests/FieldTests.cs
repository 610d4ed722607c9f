/*
 * Drives a visual Match3Controller over the first content battle and checks the sounds it plays:
 * destroy notes per chain, combo sounds, and what happens after victory and after destroy. Sounds
 * are captured by redirecting Console output and keeping the lines that start with PlaySound. Turn
 * feeds the model a hand-built action record instead of real moves, so each test sets exactly how
 * many pieces were destroyed and how much damage was done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Core.Game.Field;
using Assets.Core.Models.Match3;
using UnityEngine;
using Xunit;

public class FieldTests
{
    private static Match3Controller Field(GameTypes type = GameTypes.PvEBattle)
    {
        var controller = new GameObject().AddComponent<Match3Controller>();
        controller.Init(Host.Manager, Host.Map(Host.Content("1"), type, visually: true));
        return controller;
    }

    /// <summary>The sounds played while the action runs (the sound manager tells them in the host's log).</summary>
    private static List<string> Sounds(Action action)
    {
        // Console.Out is restored in finally, so a failing action does not leave later tests
        // writing into this StringWriter.
        var output = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(output);
        }
        // Substring(10) drops the ten characters of "PlaySound ", leaving only the sound id.
        return log.ToString().Split('\n').Where(line => line.StartsWith("PlaySound ")).Select(line => line.Substring(10).Trim()).ToList();
    }

    /// <summary>Shows a turn that destroyed that many pieces and did that damage.</summary>
    private static List<string> Turn(Match3Controller field, int destroyed, int damage = 0)
    {
        var record = new Match3MapActionsRecord(field.Model);
        // Destroy records reuse the elements of the first cells, so each one names an element
        // present on the board.
        for (var i = 0; i < destroyed; i++) record.Add(new ActionRecord {Type = ActionType.Destroy, Element = field.Model[i].Element});
        record.Add(new ActionRecord {Type = ActionType.GetDamage, Damage = damage});
        // The damage record is added even at zero, so every turn carries one GetDamage entry.
        return Sounds(() => field.Model.OnShowIterationsRecord(record));
    }

    [Fact]
    public void EachChainOfATurnPlaysTheNextNote()
    {
        var field = Field();
        var chains = new List<int> {0};
        // Each score change counts as one chain of the current turn, and each finished animation
        // opens a new count. Three turns therefore leave four counts, the last still zero.
        field.OnScoreChanged += score => chains[chains.Count - 1]++;
        field.OnFinishAnimation += () => chains.Add(0);
        var sounds = Sounds(() =>
        {
            for (var turn = 0; turn < 3; turn++)
            {
                var variant = field.Model.CheckFieldAvailable()[0];
                field.Model.ProcessingActions(variant.CellFrom, variant.CellTo);
            }
        });
        Assert.Equal(4, chains.Count);
        Assert.All(chains.Take(3), count => Assert.True(count > 0));
        // Notes cycle through nine: chain 0 plays destroy_note_1, chain 8 plays destroy_note_9 and
        // chain 9 wraps back to destroy_note_1, restarting with each turn.
        var notes = chains.SelectMany(count => Enumerable.Range(0, count).Select(chain => "destroy_note_" + (chain % 9 + 1)));
        Assert.Equal(notes, sounds.Where(sound => sound.StartsWith("destroy_note_")));
        Assert.Empty(field.Model.Record);
        Assert.Equal(27, field.Model.Steps);
    }

    [Fact]
    public void PvETiersByPiecesDestroyedAndARepeatedTierWaits()
    {
        var field = Field();
        // Twelve destroyed pieces give combo_0 and place one object under Root, which is gone
        // after the next frame.
        Assert.Equal(new[] {"combo_0"}, Turn(field, 12));
        Assert.Equal(1, field.Root.childCount);
        MonoBehaviour.RunFrame();
        Assert.Equal(0, field.Root.childCount);
        // These eight turns give only three sounds, combo_1 then combo_3 twice, so five turns of
        // 24 in a row do not each replay combo_3.
        var sounds = new[] {15, 16, 24, 24, 24, 24, 24, 11}.SelectMany(destroyed => Turn(field, destroyed));
        Assert.Equal(new[] {"combo_1", "combo_3", "combo_3"}, sounds);
    }

    [Fact]
    public void PvpTiersByDamageButNeverOnTheFirstTurnAndReplaysShowNone()
    {
        var pvp = Field(GameTypes.PvpBattle);
        // Every turn destroys 30 pieces, yet the four damages 12, 6, 12, 5 yield only combo_2 and
        // combo_4.
        var sounds = new[] {12, 6, 12, 5}.SelectMany(damage => Turn(pvp, 30, damage));
        Assert.Equal(new[] {"combo_2", "combo_4"}, sounds);
        // A replay board plays no combo even for 30 destroyed pieces.
        Assert.Empty(Turn(Field(GameTypes.ReplayBattle), 30));
    }

    [Fact]
    public void AfterTheVictoryAnimationTurnsAreIgnoredAndDestroyLetsGo()
    {
        var field = Field();
        var victory = new List<string>();
        field.OnVictoryStartAnimation += () => victory.Add("start");
        field.OnVictoryAnimation += () => victory.Add("end");
        // Game over with a win fires the start and end victory events in that order.
        field.Model.OnGameover(true);
        Assert.Equal(new[] {"start", "end"}, victory);
        // After victory one more turn still plays combo_0, and the turn after it plays nothing.
        Assert.Equal(new[] {"combo_0"}, Turn(field, 12));
        Assert.Empty(Turn(field, 16));
        UnityEngine.Object.Destroy(field.gameObject);
        // Destroying the GameObject unhooks the controller from all three model delegates, leaving
        // them null.
        Assert.True(field.Model.OnShowIterationsRecord == null && field.Model.OnExchange == null && field.Model.OnGameover == null);
    }
}
