using System.Collections;
using UnityEngine;

/// <summary>
/// Marks the slot the player stands on; each move slides it over the new slot.
/// </summary>
public class csCursor : MonoBehaviour
{
    public static csCursor _;

    public csSlot slot;

    private void Awake()
    {
        _ = this;
    }

    /// <summary>
    /// instant places the cursor at once, as at the start of a level; otherwise it slides there.
    /// </summary>
    public void SetCursor(csSlot slot, bool instant = false)
    {
        this.slot = slot;
        // A slide still running from the last move would pull the cursor back toward its target.
        StopAllCoroutines();

        Vector3 endPos = slot.transform.position + new Vector3(0, 0.1f, 0);
        if (instant)
        {
            transform.position = endPos;
        }
        else
        {
            StartCoroutine(CoMoveToSlot(endPos));
        }
    }

    /// <summary>
    /// Counted in frames like the other tweens: 11 steps (0 to 10 inclusive) with smoothing.
    /// </summary>
    IEnumerator CoMoveToSlot(Vector3 endPos)
    {
        Vector3 startPos = transform.position;
        float duration = 10;

        for (float i = 0; i <= duration; i++)
        {
            transform.position = Vector3.Lerp(startPos, endPos, Mathf.SmoothStep(0, 1, i / duration));
            yield return 0;
        }
    }
}
