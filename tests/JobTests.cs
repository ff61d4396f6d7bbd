/*
 * Drives the game as a player would, through the SceneTest helpers: clicking buttons, pressing
 * keys and running frames. After each job it checks the game state, the active canvas panels, the
 * stage-map tiles and PlayerPrefs. Each test starts from the scene and empty PlayerPrefs file that
 * the SceneTest constructor builds for it. Tiles are named as Tile(row, column), and Tile(0, 6) is
 * the one selected after a new game. Layout swaps the generated board for a hand-made one, so a
 * single arrow press can win or lose a level.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of ../shared/JOBS.md, played through the start as the host plays it.
/// </summary>
public class JobTests : SceneTest
{
    [Fact]
    public void Start_OpensMainMenuAndTheTitleUnfolds()
    {
        Assert.Equal(new[] { "panelMain" }, ActivePanels());
        Transform title = csCanvas._.panelMain.GetComponentInChildren<csTextAnim>().transform;
        // The title starts squashed to under a tenth of its height, and 300 frames later it stands
        // at full scale.
        Assert.True(title.localScale.y < 0.1f);
        Engine.RunFrames(300);
        Assert.Equal(1, title.localScale.y);
        Assert.Equal(csGameManager.GameStates.Menu, State);
    }

    [Fact]
    public void NewGame_OpensStageOneMapWithRowZeroOpenAndSevenBonusTiles()
    {
        // PressNewGame is called directly rather than through Click, so no Idle runs. The 59
        // frames then leave the hint hidden and the 60th shows it, which pins the delay to exactly
        // 60 frames.
        csCanvas._.PressNewGame();
        Engine.RunFrames(59);
        Assert.False(csHintManager._.hintPanel_SelectLevel.activeSelf);
        Engine.RunFrames(1);
        Assert.True(csHintManager._.hintPanel_SelectLevel.activeInHierarchy);

        // The map is 13 rows of 13 tiles, and only row 0 starts unlocked. There are six retry
        // bonuses and one cap bonus, all placed in rows 3 to 11.
        Assert.Equal(13, csLevelTile.boardTiles.Count);
        Assert.All(csLevelTile.boardTiles, row => Assert.Equal(13, row.Count));
        Assert.All(csLevelTile.allBoardTiles, t => Assert.Equal(t.r > 0, t.locked));
        Assert.Equal(6, csLevelTile.allBoardTiles.Count(t => t.bonus_Retries));
        Assert.Single(csLevelTile.allBoardTiles, t => t.bonus_RetriesMax);
        Assert.All(csLevelTile.allBoardTiles.Where(t => t.bonus_Retries || t.bonus_RetriesMax), t => Assert.InRange(t.r, 3, 11));
        Assert.Equal(Tile(0, 6), Selected);
        Assert.Equal("Stage: 1", TextOf(csPanel_Stage._.textStageNumber));
        Assert.Equal("Retries: 3/3", TextOf(csPanel_Stage._.textRetries));
        Assert.Equal("Select", SelectLabel);
    }

    [Fact]
    public void Continue_BringsBackTilesStageAndRetriesAfterARestart()
    {
        NewGame();
        BeginLevel();
        // Alpha1 wins the level at once, completing Tile(0, 6). The left arrow then selects
        // Tile(0, 5), which is lost twice, with a Retry spent between the two losses.
        Press(KeyCode.Alpha1);
        Click("Next");
        Press(KeyCode.Space);
        Press(KeyCode.LeftArrow);
        BeginLevel();
        // No ball can be reached: the first move loses.
        Layout(0, 0, (3, 3, 1));
        Press(KeyCode.RightArrow);
        Click("Retry");
        Layout(0, 0, (3, 3, 1));
        Press(KeyCode.RightArrow);

        // StartProgram rebuilds the scene but keeps the same prefs file. Only what the game saved
        // to PlayerPrefs reaches the Continue: one completed tile, one failed tile, an unlocked
        // row 1 and the retry spent, 3 down to 2.
        StartProgram();
        Click("Continue");
        Assert.True(Tile(0, 6).completed);
        Assert.True(Tile(0, 5).failed);
        Assert.False(Tile(1, 6).locked);
        Assert.Equal("Stage: 1", TextOf(csPanel_Stage._.textStageNumber));
        Assert.Equal("Retries: 2/3", TextOf(csPanel_Stage._.textRetries));
    }

    [Fact]
    public void StageMap_ArrowsMoveTheSelectionAndStopAtTheEdge()
    {
        NewGame();
        // Down from row 0 has nowhere to go, so the selection stays. Up then raises the row index,
        // so up and right together reach Tile(1, 7).
        Press(KeyCode.DownArrow);
        Assert.Equal(Tile(0, 6), Selected);

        Press(KeyCode.UpArrow);
        Press(KeyCode.RightArrow);
        Assert.Equal(Tile(1, 7), Selected);
        // Only the selected tile is lifted by offsetSelected, and the one left behind returns to
        // its starting position.
        Assert.Equal(Tile(1, 7).initialisationPos + csLevelTile.offsetSelected, Tile(1, 7).transform.position);
        Assert.Equal(Tile(1, 6).initialisationPos, Tile(1, 6).transform.position);
        Assert.Equal("Locked", SelectLabel);

        csLevelTile bonus = csLevelTile.allBoardTiles.First(t => t.bonus_RetriesMax);
        bonus.SelectThis();
        Assert.Equal("Bonus: Increase number of Retries you can carry.", TextOf(csPanel_Stage._.textBonusDescription));
    }

    [Fact]
    public void BeginLevel_BeepsOnALockedTileAndBuildsTheBoardOnAnOpenOne()
    {
        NewGame();
        // Up selects Tile(1, 6), which is still locked. Space there only beeps and the map stays
        // open.
        Press(KeyCode.UpArrow);
        Press(KeyCode.Space);
        Assert.Contains("sound: BeepBad", output.ToString());
        Assert.Equal(csGameManager.GameStates.ChooseLevel, State);

        Press(KeyCode.DownArrow);
        BeginLevel();
        Assert.Equal(csGameManager.GameStates.Playing, State);
        Assert.Equal(7, csBoard._.slots.Count);
        Assert.All(csBoard._.slots, row => Assert.Equal(7, row.Count));
        // Row 0 asks for 5 balls: the walk's last step is the cursor's start and holds none. Here
        // that step first stopped on a ball, which took one more.
        Assert.Equal(5, csBoard._.slots.SelectMany(row => row).Sum(s => s.balls.Count));
        Assert.Equal(5, csLevelLoader._.ballsLeft);
        Vector2Int start = csLevelLoader._.currentLevel.startCoord;
        Assert.Equal(csBoard._.slots[start.y][start.x], csCursor._.slot);
        Assert.Equal(0, csCursor._.slot.Value);
        // The camera sits above the played tile, 8 up and 3 back.
        Assert.Equal(Tile(0, 6).initialisationPos + new Vector3(0, 8, -3), csCamera._.transform.position);
    }

    [Fact]
    public void Play_ArrowRemovesTheTopBallThatWayAndTheCursorJumpsThere()
    {
        NewGame();
        BeginLevel();
        // The cursor is at (3, 3), with two balls at (3, 1) and one at (5, 1). Up passes the empty
        // (3, 2) to reach (3, 1), takes one of its two balls, and leaves 2 of the 3 on the board.
        Layout(3, 3, (3, 1, 2), (5, 1, 1));
        Press(KeyCode.UpArrow);
        Assert.Equal(csBoard._.slots[1][3], csCursor._.slot);
        Assert.Single(csBoard._.slots[1][3].balls);
        Assert.Equal(1, csBoard._.slots[1][3].transform.childCount);
        Assert.Equal(2, csLevelLoader._.ballsLeft);

        // Down from (3, 1) meets only empty slots, so the move is refused with a log line and play
        // goes on.
        Press(KeyCode.DownArrow);
        Assert.Contains("Can't Move 0 1", output.ToString());
        Assert.Equal(csGameManager.GameStates.Playing, State);
    }

    [Fact]
    public void WinLevel_ClearingTheLastBallCompletesTheTile()
    {
        NewGame();
        BeginLevel();
        // A single ball at (2, 0) lies right of the cursor, so one press clears the board.
        Layout(0, 0, (2, 0, 1));
        Press(KeyCode.RightArrow);
        Assert.Equal(csGameManager.GameStates.PostLevel, State);
        Assert.True(Tile(0, 6).completed);
        // Winning opens the tile straight above, Tile(1, 6), but not the diagonal Tile(1, 5).
        Assert.False(Tile(1, 6).locked);
        Assert.True(Tile(1, 5).locked);
        Assert.Equal(new[] { "panelWinLevel" }, ActivePanels());
        Assert.Equal("6", PlayerPrefs.GetString("SavedLevels"));
        Assert.Contains("sound: LongHighPing", output.ToString());

        Press(KeyCode.Space);
        Assert.Equal(csGameManager.GameStates.ChooseLevel, State);
        Assert.True(csHintManager._.hintPanel_FirstWin.activeInHierarchy);
        Assert.Equal("Completed", SelectLabel);
    }

    [Fact]
    public void LoseLevel_ASecondAfterAMoveThatLeavesNoWay_ThenRetrySpendsOne()
    {
        NewGame();
        BeginLevel();
        // After the ball at (2, 0) is taken, the ball at (4, 4) shares neither a row nor a column
        // with the cursor, so no move is left.
        Layout(0, 0, (2, 0, 1), (4, 4, 1));
        // Engine.Key is used without Idle, so frames can be counted: the loss comes on the 60th
        // frame after the move, not before.
        Engine.Key(KeyCode.RightArrow);
        Engine.RunFrames(59);
        Assert.Equal(csGameManager.GameStates.Playing, State);
        Engine.RunFrames(1);
        Assert.Equal(csGameManager.GameStates.PostLevel, State);
        Assert.True(Tile(0, 6).failed);
        Assert.Equal(new[] { "panelLoseRound" }, ActivePanels());
        Assert.Equal("6", PlayerPrefs.GetString("FailedLevels"));
        Assert.Contains("sound: BuzzerBad", output.ToString());
        // The why-failed hint needs another 60 frames, and Escape closes it so that the Retry
        // button can be clicked.
        Engine.RunFrames(60);
        Assert.True(csHintManager._.hintPanel_WhyFailed.activeInHierarchy);
        Press(KeyCode.Escape);

        Click("Retry");
        Assert.Equal(csGameManager.GameStates.Playing, State);
        Assert.False(Tile(0, 6).failed);
        // Retry clears the failed mark and takes the retries from 3 to 2.
        Assert.Equal(2, csGameProgress._.Retries);
    }

    [Fact]
    public void CheatsUnlockAndWin_ThenARowTwelveWinWinsTheStage()
    {
        NewGame();
        // Twelve up presses climb to the top row, Tile(12, 6). Alpha1 on the map unlocks the
        // selected tile, and inside a level it wins.
        for (int i = 0; i < 12; i++) Press(KeyCode.UpArrow);
        Assert.True(Tile(12, 6).locked);
        Press(KeyCode.Alpha1);
        Assert.False(Tile(12, 6).locked);
        BeginLevel();
        Press(KeyCode.Alpha1);
        Assert.True(Tile(12, 6).completed);
        // Retries is set to 1 first, so the 2 checked after the stage win cannot be the starting 3
        // left unchanged.
        csGameProgress._.SetRetries(1, true);

        csCanvas._.PressNext();
        Assert.Equal(csGameManager.GameStates.WonStage, State);
        Assert.Contains("panelWinStage", ActivePanels());
        // 200 frames into the stage-win transition, the tiles are still far from their places.
        // Idle lets it finish, and they end up back within 0.1.
        Engine.RunFrames(200);
        Assert.True(Vector3.Distance(Tile(0, 0).initialisationPos, Tile(0, 0).transform.position) > 50);
        Idle();

        Assert.Equal(csGameManager.GameStates.ChooseLevel, State);
        Assert.Equal("Stage: 2", TextOf(csPanel_Stage._.textStageNumber));
        Assert.Equal(2, csGameProgress._.Retries);
        Assert.Equal(2, PlayerPrefs.GetInt("BestStage"));
        // The new stage starts with no saved tiles, and the top tile is no longer completed.
        Assert.Equal("", PlayerPrefs.GetString("SavedLevels"));
        Assert.Equal(Tile(0, 6), Selected);
        Assert.False(Tile(12, 6).completed);
        Assert.True(Vector3.Distance(Tile(0, 0).initialisationPos, Tile(0, 0).transform.position) < 0.1f);
    }

    [Fact]
    public void QuitLevel_ReturnsToTheStageMap()
    {
        NewGame();
        BeginLevel();
        Click("Quit");
        Assert.Equal(csGameManager.GameStates.ChooseLevel, State);
        Assert.Contains("panelStage", ActivePanels());
        Assert.False(csMain._.board.activeSelf);
        // Leaving the level hides the board and sets the stage map back, so Tile(1, 0) is at its
        // starting position.
        Assert.Equal(Tile(1, 0).initialisationPos, Tile(1, 0).transform.position);
    }

    [Fact]
    public void QuitGame_DestroysTheTilesAndReturnsToTheMenu()
    {
        // The camera position is taken before the new game, so the check at the end shows that
        // quitting returns the camera there.
        Vector3 startPos = csCamera._.transform.position;
        NewGame();
        Press(KeyCode.Escape);
        Assert.Equal(csGameManager.GameStates.Menu, State);
        Assert.Equal(new[] { "panelMain" }, ActivePanels());
        Assert.All(csLevelTile.allBoardTiles, t => Assert.True(t == null));
        Assert.True(csLevelTile.selectedLevel == null);
        Assert.Equal(startPos, csCamera._.transform.position);
    }

    [Fact]
    public void Options_MuteFlipsTheLabelAndSilencesEverySound()
    {
        Click("Options");
        Assert.Equal(new[] { "panelOptions" }, ActivePanels());
        Click("Mute");
        Assert.Equal("Unmute", csCanvas._.buttonMute.GetComponentInChildren<UnityEngine.UI.Text>().text);
        Press(KeyCode.Escape);
        Assert.Equal(new[] { "panelMain" }, ActivePanels());

        NewGame();
        // These steps would normally play BeepBad on the locked tile and LongHighPing on the win.
        // Muted, no line starting with "sound:" may reach the console.
        Press(KeyCode.UpArrow);
        Press(KeyCode.Space);
        Press(KeyCode.DownArrow);
        BeginLevel();
        Layout(0, 0, (2, 0, 1));
        Press(KeyCode.RightArrow);
        Assert.Equal(csGameManager.GameStates.PostLevel, State);
        Assert.DoesNotContain("sound:", output.ToString());
    }

    [Fact]
    public void Hints_ShowOncePerRunAndTakeAllKeysWhileShown()
    {
        Click("New Game");
        Assert.Equal(csHintManager._.hintPanel_SelectLevel, csHintManager._.activeHintPanel);
        // While the hint is shown, the up arrow does not move the selection; it stays on Tile(0,
        // 6).
        Press(KeyCode.UpArrow);
        Assert.Equal(Tile(0, 6), Selected);
        Press(KeyCode.Escape);
        Assert.Null(csHintManager._.activeHintPanel);
        Assert.False(csCanvas._.panelHints.activeSelf);

        // The second Escape goes back to the menu. A new game in the same run then opens with no
        // hint.
        Press(KeyCode.Escape);
        Click("New Game");
        Assert.Null(csHintManager._.activeHintPanel);
    }

    [Fact]
    public void GetLevelData_SameSeedSameBoardWithABallForEachStepButTheLast()
    {
        LevelData a = csLevelLoader._.GetLevelData(10006, 20);
        LevelData b = csLevelLoader._.GetLevelData(10006, 20);
        LevelData c = csLevelLoader._.GetLevelData(20006, 20);
        Assert.Equal(a.slotData, b.slotData);
        Assert.Equal(a.startCoord, b.startCoord);
        // The same seed must give the same slots and start, and another seed must give different
        // slots.
        Assert.NotEqual(a.slotData, c.slotData);
        // 20 asked: 19 from the walk, and 2 more where its last step stopped on a ball twice.
        Assert.Equal(21, a.slotData.Sum(row => row.Sum()));
        // The cursor's start slot holds no balls.
        Assert.Equal(0, a.slotData[a.startCoord.y][a.startCoord.x]);
    }
}
