/*
 * Copies the pending win bonus message into the Text component on the assigned object, then clears
 * the pending string so a later call shows empty text unless it is set again.
 */
using UnityEngine;
using UnityEngine.UI;

public class csPanel_WinLevel : MonoBehaviour
{
    public static csPanel_WinLevel _;
	public string winBonusMessage;
	public GameObject textWinBonusMessage;
    public void UpdateText()
    {
        textWinBonusMessage.GetComponent<Text>().text = winBonusMessage;

        winBonusMessage = "";
    }
}
