/*
 * Drives the virtual player dialog as a user would. A test picks zone, battle and complexity,
 * types an attempt count and clicks Start, then runs frames until Start becomes clickable again.
 * Each finished series adds a row under ItemsPlacer and appends a report to the log read through
 * VpResult. Play therefore notes the log length first and returns only the new text. The last test
 * checks that strategy weights come back after Save and reload, and that property defaults and the
 * log are read back.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Core.VPlayer;
using Assets.Core.VPlayer.VpContent;
using UnityEngine;
using Xunit;

public class VirtualPlayerTests
{
    private static readonly string LogPath = Application.dataPath + "/VPlayerLog.txt";

    private static VirtualPlayerDialogController Dialog()
    {
        var dialog = Program.CreateDialog();
        dialog.Init(Host.Manager);
        return dialog;
    }

    /// <summary>Clicks Start with the attempts, runs frames until the series ends and gives the report it logged.</summary>
    private static string Play(VirtualPlayerDialogController dialog, string attempts)
    {
        // The log keeps growing, so only the text past its old length belongs to this series.
        var before = new VpResult().Load().Length;
        dialog.AttempsInput.text = attempts;
        dialog.StartButton.onClick.Invoke();
        while (!dialog.StartButton.interactable) MonoBehaviour.RunFrame();
        return new VpResult().Load().Substring(before);
    }

    private static VpTableItemController Row(VirtualPlayerDialogController dialog, int index)
    {
        return dialog.ItemsPlacer.GetChild(index).GetComponent<VpTableItemController>();
    }

    [Fact]
    public void SeriesOnEachBattleAddsARowAndALogReport()
    {
        var dialog = Dialog();
        for (var battle = 0; battle < 3; battle++)
        {
            dialog.BattleList.value = battle;
            dialog.AttempsInput.text = "4";
            dialog.StartButton.onClick.Invoke();
            // Right after Start, before any frame runs, progress already reads 75% for four
            // attempts, and no row exists yet for this battle.
            Assert.Equal("75%", dialog.ProgressLabel.text);
            Assert.Equal(battle, dialog.ItemsPlacer.childCount);
            while (!dialog.StartButton.interactable) MonoBehaviour.RunFrame();
            var row = Row(dialog, battle);
            Assert.Equal((battle + 1).ToString(), row.NumLabel.text);
            // The win and fail counts on two lines add up to the four attempts.
            Assert.Equal(4, row.WinFailLabel.text.Split('\n').Sum(int.Parse));
            Assert.Matches(@"^\d+\(\d+\)$", row.ScoreLabel.text);
            // The damage label holds four bar-separated fields, the second and fourth possibly
            // decimal.
            Assert.Matches(@"^\d+ \| [\d.]+ \| \d+ \| [\d.]+$", row.DamageLabel.text);
            Assert.False(dialog.ProgressLabel.enabled);
        }
        // Only the text after the last heading marker is checked, which is the report this test
        // logged last.
        var report = File.ReadAllText(LogPath).Split("Зона: ").Last();
        Assert.StartsWith("1, Битва: 3, Комплексити: easy", report);
        // Each attempt logs a five-digit number in brackets, and four distinct values show that no
        // two attempts repeat it.
        var seeds = Regex.Matches(report, @"\[(\d{5}),").Select(match => match.Groups[1].Value).ToList();
        Assert.Equal(4, seeds.Distinct().Count());
    }

    [Fact]
    public void ListsComeFromTheContentAndChoicesChangeWhatIsPlayed()
    {
        var dialog = Dialog();
        Assert.Equal(new[] {"1"}, dialog.ZoneList.options.Select(option => option.text));
        Assert.Equal(new[] {"1", "2", "3"}, dialog.BattleList.options.Select(option => option.text));
        Assert.Equal(new[] {"easy", "hard"}, dialog.ComplexityList.options.Select(option => option.text));
        dialog.BattleList.value = 1;
        dialog.ComplexityList.value = 1;
        // The returned report reflects the battle and complexity picked at index 1 just before.
        Assert.Contains("Битва: 2, Комплексити: hard", Play(dialog, "2"));
        dialog.ComplexityList.value = 0;
        Assert.Contains("Битва: 2, Комплексити: easy", Play(dialog, "2"));
        Assert.Equal(2, dialog.ItemsPlacer.childCount);
        // Clear removes every row, and numbering restarts at 1 for the next series.
        dialog.ClearButton.onClick.Invoke();
        Assert.Equal(0, dialog.ItemsPlacer.childCount);
        Play(dialog, "1");
        Assert.Equal("1", Row(dialog, 0).NumLabel.text);
    }

    [Fact]
    public void ZeroAttemptsStartNothingAndAGoodCountAfterItOrAfterAZoneIsChosenStarts()
    {
        var dialog = Dialog();
        // Zero attempts log nothing and add no row, yet the dialog still accepts a valid count
        // afterwards.
        Assert.Equal(string.Empty, Play(dialog, "0"));
        Assert.Equal(0, dialog.ItemsPlacer.childCount);
        Assert.NotEqual(string.Empty, Play(dialog, "2"));
        Assert.Equal(1, dialog.ItemsPlacer.childCount);
        // Choosing a zone again must not stop the next Start from running.
        dialog.OnSelectZone(0);
        Assert.NotEqual(string.Empty, Play(dialog, "1"));
    }

    [Fact]
    public void StrategiesSaveWhatTheyLoadAndPropertiesAndLogAreRead()
    {
        var strategies = new VpStrategies();
        strategies["Random"][0].Weight = 55;
        strategies.Save();
        // A fresh VpStrategies reads back the weight that Save wrote.
        Assert.Equal(55, new VpStrategies()["Random"][0].Weight);
        strategies["Random"][0].Weight = 100;
        strategies.Save();
        // After the second save, Random holds a single entry with id random.
        Assert.Equal("random", new VpStrategies()["Random"].Single().Id);

        var random = new VpPropertiesView()["random"];
        Assert.Equal(new object[] {"Random", 100, true, false}, new object[] {random.Name, random.DefaultWeight, random.IsSingle, random.HasElementsList});

        var log = new VpResult();
        // Save appends, so the loaded log ends with the last report written.
        log.Save("report\n");
        Assert.EndsWith("report\n", log.Load());
    }
}
