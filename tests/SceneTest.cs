using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts keep statics (the `_` singletons, csLevelTile.selectedLevel), so one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a scene built by the start, as the host does, over a PlayerPrefs file of its
/// own; every step fails the test if the engine's console printed an exception.
/// </summary>
public abstract class SceneTest : IDisposable
{
    readonly string prefsFile = Path.GetTempFileName();
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();

    protected SceneTest()
    {
        File.Delete(prefsFile);
        Console.SetOut(output);
        StartProgram();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefsFile);
    }

    protected void StartProgram()
    {
        Engine.Reset();
        PlayerPrefs.filePath = prefsFile;
        csScene.Build();
        Idle();
    }

    protected static void Idle()
    {
        Engine.RunUntilIdle();
        Assert.Empty(Engine.errors);
    }

    protected static void Press(KeyCode key)
    {
        Engine.Key(key);
        Idle();
    }

    protected static void Click(string label)
    {
        Buttons(csMain._.canvas.transform).First(b => b.GetComponentInChildren<Text>().text == label).onClick.Invoke();
        Idle();
    }

    static IEnumerable<Button> Buttons(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild)
        .Where(c => c.gameObject.activeSelf).SelectMany(c => Buttons(c).Prepend(c.GetComponent<Button>())).Where(b => b != null);

    /// <summary>
    /// New game, with the first hint closed.
    /// </summary>
    protected static void NewGame()
    {
        Click("New Game");
        Press(KeyCode.Space);
    }

    /// <summary>
    /// Begins the selected level, closing the hints before and after, which would take the key.
    /// </summary>
    protected static void BeginLevel()
    {
        CloseHint();
        Press(KeyCode.Space);
        CloseHint();
    }

    static void CloseHint()
    {
        if (csHintManager._.activeHintPanel != null) Press(KeyCode.Space);
    }

    /// <summary>
    /// Lays the level out anew: the cursor on one slot, n balls on each slot named.
    /// </summary>
    protected static void Layout(int cursorX, int cursorY, params (int x, int y, int n)[] balls)
    {
        csBoard._.RemoveBalls();
        csBoard._.slots.SelectMany(row => row).ToList().ForEach(s => s.Value = 0);
        foreach ((int x, int y, int n) in balls) csBoard._.slots[y][x].Value = n;
        csLevelLoader._.ballsLeft = balls.Sum(b => b.n);
        csBoard._.AddBalls();
        csCursor._.SetCursor(csBoard._.slots[cursorY][cursorX], true);
        Idle();
    }

    protected static csLevelTile Tile(int r, int c) => csLevelTile.boardTiles[r][c];
    protected static csLevelTile Selected => csLevelTile.selectedLevel.GetComponent<csLevelTile>();
    protected static string TextOf(GameObject go) => go.GetComponent<Text>().text;
    protected static string SelectLabel => csPanel_Stage._.buttonSelectLevel.GetComponentInChildren<Text>().text;
    protected static csGameManager.GameStates State => csGameManager._.gameState;

    protected static string[] ActivePanels()
    {
        Transform canvas = csMain._.canvas.transform;
        return Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild).Where(p => p.gameObject.activeSelf).Select(p => p.gameObject.name).ToArray();
    }
}
