/*
 * Singleton stage panel showing the stage number and retries, plus a button label and bonus
 * description for the tile just selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class csPanel_Stage : MonoBehaviour

{
    public static csPanel_Stage _;
    public GameObject textStageNumber;
    public GameObject textRetries;
    public GameObject textBonusDescription;

    public GameObject buttonSelectLevel;

    private void Awake()
    {
        _ = this;
    }

    public void UpdateText()
    {
        textStageNumber.GetComponent<Text>().text = "Stage: " + csGameProgress._.StageNumber;
        // Shown as current over maximum, e.g. Retries: 2/3.
        textRetries.GetComponent<Text>().text = "Retries: " + csGameProgress._.Retries + "/" + csGameProgress._.Retries_Max;
    }

    public void UpdateAfterChangingLevel(csLevelTile level)
    {
        Text buttonLevelText = buttonSelectLevel.GetComponentInChildren<Text>();

        // With no tile the label is blanked and the method returns, leaving the bonus description
        // as it was.
        if (level == null)
        {
            buttonLevelText.text = "";
            return;
        }
        else
        {
            // Without a Text child the label is skipped, but the description below still updates.
            if (buttonLevelText != null)
            {
                // Label precedence is failed, locked, completed, then Select; a failed tile offers
                // a retry with the count only while Retries is above 0.
                if (level.failed)
                {
                    if (csGameProgress._.Retries > 0)
                    {
                        buttonLevelText.text = "Retry? (" + csGameProgress._.Retries + ")";
                    }
                    else
                    {
                        buttonLevelText.text = "Failed";
                    }
                }
                else if (level.locked)
                {
                    buttonLevelText.text = "Locked";
                }
                else if (level.completed)
                {
                    buttonLevelText.text = "Completed";
                }
                else
                {
                    buttonLevelText.text = "Select";
                }
            }

        }

        Text description = textBonusDescription.GetComponent<Text>();
        // If both bonuses are set, only the extra-retry text is shown.
        if (level.bonus_Retries)
        {
            description.text = "Bonus: Extra retry, (up to your limit).";
        }
        else if (level.bonus_RetriesMax)
        {
            description.text = "Bonus: Increase number of Retries you can carry.";
        }
        else
        {
            description.text = "";
        }

    }
}
