/*
 * Drives the game flow as a state machine over GameStates, calling into the board, camera, canvas,
 * progress and hint singletons. BeginStage builds the tile map and restores or resets progress,
 * and BeginLevel zooms onto the selected tile and fills the board. MoveCursor applies each move
 * and ends the level through WinLevel or LoseLevel, and ChangeState_Stage returns to the map.
 * csLevelTile.selectedLevel is shared state that BeginLevel, WinLevel and LoseLevel read without a
 * null check, so a tile must be selected before they run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class csGameManager : MonoBehaviour
{
    public static csGameManager _;

    public enum GameStates
    {
        Menu,
        ChooseLevel,
        Playing,
        PostLevel,
        WonStage
    }
    public GameStates gameState;

    private void Awake()
    {
        _ = this;
    }

    public void NewGame()
    {       
        BeginStage(true);
    }

    public void ContinueGame()
    {
        BeginStage(false);
    }

    /// <summary>
    /// Tiles are spawned before progress is loaded because LoadLevelProgress finds tiles by seed in
    /// csLevelTile.allBoardTiles. A new game resets the stored progress instead. ChangeState_Stage
    /// sets the map state before the first tile is selected.
    /// </summary>
    public void BeginStage(bool isNewGame = false)
    {
        csCursor._.gameObject.SetActive(false);
        csStageManager._.SpawnLevelTiles();
        csStageManager._.ResetLevelTiles();
        if (isNewGame)
        {
            csGameProgress._.Restart();
        }
        else
        {
            csGameProgress._.LoadLevelProgress();
        }
        ChangeState_Stage();
        csStageManager._.SelectFirstTile();

        csHintManager._.HintEvent(csHintManager.HintNames.SelectLevel);
    }

    /// <summary>
    /// The stage counts as won only when the selected tile is on the back row and completed. With
    /// no selection, tileData stays null, won stays false and no stage hint fires. A win calls
    /// CompleteStage, which advances the stage number and clears the saved wins and fails.
    /// </summary>
    public void ChangeState_Stage()
    {
        //won a stage
        bool won = false;
        csLevelTile tileData = null;
        if (csLevelTile.selectedLevel != null)
        {
            tileData = csLevelTile.selectedLevel.GetComponent<csLevelTile>();
            if (tileData.backRow && tileData.completed) won = true;
        }

        Debug.Log("ChangeState_SelectLevel " + won);
        csBoard._.RemoveBalls();
        csMain._.board.SetActive(false);

        csCamera._.ZoomOutToBoard(csLevelTile.centreLevel);
      
        if (!won)
        {
            gameState = GameStates.ChooseLevel;
            csCanvas._.SwitchActivePanel(csCanvas._.panelStage);
            csLevelTile.allBoardTiles.ForEach(x =>
            {
                x.UpdateAppearance_ZoomedOut();
            });
        }
        else
        {        
            gameState = GameStates.WonStage;
            csStageManager._.AnimateWinStage();
            csGameProgress._.CompleteStage();          
            csCanvas._.SwitchActivePanel(csCanvas._.panelWinStage);        
        }

        csPanel_Stage._.UpdateText();
        csPanel_Stage._.UpdateAfterChangingLevel(tileData);

        if(tileData != null)
        {
            csHintManager._.HintEvent_ShowingStage(tileData.completed, tileData.failed);
        }
    }


    public void BeginLevel()
    {
        // A locked tile beeps, unless muted, and stops here. A failed tile costs one retry to
        // replay. With no retries left, the call returns with nothing changed.
        csLevelTile t = csLevelTile.selectedLevel.GetComponent<csLevelTile>();
        if (t.locked)
        {
            if(csOptions._.mute == false)
            {
                AudioSource aud = csCamera._.GetComponent<AudioSource>();
                aud.clip = Resources.Load<AudioClip>("Sounds/BeepBad");
                aud.Play();
            }           
            return;
        }

        if (t.failed)
        {
            if (csGameProgress._.UseRetry())
            {
                t.SetFailed(false, true);
                csPanel_Stage._.UpdateText();
                csPanel_Stage._.UpdateAfterChangingLevel(t);
            }
            else
            {
                return;
            }
        }

        // LoadLevel writes the generated ball counts into the board slots and sets ballsLeft,
        // which MoveCursor checks. Balls are removed before it runs and added after.
        csMain._.board.SetActive(true);
        csMain._.board.GetComponent<csBoard>().MoveToBoardTile(csLevelTile.selectedLevel);

        gameState = GameStates.Playing;
        Debug.Log("Begin Round");
        csCursor._.gameObject.SetActive(true);

        csCamera._.ZoomToBoard(csLevelTile.selectedLevel);
        csLevelTile.selectedLevel.GetComponent<csLevelTile>().UpdateAppearance_ZoomedIn();
        csCanvas._.SwitchActivePanel(csCanvas._.panelGame);

        csBoard._.BuildBoard();
        csBoard._.RemoveBalls();

        csLevelLoader._.LoadLevel(0);

        csBoard._.AddBalls();

        csLevelTile.allBoardTiles.ForEach(x =>
        {
            x.AnimateToPlayingPosition(false);
        });
    
        csHintManager._.HintEvent(csHintManager.HintNames.FirstLevel);
    }

    public void WinLevel()
    {
        gameState = GameStates.PostLevel;
        AnimateLevelTilesBackToFlat();

        csLevelTile t = csLevelTile.selectedLevel.GetComponent<csLevelTile>();
        t.SetCompleted(true, true);
        csCanvas._.SwitchActivePanel(csCanvas._.panelWinLevel);

        csGameProgress._.SaveProgress_Wins();
        csCamera._.PlaySound_Win();

        // SetRetries clamps to Retries_Max, so at the cap the bonus adds nothing: Retries 3 with a
        // max of 3 stays 3, which is why the extra message exists. The max bonus assigns the
        // message instead of appending, so with both bonuses only the new limit is reported.
        if(t.bonus_Retries)
        {
            t.SetBonus_Retries(false, true);
            csPanel_WinLevel._.winBonusMessage = "You've earned an extra retry. ";
            if(csGameProgress._.Retries == csGameProgress._.Retries_Max) 
                csPanel_WinLevel._.winBonusMessage += "(But you were limited to " + csGameProgress._.Retries_Max + ")";
            csGameProgress._.SetRetries(1, false);
        }
        if (t.bonus_RetriesMax)
        {
            t.SetBonus_RetriesMax(false, true);
            csGameProgress._.SetRetriesMax(1, false);
            csPanel_WinLevel._.winBonusMessage = "You can now carry " + csGameProgress._.Retries_Max + " retries.";
        }

        csPanel_WinLevel._.UpdateText();
    }

    public void LoseLevel()
    {
        gameState = GameStates.PostLevel;
        AnimateLevelTilesBackToFlat();
  
        csLevelTile.selectedLevel.GetComponent<csLevelTile>().SetFailed(true, true);
        csCanvas._.SwitchActivePanel(csCanvas._.panelLoseRound);
        csCamera._.PlaySound_Lose();

        csGameProgress._.SaveProgress_Fails();
        csPanel_WinLevel._.UpdateText();

        csHintManager._.HintEvent(csHintManager.HintNames.WhyFailed);
    }

    public void QuitLevel()
    {
        AnimateLevelTilesBackToFlat();
        ChangeState_Stage();
    }

    public void AnimateLevelTilesBackToFlat()
    {
        csLevelTile.allBoardTiles.ForEach(x =>
        {
            x.AnimateToPlayingPosition(true);
        });
    }

    public void RetryLevel()
    {
        Debug.Log("Press Retry Round");
        BeginLevel();
    }

    public void WonStage_FinishedAnimating()
    {
        Debug.Log("Won Stage _ Next");       
        gameState = GameStates.ChooseLevel;
        csCanvas._.SwitchActivePanel(csCanvas._.panelStage);  

        csStageManager._.SelectFirstTile();  
        csLevelTile.allBoardTiles.ForEach(x =>
        {
            x.UpdateAppearance_ZoomedOut();
        });
    }
  
    public void LoseStage()
    {
        Debug.Log("Lose Stage");
    }

    /// <summary>
    /// The tile objects are destroyed, and the camera returns to its start pose, which also brings
    /// the shard storms back.
    /// </summary>
    public void QuitGame()
    {
        gameState = GameStates.Menu;
        csLevelTile.allBoardTiles.ForEach(x =>
        {
            Destroy(x.gameObject);
        });
        csBoard._.RemoveBalls();

        csCanvas._.SwitchActivePanel(csCanvas._.panelMain);
        csCamera._.ZoomToStartPos();
    }

    /// <summary>
    /// When ballsLeft reaches zero after RemoveBall, the level is won. StopAllCoroutines then
    /// cancels pending loss checks and any hint delays that csHintManager started on this object.
    /// The CoCheckIfLost started afterwards does nothing, because WinLevel left the state at
    /// PostLevel.
    /// </summary>
    public void MoveCursor(Vector2 dir)
    {
        csSlot targetSlot = csBoard._.GetTargetSlot(dir);
        if (targetSlot != null)
        {
            Debug.Log("Move " + dir.x + " " + dir.y);
            targetSlot.RemoveBall(dir);

            if (csLevelLoader._.ballsLeft == 0)
            {
                Debug.Log("Win!");
                WinLevel();
                StopAllCoroutines();
            }

            csCursor._.SetCursor(targetSlot);

            StartCoroutine(CoCheckIfLost());
        }
        else
        {
            // With no target slot, the level is lost only when checkAllTargetSlots returns false.
            // Otherwise the input is just ignored.
            if (!csBoard._.checkAllTargetSlots())
            {
                Debug.Log("Lose!");
                LoseLevel();
            }
            else
            {
                Debug.Log("Can't Move " + dir.x + " " + dir.y);
            }
        }
    }

    /// <summary>
    /// This re-check runs one second after each move, so a dead end is caught without further
    /// input. The state test skips it once the level has ended or been left.
    /// </summary>
    public IEnumerator CoCheckIfLost()
    {
        yield return new WaitForSeconds(1);
        if(gameState == GameStates.Playing)
        {
            if (!csBoard._.checkAllTargetSlots())
            {
                Debug.Log("Lose!");
                LoseLevel();
            }
        }
    }
}
