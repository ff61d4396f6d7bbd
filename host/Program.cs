// The program a user runs: builds the scene with the start (csScene), then reads one command a
// line from standard input and, after each, prints what the screen shows. PlayerPrefs are kept in
// the file named by the first argument (playerprefs.txt by default).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Set before Build and the first frame, so any PlayerPrefs read or write from then on uses this
// file.
PlayerPrefs.filePath = args.Length > 0 ? args[0] : "playerprefs.txt";
csScene.Build();
// At least one frame runs here, so every script's Start, and with it the main menu, has run before
// the first screen is printed.
Engine.RunUntilIdle();
Print();

string line;
while ((line = Console.ReadLine()) != null)
{
    // Splits into the verb and the rest: "swipe 1 2 3 4" gives swipe and "1 2 3 4". An empty line
    // gives the verb "", which lands in the default case.
    string[] words = line.Trim().Split(' ', 2);
    string rest = words.Length > 1 ? words[1] : "";
    Console.WriteLine("> " + line.Trim());
    try
    {
        // Every verb except click and key has its rest parsed as numbers. Text that is not a
        // number throws FormatException, and too few numbers throw IndexOutOfRangeException on
        // n[...]; the catch below reports both.
        float[] n = words[0] == "click" || words[0] == "key" ? null : rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(float.Parse).ToArray();
        switch (words[0])
        {
            case "click": Click(rest); break;
            // An unknown key name makes Enum.Parse throw ArgumentException, which ends up as "bad
            // command".
            case "key": Engine.Key(Enum.Parse<KeyCode>(rest)); break;
            case "swipe": Engine.Swipe(new Vector2(n[0], n[1]), new Vector2(n[2], n[3])); break;
            case "tap": Engine.Tap(new Vector2(n[0], n[1])); break;
            case "mouse": Engine.Click(new Vector2(n[0], n[1])); break;
            // Seconds become frames at 60 a second, truncated: "wait 1.5" runs 90 frames, and
            // "wait 0.01" runs none.
            case "wait": Engine.RunFrames((int)(n[0] * 60)); break;
            // continue skips the idle run and the print, so a help line changes nothing on screen.
            default: Console.WriteLine("commands: click <label>, key <KeyCode>, swipe x1 y1 x2 y2, tap x y, mouse x y, wait <seconds>"); continue;
        }
    }
    catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
    {
        Console.WriteLine("bad command: " + line.Trim());
        continue;
    }
    // Capped at 3 s, so that a long animation (a stage won) shows midway; `wait` plays the rest.
    Engine.RunUntilIdle(3);
    Print();
}

// Presses the button with that label among those active on screen.
static void Click(string label)
{
    // Shown only descends through active objects, so a button on a hidden panel is never matched.
    // When several labels match, the first in depth-first order wins.
    Button button = Shown(csMain._.canvas.transform).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null && Label(b.gameObject) == label);
    if (button == null)
    {
        Console.WriteLine("no button on screen: " + label);
        return;
    }
    try
    {
        button.onClick.Invoke();
    }
    catch (Exception e)
    {
        // An exception from the handler is logged and the command loop goes on.
        Debug.LogException(e);
    }
}

static string Label(GameObject button) => button.GetComponentInChildren<Text>()?.text;

// Pre-order, depth first. An inactive object is skipped together with its whole subtree, which is
// why activeSelf is enough here.
static IEnumerable<GameObject> Shown(Transform t)
{
    for (int i = 0; i < t.childCount; i++)
    {
        GameObject g = t.GetChild(i).gameObject;
        if (!g.activeSelf) continue;
        yield return g;
        foreach (GameObject c in Shown(g.transform)) yield return c;
    }
}

static void Print()
{
    Console.WriteLine("---- screen ----");
    Transform canvas = csMain._.canvas.transform;
    for (int i = 0; i < canvas.childCount; i++)
    {
        GameObject panel = canvas.GetChild(i).gameObject;
        if (!panel.activeSelf) continue;
        var parts = new List<string>();
        foreach (GameObject g in Shown(panel.transform))
        {
            Text text = g.GetComponent<Text>();
            // A button prints once as [label]. Its own Text child is left out by the parent test
            // on the next line, so the label is not printed twice. A Text that is still unfolding
            // shows its height: localScale.y 0.456 prints "(unfolding, 45% high)".
            if (g.GetComponent<Button>() != null) parts.Add("[" + Label(g) + "]");
            else if (text != null && !string.IsNullOrEmpty(text.text) && g.transform.parent.GetComponent<Button>() == null)
                parts.Add(text.text + (g.transform.localScale.y < 1 ? " (unfolding, " + (int)(g.transform.localScale.y * 100) + "% high)" : ""));
        }
        Console.WriteLine(panel.name + ": " + string.Join(" | ", parts));
    }

    // The board grid is shown while the board is active and its slots exist; otherwise the stage
    // map is shown if any tile exists.
    if (csMain._.board.activeSelf && csBoard._.slots != null)
    {
        Console.WriteLine("board (balls on each slot, row 0 on top; [ ] is the cursor):");
        foreach (List<csSlot> row in csBoard._.slots)
        {
            // Each slot prints its ball count in three characters, with brackets on the cursor's
            // slot: a row holding 0 and 2 balls, with the cursor on the second, prints " . [2]".
            Console.WriteLine(string.Concat(row.Select(s => s == csCursor._.slot ? "[" + Count(s) + "]" : " " + Count(s) + " ")));
        }
    }
    else if (csLevelTile.allBoardTiles != null && csLevelTile.allBoardTiles.Any(t => t != null))
    {
        Console.WriteLine("stage map (row 12 on top; > is the selected tile; F failed, C completed, R retry bonus, M max bonus, L locked, O open):");
        // Rows are printed from the last index down, so the highest row comes first.
        for (int r = csLevelTile.boardTiles.Count - 1; r >= 0; r--)
        {
            Console.WriteLine(r.ToString().PadLeft(2) + " " + string.Concat(csLevelTile.boardTiles[r].Select(t => (t.gameObject == csLevelTile.selectedLevel ? ">" : " ") + Letter(t))));
        }
    }

    Transform cam = Camera.main.transform;
    Console.WriteLine("camera at " + cam.position + " looking along " + (cam.rotation * Vector3.forward));
}

// A slot's balls are its transform children, and "." stands for none.
static string Count(csSlot slot) => slot.transform.childCount == 0 ? "." : slot.transform.childCount.ToString();

// What the tile shows: its body's material, else the bonus marker standing on it.
static string Letter(csLevelTile tile)
{
    // A Failed or Completed material wins over the bonus markers, and Locked or Open is shown only
    // when no marker is active.
    string material = tile.GoBody.transform.GetChild(0).GetComponent<Renderer>().sharedMaterial?.name;
    if (material == "MatBoard_Failed") return "F";
    if (material == "MatBoard_Completed") return "C";
    if (tile.GoBonus_Retry.activeSelf) return "R";
    if (tile.GoBonus_RetryMax.activeSelf) return "M";
    return material == "MatBoard_Locked" ? "L" : "O";
}
