// The host's part of the virtual player dialog. In the game, Unity shows the dialog with its
// widgets and row prefab; here the program makes them from the Unity stand-in, picks the battle,
// clicks Start, runs frames until the series ends and prints the rows and the log's new report.
// Usage: Example [zone] [battle] [complexity] [attempts]
using System;
using System.IO;
using Assets.Core.Manager;
using Assets.Core.VPlayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        var manager = new GameManager();
        var dialog = CreateDialog();
        dialog.Init(manager);
        if (!Select(dialog.ZoneList, args, 0) || !Select(dialog.BattleList, args, 1) || !Select(dialog.ComplexityList, args, 2))
            return 1;
        dialog.AttempsInput.text = args.Length > 3 ? args[3] : "10";

        var logPath = Application.dataPath + "/VPlayerLog.txt";
        var logLength = File.Exists(logPath) ? File.ReadAllText(logPath).Length : 0;
        Console.WriteLine("Zone " + dialog.ZoneList.options[dialog.ZoneList.value].text + ", battle " +
                          dialog.BattleList.options[dialog.BattleList.value].text + ", complexity " +
                          dialog.ComplexityList.options[dialog.ComplexityList.value].text + ", attempts " + dialog.AttempsInput.text);
        try
        {
            dialog.StartButton.onClick.Invoke();
        }
        catch (FormatException exception)
        {
            // The host logs what a click's handler throws, as Unity does, and the dialog stays as it was.
            Console.Error.WriteLine(exception.Message);
            return 1;
        }
        while (!dialog.StartButton.interactable) MonoBehaviour.RunFrame();

        Console.WriteLine("No | steps | score(finale) | wins/losses | damage min | mean | max | per step | fuuu");
        for (var i = 0; i < dialog.ItemsPlacer.childCount; i++)
        {
            var row = dialog.ItemsPlacer.GetChild(i).GetComponent<VpTableItemController>();
            Console.WriteLine(row.NumLabel.text + " | " + row.StepsLabel.text + " | " + row.ScoreLabel.text + " | " +
                              row.WinFailLabel.text.Replace("\n", "/") + " | " + row.DamageLabel.text + " | " + row.FuuuFactorLabel.text);
        }
        if (File.Exists(logPath)) Console.Write(File.ReadAllText(logPath).Substring(logLength));
        return 0;
    }

    /// <summary>The dialog as the scene holds it: its widgets and a row prefab with six labels.</summary>
    public static VirtualPlayerDialogController CreateDialog()
    {
        var dialog = new GameObject("VirtualPlayerDialog").AddComponent<VirtualPlayerDialogController>();
        dialog.ZoneList = new GameObject("ZoneList").AddComponent<TMP_Dropdown>();
        dialog.BattleList = new GameObject("BattleList").AddComponent<TMP_Dropdown>();
        dialog.ComplexityList = new GameObject("ComplexityList").AddComponent<TMP_Dropdown>();
        dialog.AttempsInput = new GameObject("AttempsInput").AddComponent<InputField>();
        dialog.StartButton = new GameObject("StartButton").AddComponent<Button>();
        dialog.ClearButton = new GameObject("ClearButton").AddComponent<Button>();
        dialog.ProgressLabel = new GameObject("ProgressLabel").AddComponent<Text>();
        dialog.ItemsPlacer = new GameObject("ItemsPlacer").transform;
        dialog.ItemPrefab = new GameObject("VpTableItem");
        var row = dialog.ItemPrefab.AddComponent<VpTableItemController>();
        row.NumLabel = dialog.ItemPrefab.AddComponent<Text>();
        row.StepsLabel = dialog.ItemPrefab.AddComponent<Text>();
        row.ScoreLabel = dialog.ItemPrefab.AddComponent<Text>();
        row.WinFailLabel = dialog.ItemPrefab.AddComponent<Text>();
        row.DamageLabel = dialog.ItemPrefab.AddComponent<Text>();
        row.FuuuFactorLabel = dialog.ItemPrefab.AddComponent<Text>();
        return dialog;
    }

    /// <summary>Chooses the option named by the argument, as the user picks it in the list.</summary>
    private static bool Select(TMP_Dropdown list, string[] args, int index)
    {
        if (args.Length <= index) return true;
        var option = list.options.FindIndex(data => data.text == args[index]);
        if (option < 0)
        {
            Console.Error.WriteLine("No option " + args[index] + " in " + list.gameObject.name);
            return false;
        }
        list.value = option;
        return true;
    }
}
