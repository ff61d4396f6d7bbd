/*
 * Keyboard dispatcher polled each frame: the current game state decides what each key means, and
 * an open hint panel takes priority over every state.
 */
using System.Collections.Generic;
using UnityEngine;

public class csInput : MonoBehaviour
{
    /// <summary>
    /// Order is up, right, down, left. Up is (0,-1) because board row 0 lies at the largest z, so
    /// up moves toward lower rows.
    /// </summary>
    public static List<Vector2Int> dirs = new List<Vector2Int>() { new Vector2Int(0, -1), new Vector2Int(1, 0), new Vector2Int(0, 1), new Vector2Int(-1, 0) };

    private void Update()
    {
        // While a hint is open only Space or Escape do anything, and both close it.
        if (csHintManager._.activeHintPanel != null)
        {
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape))
            {
                csHintManager._.HideHintPanel();
            }
        }
        else if (csGameManager._.gameState == csGameManager.GameStates.Playing)
        {
            // Separate ifs, so several keys pressed in the same frame are all handled in turn.
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                csGameManager._.MoveCursor(dirs[0]);
            }

            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                csGameManager._.MoveCursor(dirs[1]);
            }

            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                csGameManager._.MoveCursor(dirs[2]);
            }

            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                csGameManager._.MoveCursor(dirs[3]);
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                csGameManager._.QuitLevel();
            }

            // Cheat key 1 wins the current level outright.
            if (csOptions._.cheats)
            {
                if (Input.GetKeyDown(KeyCode.Alpha1))
                {
                    csGameManager._.WinLevel();
                }
            }

        }
        else if (csGameManager._.gameState == csGameManager.GameStates.ChooseLevel)
        {
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                csStageManager._.SelectNeighbourLevel(dirs[0]);
            }

            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                csStageManager._.SelectNeighbourLevel(dirs[1]);
            }

            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                csStageManager._.SelectNeighbourLevel(dirs[2]);
            }

            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                csStageManager._.SelectNeighbourLevel(dirs[3]);
            }

            // Space starts the selected level.
            if (Input.GetKeyDown(KeyCode.Space))
            {
                csGameManager._.BeginLevel();
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                csGameManager._.QuitGame();
            }


            if (csOptions._.cheats)
            {
                // Cheat key 1 unlocks the selected tile; selectedLevel must already be set.
                if (Input.GetKeyDown(KeyCode.Alpha1))
                {
                    csLevelTile.selectedLevel.GetComponent<csLevelTile>().SetLocked(false);
                }
            }
        }
        else if (csGameManager._.gameState == csGameManager.GameStates.PostLevel)
        {
            // After a level, either key returns to stage selection.
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape))
            {
                csGameManager._.ChangeState_Stage();
            }
        }
        else if (csGameManager._.gameState == csGameManager.GameStates.Menu)
        {
            // In menus Escape goes back to the main panel, e.g. from options.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                csCanvas._.SwitchActivePanel(csCanvas._.panelMain);
            }

        }
    }
}
