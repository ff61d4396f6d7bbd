/*
 * Checks two rules through the SceneTest helpers: what a won bonus tile does to the retries and
 * their cap, and that a failed tile will not start when no retries are left. WinLevelOn unlocks
 * and selects any tile, begins it, and wins at once with Alpha1.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: bonuses won with a level, and a failed tile that costs a retry.
/// </summary>
public class RulesTests : SceneTest
{
    static void WinLevelOn(csLevelTile tile)
    {
        tile.SetLocked(false);
        tile.SelectThis();
        BeginLevel();
        Press(KeyCode.Alpha1);
    }

    [Fact]
    public void BonusTiles_ARetryAtTheCapIsLostAndTheMaxBonusRaisesTheCap()
    {
        NewGame();
        WinLevelOn(csLevelTile.allBoardTiles.First(t => t.bonus_Retries));
        Assert.Equal("You've earned an extra retry. (But you were limited to 3)", TextOf(csPanel_WinLevel._.textWinBonusMessage));
        // At 3 of 3, the retry won is lost. The cap bonus then raises Retries_Max to 4 and takes
        // the bonus off its tile.
        Assert.Equal(3, csGameProgress._.Retries);

        Press(KeyCode.Space);
        WinLevelOn(csLevelTile.allBoardTiles.First(t => t.bonus_RetriesMax));
        Assert.Equal("You can now carry 4 retries.", TextOf(csPanel_WinLevel._.textWinBonusMessage));
        Assert.Equal(4, PlayerPrefs.GetInt("Retries_Max"));
        Assert.False(Selected.bonus_RetriesMax);
    }

    [Fact]
    public void FailedTile_DoesNotStartWithNoRetriesLeft()
    {
        NewGame();
        Tile(0, 6).SetFailed(true);
        csGameProgress._.SetRetries(0, true);
        Press(KeyCode.Space);
        Assert.Equal(csGameManager.GameStates.ChooseLevel, State);
        Assert.True(Tile(0, 6).failed);
    }
}
