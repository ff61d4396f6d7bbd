/*
 * Singleton UI hub: button handlers forward to csGameManager or csOptions, and SwitchActivePanel
 * leaves one of the main panels visible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class csCanvas : MonoBehaviour
{
    public GameObject panelMain;
    public GameObject panelGame;
    public GameObject panelWinLevel;
    public GameObject panelWinStage;
    public GameObject panelLoseRound;
    public GameObject panelStage;
    public GameObject panelOptions;
    public GameObject panelHints;

    public GameObject buttonMute;
    public List<CanvasGroup> panels;

    public static csCanvas _;

    private void Awake()
    {
        _ = this;
    }

    public void LoadPanel_Main()
    {
        SwitchActivePanel(panelMain);
    }

    //Main Menu
    public void PressNewGame()
    {
        csGameManager._.NewGame();
    }

    public void PressContinue()
    {
        csGameManager._.ContinueGame();
    }

    /// <summary>
    /// Leaves the level while playing and leaves the game from level choice; in any other state it
    /// does nothing.
    /// </summary>
    public void PressQuit()
    {
        if (csGameManager._.gameState == csGameManager.GameStates.Playing)
        {
            csGameManager._.QuitLevel();
        }
        else if (csGameManager._.gameState == csGameManager.GameStates.ChooseLevel)
        {
            csGameManager._.QuitGame();
        }
    }

    // Panel Level
    public void PressNext()
    {
        // Flattens tiles that were lowered for play before the stage view is shown again.
        csGameManager._.AnimateLevelTilesBackToFlat();
        csGameManager._.ChangeState_Stage();
    }

    public void PressRetry()
    {
        csGameManager._.RetryLevel();
    }

    //Stage
    public void PressSelectRound()
    {
        csGameManager._.BeginLevel();
    }

    public void PressGotoOptions()
    {
        SwitchActivePanel(panelOptions);
    }

    public void PressBackToMain()
    {
        SwitchActivePanel(panelMain);
    }

    // Options
    public void PressToggleMute()
    {
        csOptions._.mute = !csOptions._.mute;
        // The label names the action the next press performs, so while muted it reads Unmute.
        buttonMute.GetComponentInChildren<Text>().text = csOptions._.mute ? "Unmute" : "Mute";
    }

    /// <summary>
    /// Hides seven panels, then shows the requested one, which may be one of those seven.
    /// panelHints is not touched here.
    /// </summary>
    public void SwitchActivePanel(GameObject panel)
    {
        panelGame.SetActive(false);
        panelMain.SetActive(false);
        panelWinLevel.SetActive(false);
        panelLoseRound.SetActive(false);
        panelStage.SetActive(false);
        panelOptions.SetActive(false);
        panelWinStage.SetActive(false);
        panel.SetActive(true);
    }
}
