/*
 * Tracks the run's stage number and retry counts and stores them in PlayerPrefs, together with
 * comma-separated lists of the seeds of won and failed tiles. The save methods read the completed
 * and failed flags from csLevelTile.allBoardTiles. LoadLevelProgress maps stored seeds back onto
 * those tiles, so the tiles must exist before it runs. SetRetries clamps Retries to Retries_Max.
 */
using System.Linq;
using UnityEngine;

public class csGameProgress : MonoBehaviour
{
    public static csGameProgress _;

    public int Retries;
    public int Retries_PerStage;
    public int StageNumber;
    public int Retries_Max;
    public int Retries_Starting = 3;

    void Awake()
    {
        _ = this;
    }

    public void Restart()
    {
        ResetPlayerPrefs();
        StageNumber = 1;
    }

    public bool UseRetry()
    {
        if (Retries <= 0) return false;
        SetRetries(-1, false);
        return true;
    }

    /// <summary>
    /// When abs is true, r replaces the count; otherwise r is added. The result is capped at
    /// Retries_Max, has no lower floor, and is saved immediately.
    /// </summary>
    public void SetRetries(int r, bool abs)
    {
        if (abs) Retries = r;
        else Retries += r;
        Retries = Mathf.Min(Retries, Retries_Max);
        PlayerPrefs.SetInt("Retries", Retries);
    }

    public void SetRetriesMax(int r, bool abs)
    {
        if (abs) Retries_Max = r;
        else Retries_Max += r;
        PlayerPrefs.SetInt("Retries_Max", Retries_Max);
    }

    /// <summary>
    /// A new stage clears the won and failed lists and grants Retries_PerStage, capped at the max.
    /// BestStage reads 0 when unset; reaching stage 5 with a best of 4 records 5.
    /// </summary>
    public void CompleteStage()
    {
        StageNumber++;
        PlayerPrefs.SetInt("StageNumber", StageNumber);
        PlayerPrefs.SetString("SavedLevels", "");
        PlayerPrefs.SetString("FailedLevels", "");
        SetRetries(Retries_PerStage, false);

        int bestRecord = PlayerPrefs.GetInt("BestStage");
        if(StageNumber > bestRecord)
        {
            Debug.Log("Best Stage Record! " + StageNumber);
            PlayerPrefs.SetInt("BestStage", StageNumber);
        }
    }

    /// <summary>
    /// The max is set before the count so that the clamp in SetRetries uses the new limit. With an
    /// old max of 1, a Retries_Starting of 3 still yields 3.
    /// </summary>
    public void ResetPlayerPrefs()
    {
        PlayerPrefs.SetString("SavedLevels", "");
        PlayerPrefs.SetString("FailedLevels", "");
        PlayerPrefs.SetInt("StageNumber", 1);
        SetRetriesMax(3,true);
        SetRetries(Retries_Starting, true);
    }

    public void SaveProgress()
    {
        SaveProgress_Wins();
        SaveProgress_Fails();
    }

    public void SaveProgress_Wins()
    {
        //save player prefs
        var l = csLevelTile.allBoardTiles.Where(x => x.completed);
        string s = string.Join(",",l.Select(x => x.seed));
        PlayerPrefs.SetString("SavedLevels", s);       
    }

    public void SaveProgress_Fails()
    {
        var f = csLevelTile.allBoardTiles.Where(x => x.failed);
        string t = string.Join(",", f.Select(x => x.seed));
        PlayerPrefs.SetString("FailedLevels", t);
    }

    /// <summary>
    /// Seeds with no matching tile are skipped. Retries is read as stored, without the clamp that
    /// SetRetries applies.
    /// </summary>
    public void LoadLevelProgress()
    {
        //wins
        string s = PlayerPrefs.GetString("SavedLevels");
        if (!string.IsNullOrEmpty(s))
        {
            s.Split(',').ToList().ForEach(x =>
            {
                int seedInt = int.Parse(x);
                csLevelTile t = csLevelTile.allBoardTiles.FirstOrDefault(y => y.seed == seedInt);
                if (t != null)
                {
                    t.SetCompleted(true, true);
                }
            });
        }
        //fails
        string r = PlayerPrefs.GetString("FailedLevels");
        if (!string.IsNullOrEmpty(r))
        {
            r.Split(',').ToList().ForEach(x =>
            {
                int seedInt = int.Parse(x);
                csLevelTile t = csLevelTile.allBoardTiles.FirstOrDefault(y => y.seed == seedInt);
                if (t != null)
                {
                    t.SetFailed(true, true);
                }
            });
        }

        StageNumber = PlayerPrefs.GetInt("StageNumber");
        Retries = PlayerPrefs.GetInt("Retries");
        Retries_Max = PlayerPrefs.GetInt("Retries_Max");
    }
}
