/*
 * A tile on the level-selection map. SetupTile records its grid position and spins it in after a
 * delay that grows with distance from the centre. Selecting a tile raises it and moves the light
 * indicator, and completing it unlocks neighbouring tiles. UpdateAppearance picks a material from
 * the failed, completed and locked flags and shows bonus markers only while a level is being
 * chosen. Mouse clicks and csTouchInput taps both reach selection through one coroutine that is
 * guarded against repeats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class csLevelTile : MonoBehaviour
                    , ITouchListener 
{
    public GameObject GoBody;
    public GameObject GoFail;
    public GameObject GoBonus_Retry;
    public GameObject GoBonus_RetryMax;

    public int r { get; set; }
    public int c { get; set; }
    public bool completed { get; set; }
    public bool locked { get; set; }
    public bool failed { get; set; }
    public bool homeRow { get; set; }
    public bool backRow { get; set; }
    public bool examined { get; set; }
    public bool bonus_Retries { get; set; }
    public bool bonus_RetriesMax { get; set; }

    public float seed { get; set; }

    public Vector3 initialisationPos { get; set; }

    public static Vector3 offsetSelected = new Vector3(0, 2f, 0);
    /// <summary>
    /// Only one tile is selected at a time; SelectThis lowers the previous one before raising the
    /// new one.
    /// </summary>
    public static GameObject selectedLevel;
    public static GameObject centreLevel;

    public Vector3 fleePos1;
    public Vector3 fleePos2;

    public float distFromCentre;

    public static List<List<csLevelTile>> boardTiles;
    public static List<csLevelTile> allBoardTiles;

    public List<csLevelTile> neighs;

    bool isProcessingTouch;

  
    public void SetupTile(int r, int c, int tilesAcrossHalf)
    {
        initialisationPos = transform.position;
        this.r = r;
        this.c = c;
        // e.g. r 2, c 5 gives 3405.
        seed = (r * 1700) + c;
        // Refreshes appearance, including bonus markers, so csGameManager must already exist.
        SetCompleted(false,true);

        backRow = (r == csStageManager._.tilesAcross - 1);
        homeRow = (r == 0);

        // Euclidean distance in grid units; with tilesAcrossHalf 3, corner tile (0,0) is about
        // 4.24 away and starts turning after about 1.27 s.
        distFromCentre = Vector2.Distance(new Vector2(tilesAcrossHalf, tilesAcrossHalf), new Vector2(r,c));

        StartCoroutine(CoAnimateIn(distFromCentre));

        //Bonuses.
        bonus_Retries = false;
        bonus_RetriesMax = false;
    }

    IEnumerator CoAnimateIn(float delay)
    {
        Quaternion endRot = this.transform.rotation;
        Quaternion startRot = Random.rotation;
        this.transform.rotation = startRot;

        yield return new WaitForSeconds(delay*0.3f);
        float ittMax = 40;
        float ittCount = 0;
        // The inclusive bound gives 41 frames, the last at t 1, so the tile ends exactly at the
        // rotation it had before the random spin.
        while (ittCount <= ittMax)
        {
            this.transform.rotation = Quaternion.Lerp(startRot, endRot, Mathf.SmoothStep(0, 1, ittCount / ittMax));
            yield return 0;
            ittCount++;
        }
    }

    public void AnimateToPlayingPosition(bool goToFlat)
    {
        StartCoroutine(CoAnimateToDown(goToFlat));
    }

    IEnumerator CoAnimateToDown(bool goToFlat)
    {
        //Go down based on distance from selectedbox.
        Vector3 currentPos = this.transform.position;
        // Needs selectedLevel set. Tiles sink 0.7 per unit of horizontal distance from the
        // selected tile, so one 2 units away drops 1.4; the selected tile itself returns to its
        // initial height.
        float distFromSelected = csHelpers.GetDistanceXZ(initialisationPos, selectedLevel.GetComponent<csLevelTile>().initialisationPos);

        Vector3 endPos = goToFlat ? initialisationPos : (initialisationPos + new Vector3(0, -(distFromSelected * 0.7f), 0));

        float ittMax = 40;
        float ittCount = 0;
        while (ittCount <= ittMax)
        {
            this.transform.position = Vector3.Lerp(currentPos, endPos, Mathf.SmoothStep(0, 1, ittCount / ittMax));
            yield return 0;
            ittCount++;
        }

        this.transform.position = endPos;
    }



    public void SelectThis()
    {
        DeselectThis(selectedLevel);

        selectedLevel = this.gameObject;
        // Raised by offsetSelected, 2 units; DeselectThis puts it back at initialisationPos.
        this.gameObject.transform.position = initialisationPos + offsetSelected;

        csStageManager.selectC = this.c;
        csStageManager.selectR = this.r;

        // The light sits 5 above the raised tile, which is 7 above its resting height.
        csMain._.lightIndicator.transform.position = this.transform.position + new Vector3(0, 5, 0) ;

        PlaySound_Move();
        csPanel_Stage._.UpdateAfterChangingLevel(this);
    }

    public void DeselectThis(GameObject go)
    {
        if (go != null)
        {
            go.transform.position = go.GetComponent<csLevelTile>().initialisationPos;
        }
    }

    public void PlaySound_Move()
    {
        if (csOptions._.mute)
        {
            return;
        }
        AudioSource src = GetComponent<AudioSource>();
        src.clip = Resources.Load<AudioClip>("Sounds/LittlePing");
        src.Play();
    }


    public void OnMouseDown()
    {
        //Can't use inputs in coroutines, so, check the process here
        //and pass it to coroutine.
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                return;
            }
        }       
        
        StartCoroutine(CoMouseDown());
    }

    void ITouchListener.ListenForTouch()
    {
        StartCoroutine(CoMouseDown());
    }


    IEnumerator CoMouseDown()
    {
        // Per-tile guard: further clicks or taps on this tile are ignored for about 3.25 s, the
        // 0.25 s delay plus the 3 s hold.
        if (isProcessingTouch)
        {
            yield break;
        }

        isProcessingTouch = true;

        yield return new WaitForSeconds(0.25f);

        // State is checked after the delay, so a tap that lands as the game leaves level selection
        // selects nothing.
        if (csGameManager._.gameState == csGameManager.GameStates.ChooseLevel)
        {
            SelectThis();
        }

        yield return new WaitForSeconds(3f);

        isProcessingTouch = false;
    }

    public void SetCompleted(bool completed, bool updateAppearance = true)
    {
        this.completed = completed;

        if (updateAppearance)
        {
            UpdateAppearance();
        }

        // Completing a tile unlocks each locked neighbour and refreshes its appearance; neighs
        // must be filled before this is called with true.
        if (completed)
        {
            for (int i = 0; i < neighs.Count; i++)
            {
                if (neighs[i].locked)
                {
                    neighs[i].SetLocked(false);
                }
            }
        }
    }

    /// <summary>
    /// Pass false for updateAppearance to change several flags, then refresh once afterwards.
    /// </summary>
    public void SetLocked(bool locked, bool updateAppearance = true)
    {
        this.locked = locked;
        if (updateAppearance)
        {
            UpdateAppearance();
        }
    }

    public void SetFailed(bool failed, bool updateAppearance = true)
    {
        this.failed = failed;
        if (updateAppearance)
        {
            UpdateAppearance();
        }
    }

    public void SetBonus_Retries(bool bonus_Retries, bool updateAppearance = true)
    {
        this.bonus_Retries = bonus_Retries;
        if (updateAppearance)
        {
            UpdateAppearance();
        }
    }

    public void SetBonus_RetriesMax(bool bonus_RetriesMax, bool updateAppearance = true)
    {
        this.bonus_RetriesMax = bonus_RetriesMax;
        if (updateAppearance)
        {
            UpdateAppearance();
        }
    }

    public void UpdateAppearance()
    {
        GoFail.SetActive(false);

        string path = "";
        // Precedence is failed, then completed, then locked; only failed shows the GoFail marker.
        if (failed)
        {
            GoFail.SetActive(true);
            path = "Materials/MatBoard_Failed";
        }
        else if (completed)
        {
            path = "Materials/MatBoard_Completed";
        }
        else if (locked)
        {
            path = "Materials/MatBoard_Locked";
        }
        else
        {
            path = "Materials/MatBoard";
        }

        // The same material goes on every child of GoBody.
        for (int i = 0; i < GoBody.transform.childCount; i++)
        {
            GoBody.transform.GetChild(i).GetComponent<Renderer>().material = Resources.Load<Material>(path);
        }

      

        UpdateAppearance_Bonusses();
    }

    public void UpdateAppearance_Bonusses()
    {
        // Outside level selection the markers keep whatever state they already had.
        if (csGameManager._.gameState == csGameManager.GameStates.ChooseLevel)
        {
            GoBonus_Retry.SetActive(bonus_Retries);
            GoBonus_RetryMax.SetActive(bonus_RetriesMax);
        }

    }

    public void UpdateAppearance_ZoomedIn()
    {
        // Zooming in hides both markers; zooming out restores them, but only while in ChooseLevel.
        GoBonus_Retry.SetActive(false);
        GoBonus_RetryMax.SetActive(false);
    }

    public void UpdateAppearance_ZoomedOut()
    {
        UpdateAppearance_Bonusses();
    }
}
