/*
 * Ball object stacked on a board slot: SetBall colours it, chooses its ping by stack index and
 * adds it to a shared static list. AnimateDestroy flings and drops it, then destroys it, and a tap
 * on it moves the cursor toward it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class csBall : MonoBehaviour, ITouchListener
{
    /// <summary>
    /// Created lazily by the first SetBall; csBoard.RemoveBalls destroys its contents and replaces
    /// it with a new empty list.
    /// </summary>
    public static List<GameObject> allBalls;

    public int Value;

    public csSlot slot;

    public List<Color> colours = new List<Color>() { Color.red, Color.yellow, Color.green, Color.blue, Color.cyan, Color.magenta };

    public void SetBall(int value, csSlot slot)
    {
        this.slot = slot;
        Value = value;
        // Colour cycles with stack index, so with the six default colours index 7 reuses
        // colours[1].
        GetComponent<Renderer>().material.color = colours[Value % colours.Count];
        if (allBalls == null)
        {
            allBalls = new List<GameObject>();
        }
        allBalls.Add(this.gameObject);

        // Index 0 uses ping1; index 7 and above all use ping8.
        int pingOffset = Mathf.Min(value + 1, 8);
        AudioClip clip = Resources.Load<AudioClip>("Sounds/ping" + (pingOffset));
        GetComponent<AudioSource>().clip = clip;
    }

    public void AnimateDestroy(Vector2 dir)
    {
        StartCoroutine(CoAnimateDestroy(dir));
    }

    public IEnumerator CoAnimateDestroy(Vector2 dir)
    {
        if (!csOptions._.mute)
        {
            GetComponent<AudioSource>().Play();
        }

        float rotX = Random.value * 5;
        float rotY = Random.value * 5;

        // Runs 60 frames: the first six hold still, then each frame drifts 0.3 along dir (screen y
        // mapped to negative z) and falls 0.0002*i*i, about 0.7 per frame by i 59.
        for (int i = 0; i < 60; i++)
        {
            if (i > 5)
            {
                Vector3 pos = this.gameObject.transform.position;
                pos.x += (dir.x * 0.3f);
                pos.z -= (dir.y * 0.3f);
                pos.y -= 0.0002f * (i * i);
                this.gameObject.transform.position = pos;
                this.gameObject.transform.Rotate(rotX, 0, rotY);
            }
            yield return 0;

        }

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Implements interface Touch Listener. If the ball is touched this will be called.
    /// </summary>
    public void ListenForTouch()
    {

        // Acts only when the ball shares the cursor's row or column; e.g. cursor (3,5) and ball
        // (3,2) sends dirs[0], decreasing y toward the ball. Diagonal taps do nothing.
        if (csCursor._.slot.x == slot.x)
        {
            if (csCursor._.slot.y > slot.y)
            {
                csGameManager._.MoveCursor(csInput.dirs[0]);
            }
            else if (csCursor._.slot.y < slot.y)
            {
                csGameManager._.MoveCursor(csInput.dirs[2]);
            }
        }
        else if (csCursor._.slot.y == slot.y)
        {
            if (csCursor._.slot.x > slot.x)
            {
                csGameManager._.MoveCursor(csInput.dirs[3]);
            }
            else if (csCursor._.slot.x < slot.x)
            {
                csGameManager._.MoveCursor(csInput.dirs[1]);
            }
        }
    }

}
