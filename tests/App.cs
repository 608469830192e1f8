using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start does and drives it by its commands. Each start begins from the
/// static state that the program has when it is loaded, as a new run of the app would.
/// </summary>
static class App
{
    static readonly List<(FieldInfo field, object value)> _statics = new List<(FieldInfo, object)>();

    static App()
    {
        foreach (Assembly assembly in new[] { typeof(GameController).Assembly, typeof(Player).Assembly, typeof(Program).Assembly })
        {
            foreach (Type type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsLiteral && !f.IsInitOnly) _statics.Add((f, f.GetValue(null)));
                }
            }
        }
    }

    /// <summary>Full but for the diagonal: no 3x3 block fits.</summary>
    public const string Stuck = ".#########" + "#.########" + "##.#######" + "###.######" + "####.#####" + "#####.####" + "######.###" + "#######.##" + "########.#" + "#########.";

    public static string Data;
    public static StringWriter Output;

    /// <summary>A new run of the app on the saved data in dir (a new folder when null).</summary>
    public static void Start(string dir = null, Action before = null)
    {
        foreach (var (field, value) in _statics)
        {
            field.SetValue(null, value is Array a ? a.Clone() : value is IEnumerable && !(value is string) ? Activator.CreateInstance(value.GetType()) : value);
        }
        Data = dir ?? Directory.CreateTempSubdirectory("blockpuzzle").FullName;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Data);
        Environment.SetEnvironmentVariable("FB_REQUESTS", null);
        Environment.SetEnvironmentVariable("LEADERBOARD_URL", null);
        Output = new StringWriter();
        Console.SetOut(Output);
        Console.SetError(Output);
        UnityEngine.Random.InitState(7);
        if (before != null) before();
        Program.Start();
        Player.Frames(10);
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands) Program.Run(command);
    }

    public static GameObject Find(string name)
    {
        return Program.Find(name);
    }

    public static string Text(string name)
    {
        GameObject go = Find(name);
        return go == null ? null : go.GetComponent<Text>().text;
    }

    public static int Gems
    {
        get { return UserData.GetDiamond(); }
    }

    /// <summary>The board as the show command prints it, one string of 100 characters.</summary>
    public static string Board
    {
        get { return string.Concat(Program.Show().Split('\n').Select(l => l.Trim()).Where(l => l.Length == 10 && l.All(c => c == '#' || c == '.'))); }
    }

    /// <summary>Starts a game on a saved board: cells (row-major, 0 empty, else a colour 1-9), score and slots.</summary>
    public static void StartGame(string board, int score, int gems, params int[] slots)
    {
        Start(null, () =>
        {
            PlayerPrefs.SetInt("DIAMOND", gems);
            if (board != null)
            {
                PlayerPrefs.SetString("SaveData_map", string.Concat(board.Select(c => (c == '.' ? 0 : 1) + ";")));
                PlayerPrefs.SetString("SaveData_tempData", "True;" + score + ";" + string.Join(";", slots) + ";");
                // As the game that was saved left them.
                PlayerPrefs.SetString("DIAMOND_NEED", "10");
                PlayerPrefs.SetString("SAVEMEBYWATCH", "true");
            }
        });
        Do("tap Menu MainMenuButton 0");
        Player.Frames(30);
    }

    /// <summary>Drags the block in the slot so that its anchor cell lands on the board index.</summary>
    public static void Drop(int slot, int index)
    {
        Do("drag " + slot + " " + (-305 + 68 * (index % 10)) + " " + (347 - 68 * (index / 10)));
    }

    public static int FirstFit(int slot)
    {
        int id = GenerateTemplateBlocks.blocksInBottoms[slot].idBlock;
        return Enumerable.Range(0, 100).First(i => GameController.instance.isAvailablePickDown(id, i, 1, false));
    }
}
