/*
 * Drives a new game with simulated swipes, taps and mouse clicks, then checks where the selection
 * or cursor ended up. The two board tests call BeginLevel and Layout before any touch.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Swipes, taps and mouse clicks, each aimed at the screen point where its target stands, worked
/// out from the camera's pose.
/// </summary>
public class TouchTests : SceneTest
{
    static Vector2 ScreenPoint(Vector3 world)
    {
        // The result is in pixels, with depth in z; only x and y are kept as the input position.
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        return new Vector2(p.x, p.y);
    }

    [Fact]
    public void Swipe_MovesTheSelectionOnTheMapAndTheCursorWhilePlaying()
    {
        NewGame();
        Engine.Swipe(new Vector2(960, 300), new Vector2(960, 700));
        Idle();
        Assert.Equal(Tile(1, 6), Selected);

        Press(KeyCode.DownArrow);
        BeginLevel();
        Layout(3, 3, (5, 3, 1), (3, 1, 1));
        // A mostly horizontal drag from x 700 to 1200; the 20-pixel rise in y still leaves the
        // cursor on slot [3][5].
        Engine.Swipe(new Vector2(700, 540), new Vector2(1200, 560));
        Idle();
        Assert.Equal(csBoard._.slots[3][5], csCursor._.slot);
    }

    [Fact]
    public void TapOnATile_SelectsItAQuarterSecondLater()
    {
        NewGame();
        Engine.Tap(ScreenPoint(Tile(2, 9).transform.position));
        // Fourteen frames after the tap, the selection is still the starting tile. The fifteenth
        // frame changes it, which pins the delay exactly.
        Engine.RunFrames(14);
        Assert.Equal(Tile(0, 6), Selected);
        Engine.RunFrames(1);
        Assert.Equal(Tile(2, 9), Selected);
    }

    [Fact]
    public void TapOnABallInTheCursorsRow_MovesTheCursorTowardIt()
    {
        NewGame();
        BeginLevel();
        Layout(3, 3, (6, 3, 2), (0, 0, 1));
        // Slot [0][0] is not in row 3 of slots, so this tap leaves the cursor on [3][3].
        Engine.Tap(ScreenPoint(csBoard._.slots[0][0].balls[0].transform.position));
        Idle();
        Assert.Equal(csBoard._.slots[3][3], csCursor._.slot);

        // Tapping the second ball in slot [3][6] moves the cursor there, and afterwards that slot
        // holds exactly one ball.
        Engine.Tap(ScreenPoint(csBoard._.slots[3][6].balls[1].transform.position));
        Idle();
        Assert.Equal(csBoard._.slots[3][6], csCursor._.slot);
        Assert.Single(csBoard._.slots[3][6].balls);
    }

    [Fact]
    public void MouseClickOnATile_SelectsIt()
    {
        NewGame();
        Engine.Click(ScreenPoint(Tile(0, 2).transform.position));
        Idle();
        Assert.Equal(Tile(0, 2), Selected);
    }
}
