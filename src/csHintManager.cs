/*
 * Shows each tutorial hint panel once, after a one-second delay. Start pairs every HintNames value
 * with its panel and then deactivates this overlay object. A hint reactivates the overlay and its
 * panel, and HideHintPanel turns both off again. HintEvent_ShowingStage picks the hint that fits
 * the stage view just entered.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class csHintManager : MonoBehaviour
{
    public GameObject hintPanel_SelectLevel;
    public GameObject hintPanel_FirstWin;
    public GameObject hintPanel_FirstFail;
    public GameObject hintPanel_UI;
    public GameObject hintPanel_GetToEnd;
    public GameObject hintPanel_FirstLevel;
    public GameObject hintPanel_WhyFailed;


    public static csHintManager _;

    public enum HintNames
    {
        SelectLevel,
        FirstWin,
        FirstFail,
        UI,
        GetToEnd,
        FirstLevel,
        WhyFailed
    }
    List<Hint> hints;
    public GameObject activeHintPanel;

    private void Awake()
    {
        _ = this;
    }

    // Start is called before the first frame update
    public void Start()
    {
        hints = new List<Hint> {
            new Hint { hintName = HintNames.SelectLevel, panel = hintPanel_SelectLevel },
            new Hint { hintName = HintNames.FirstWin, panel = hintPanel_FirstWin },
            new Hint { hintName = HintNames.FirstFail, panel = hintPanel_FirstFail },
            new Hint { hintName = HintNames.UI, panel = hintPanel_UI},
            new Hint { hintName = HintNames.GetToEnd, panel = hintPanel_GetToEnd},
            new Hint { hintName = HintNames.FirstLevel, panel = hintPanel_FirstLevel},
            new Hint { hintName = HintNames.WhyFailed, panel = hintPanel_WhyFailed}
        };

        gameObject.SetActive(false);
    }

    /// <summary>
    /// The delay runs on csGameManager because this object is inactive between hints, and Unity
    /// cannot start a coroutine on an inactive object. As a result, csGameManager's
    /// StopAllCoroutines also cancels a pending hint. shown is set only when the panel appears, so
    /// two requests within that second both go ahead.
    /// </summary>
    public void HintEvent(HintNames hintName)
    {
        Hint h = hints.FirstOrDefault(x => x.hintName == hintName);
        if (h.shown) return;

        csGameManager._.StartCoroutine(CoHintEvent(h));     
    }

    IEnumerator CoHintEvent(Hint hint)
    {
        yield return new WaitForSeconds(1);
        hint.shown = true;
        activeHintPanel = hint.panel;
        gameObject.SetActive(true);
        activeHintPanel.SetActive(true);
    }

    /// <summary>
    /// A win offers FirstWin, and a fail offers FirstFail. If that hint was already shown, or
    /// neither case applies, UI is offered, and GetToEnd once UI has been seen.
    /// </summary>
    public void HintEvent_ShowingStage(bool justWon, bool justFailed)
    {
        bool madeHint = false;

        if (justWon)
        {
            if (!HasHintBeenShown(HintNames.FirstWin))
            {
                madeHint = true;
                HintEvent(HintNames.FirstWin);
            }
        }
        else
        {
            if (justFailed)
            {
                if (!HasHintBeenShown(HintNames.FirstFail))
                {
                    madeHint = true;
                    HintEvent(HintNames.FirstFail);
                }
            }
        }
       
        if (!madeHint)
        {
            if (!HasHintBeenShown(HintNames.UI))
            {
                HintEvent(HintNames.UI);
            }
            else
            {
                if (!HasHintBeenShown(HintNames.GetToEnd))
                {
                    HintEvent(HintNames.GetToEnd);
                }
            }
        }
    }

    /// <summary>
    /// Only the latest panel is tracked, so a second hint shown before this call replaces
    /// activeHintPanel.
    /// </summary>
    public void HideHintPanel()
    {    
        activeHintPanel.SetActive(false);
        activeHintPanel = null;
        gameObject.SetActive(false);
    }

    public void ResetAllHints()
    {
        foreach(Hint h in hints)
        {
            h.shown = false;
        }
    }

    public bool HasHintBeenShown(HintNames hintName)
    {
       Hint h = hints.FirstOrDefault(y => y.hintName == hintName);
        return h.shown;
    }
}

public class Hint
{
    public csHintManager.HintNames hintName;
    public GameObject panel;
    public bool shown;

    public Hint()
    {
        shown = false;
    }
}
