/*
 * Holds scene references that other scripts reach through csMain._. Start runs after Awake calls,
 * so csCanvas._ is already set. It points the panel and hint singletons at the canvas components,
 * then opens the main panel.
 */
using UnityEngine;

public class csMain : MonoBehaviour
{
    public GameObject board;
    public GameObject cursor;   
    public GameObject canvas;
    public GameObject camera;
    public GameObject levelContainer;

    public GameObject lightIndicator;

    public GameObject shardStorm1;
    public GameObject shardStorm2;

    public static csMain _;

    private void Awake()
    {
        _ = this;
    }

    void Start()
    {
        csPanel_Stage._ = csCanvas._.panelStage.GetComponent<csPanel_Stage>();
        csPanel_WinLevel._ = csCanvas._.panelWinLevel.GetComponent<csPanel_WinLevel>();
        csHintManager._ = csCanvas._.panelHints.GetComponent<csHintManager>();
        csCanvas._.LoadPanel_Main();
    }
}
