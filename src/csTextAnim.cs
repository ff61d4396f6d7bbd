using UnityEngine;

/// <summary>
/// Unfolds a UI element vertically from zero height to full height.
/// </summary>
public class csTextAnim : MonoBehaviour
{
    float animTick;
    float duration;

    // Start is called before the first frame update
    void Start()
    {
        animTick = 0;
        duration = 300;
    }

    // Update is called once per frame
    public void Update()
    {
        // 300 frames, so about five seconds at 60 fps; the scale stays at 1 afterwards.
        if(animTick < duration)
        {
            animTick++;
            GetComponent<RectTransform>().localScale = new Vector3(1, Mathf.SmoothStep(0, 1, animTick/duration), 1);
        }
    }
}
