using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the Unity player's part. It loads scene 0, then reads commands from standard
/// input, one a line, and after each runs the frames that Unity would.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        while (!Player.quit && (line = Console.ReadLine()) != null && Run(line))
        {
        }
    }

    /// <summary>
    /// Settings from the environment: LEADERBOARD_URL, the leaderboard server (by default on this
    /// machine); UNITY_PERSISTENT_DATA_PATH, the folder of the saved data; FB_REQUESTS, the
    /// Facebook stand-in's requests.
    /// </summary>
    public static void Start()
    {
        HTTPControllerScript.url = Environment.GetEnvironmentVariable("LEADERBOARD_URL") ?? "http://127.0.0.1:8765/";
        Scenes.Register();
        SceneManager.LoadScene(0);
        Player.Frame();
    }

    /// <summary>Runs one command; false on quit. A command that cannot be read prints the list of commands.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "wait":
                if (!float.TryParse(words.ElementAtOrDefault(1), NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) goto default;
                Player.Frames((int)Math.Round(seconds * 60));
                break;
            case "key":
                if (!Enum.TryParse(words.ElementAtOrDefault(1), true, out KeyCode key) || !Enum.IsDefined(key)) goto default;
                Player.PressKey(key);
                Player.Frame();
                break;
            case "tap":
                if (words.Length < 3) goto default;
                object arg = null;
                if (words.Length > 3) arg = int.TryParse(words[3], out int number) ? number : string.Join(" ", words.Skip(3));
                Act(words[1], go => go.SendMessage(words[2], arg));
                break;
            case "type":
                if (words.Length < 2) goto default;
                Act(words[1], go => go.GetComponent<InputField>().text = string.Join(" ", words.Skip(2)));
                break;
            case "toggle":
                if (words.Length < 2) goto default;
                Act(words[1], go => go.GetComponent<Toggle>().isOn = !go.GetComponent<Toggle>().isOn);
                break;
            case "drag":
                if (!int.TryParse(words.ElementAtOrDefault(1), out int slot) || slot < 0 || slot > 2
                    || !float.TryParse(words.ElementAtOrDefault(2), NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                    || !float.TryParse(words.ElementAtOrDefault(3), NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) goto default;
                Drag(slot, x, y);
                break;
            case "show":
                Console.Write(Show());
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("commands: wait SECONDS | key NAME | tap OBJECT METHOD [ARG] | type OBJECT TEXT | toggle OBJECT | drag SLOT X Y | show | quit");
                break;
        }
        return true;
    }

    /// <summary>
    /// The active object of that name (a clone's "(Clone)" may be left out); NAME#N is the N-th
    /// of them, counting from 0.
    /// </summary>
    public static GameObject Find(string name)
    {
        int index = 0;
        int hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index))
        {
            name = name.Substring(0, hash);
        }
        return Player.Objects.Where(go => go.activeInHierarchy && (go.name == name || go.name == name + "(Clone)")).ElementAtOrDefault(index);
    }

    static void Act(string name, Action<GameObject> action)
    {
        GameObject go = Find(name);
        if (go == null) Console.WriteLine("no active object " + name);
        else action(go);
        Player.Frame();
    }

    /// <summary>
    /// Presses the waiting block at its position, moves the pointer to x, y and lets go.
    /// </summary>
    static void Drag(int slot, float x, float y)
    {
        BlockScript block = GenerateTemplateBlocks.blocksInBottoms == null ? null : GenerateTemplateBlocks.blocksInBottoms[slot];
        if (block == null)
        {
            Console.WriteLine("no block in slot " + slot);
            return;
        }
        Player.SetMouse(block.transform.position);
        block.gameObject.SendMessage("OnMouseDown");
        Player.Frame();
        Player.SetMouse(new Vector3(x, y));
        block.gameObject.SendMessage("OnMouseDrag");
        Player.Frame();
        block.gameObject.SendMessage("OnMouseUp");
        Player.Frame();
    }

    /// <summary>
    /// Each active text with its object's name; in the game, the board ('#' a shown cell) and the
    /// block id waiting in each slot.
    /// </summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder();
        foreach (GameObject go in Player.Objects)
        {
            Text text = go.GetComponent<Text>();
            if (go.activeInHierarchy && text != null && text.text != string.Empty) screen.AppendLine(go.name + ": " + text.text);
        }
        if (GameController.instance != null)
        {
            char[] board = Enumerable.Repeat('.', 100).ToArray();
            foreach (Transform cell in CellsManager._instance.transform)
            {
                if (!cell.gameObject.activeSelf || cell.GetComponent<CellScript>() == null) continue;
                board[(int)Math.Round((417 - cell.localPosition.y) / 68) * 10 + (int)Math.Round((cell.localPosition.x + 305) / 68)] = '#';
            }
            for (int row = 0; row < 10; row++) screen.AppendLine(new string(board, row * 10, 10));
            screen.AppendLine("slots: " + string.Join(" ", GenerateTemplateBlocks.blocksInBottoms.Select(b => b == null ? "-" : b.idBlock.ToString())));
        }
        return screen.ToString();
    }
}
