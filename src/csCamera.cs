/*
 * Moves the main camera between its starting pose and close or distant views of a level tile, and
 * plays the win and lose sounds. Start records the starting pose. Each zoom is a coroutine that
 * eases position and rotation over a fixed 41 frames. Zooming to a tile fades both shard storms
 * out, and returning fades them back in, so csMain._ must already hold both storms.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class csCamera : MonoBehaviour
{
    public static csCamera _;

    public GameObject cameraPlaceholder;

    /// <summary>
    /// These offsets are added to the tile's initialisationPos. The close-up sits 8 up and 3 back,
    /// and the stage overview sits 75 up and 100 back.
    /// </summary>
    private Vector3 zoomInOffset = new Vector3(0, 8, -3);
    private Vector3 zoomOutOffset = new Vector3(0, 75, -100);

    public Vector3 initialisationPos;
    public Quaternion initialisationRot;

    private void Awake()
    {
        _ = this;
       
    }

    public void Start()
    {
        initialisationPos = transform.position;
        initialisationRot = transform.rotation;
  
    }

    public void ZoomToBoard(GameObject board)
    {
        StartCoroutine(CoZoomToBoard(board, true));
    }

    public void ZoomOutToBoard(GameObject board)
    {
        StartCoroutine(CoZoomToBoard(board, false));
    }

    public void ZoomToStartPos()
    {
        StartCoroutine(CoZoomToStartPos());
    }

    /// <summary>
    /// The placeholder is moved to the end position and pointed at a spot below the tile, so its
    /// rotation becomes the target rotation. For example, a near zoom on a tile at (10,0,5) ends at
    /// (10,8,2), looking at (10,-1,5). The loop runs i from 0 to 40, one step per frame, so the
    /// move always takes 41 frames whatever the frame rate.
    /// </summary>
    IEnumerator CoZoomToBoard(GameObject board, bool near = true)
    {
        csMain._.shardStorm1.GetComponent<csShardStorm>().FadeOut();
        csMain._.shardStorm2.GetComponent<csShardStorm>().FadeOut();

        yield return new WaitForSeconds(0.1f);

        Vector3 boardPos = board.GetComponent<csLevelTile>().initialisationPos;
        Vector3 startPos = transform.position;
        Vector3 endPos = boardPos + (near ? zoomInOffset : zoomOutOffset);

        cameraPlaceholder.transform.position = endPos;
        cameraPlaceholder.transform.LookAt(boardPos + (near ? new Vector3(0, -1, 0) : new Vector3(0, -30, 0)));

        Quaternion startRot = transform.rotation;
        Quaternion endRot = cameraPlaceholder.transform.rotation;

        float duration = 40;

        for (float i = 0; i <= duration; i++)
        {
            transform.position = Vector3.Lerp(startPos, endPos, Mathf.SmoothStep(0, 1, i / duration));
            transform.rotation = Quaternion.Lerp(startRot, endRot, Mathf.SmoothStep(0, 1, i / duration));
            yield return 0;
        }
    }

    IEnumerator CoZoomToStartPos()
    {
        csMain._.shardStorm1.GetComponent<csShardStorm>().FadeIn();
        csMain._.shardStorm2.GetComponent<csShardStorm>().FadeIn();

        float duration = 40;
        Vector3 startPos = transform.position;
        Quaternion startRot = transform.rotation;

        for (float i = 0; i <= duration; i++)
        {
            transform.position = Vector3.Lerp(startPos, initialisationPos, Mathf.SmoothStep(0, 1, i / duration));
            transform.rotation = Quaternion.Lerp(startRot, initialisationRot, Mathf.SmoothStep(0, 1, i / duration));
            yield return 0;
        }
    }

    public void LookAt(GameObject go)
    {
        transform.LookAt(go.transform.position);
    }

    /// <summary>
    /// The clip is loaded from Resources on every call into the camera's single AudioSource.
    /// BeginLevel also uses that source for the locked-tile beep, so a new sound cuts off the
    /// previous one.
    /// </summary>
    public void PlaySound_Win()
    {
        if(csOptions._.mute)
        {
            return;
        }

        AudioSource aud = GetComponent<AudioSource>();
        aud.clip = Resources.Load<AudioClip>("Sounds/LongHighPing");
        aud.Play();
    }

    public void PlaySound_Lose()
    {
        if(csOptions._.mute)
        {
            return;
        }

        AudioSource aud = GetComponent<AudioSource>();
        aud.clip = Resources.Load<AudioClip>("Sounds/BuzzerBad");
        aud.Play();
    }
}
