/*
 * Builds a 13 by 13 grid of board tiles, records them in static lists on csLevelTile, and links
 * each tile to its in-range neighbours using the offsets in csInput.dirs. SpawnLevelTiles must run
 * before every other method here, since they all read those lists. Selection moves by a direction
 * vector from the selected tile. The win animation flies tiles away, resets locks and bonuses
 * while they are away, brings them back, and then notifies csGameManager. CheckTileNeighbours
 * walks connected non-failed tiles, and CheckIfBlocked clears the marks that walk leaves.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class csStageManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other code can reach this instance through the static field.
    /// </summary>
    public static csStageManager _;
    public static int selectR;
    public static int selectC;

    float tileGap;

    public float tilesAcross;
    public int tilesAcrossHalf;

    void Awake()
    {
        _ = this;
    }

    public void SpawnLevelTiles()
    {
        GameObject levelTile = Resources.Load<GameObject>("Prefabs/BoardTile");

        tileGap = 10.0f;
        tilesAcross = 13;
        // With 13 tiles, floor(6.5) gives 6, the index of the centre row and column.
        tilesAcrossHalf = Mathf.FloorToInt(tilesAcross * 0.5f);

        csLevelTile.boardTiles = new List<List<csLevelTile>>();
        csLevelTile.allBoardTiles = new List<csLevelTile>();

        for (int r = 0; r < tilesAcross; r++)
        {
            csLevelTile.boardTiles.Add(new List<csLevelTile>());

            for (int c = 0; c < tilesAcross; c++)
            {
                GameObject level = Instantiate(levelTile, csMain._.levelContainer.transform);
                // Columns are centred on x, so c = 0 gives x = -60 and c = 12 gives x = 60, while
                // rows advance along z from 0.
                level.transform.position = new Vector3((c - tilesAcrossHalf) * tileGap, 0, r * tileGap);

                csLevelTile.boardTiles[r].Add(level.GetComponent<csLevelTile>());

                csLevelTile.allBoardTiles.Add(level.GetComponent<csLevelTile>());

                if (r == tilesAcrossHalf && c == tilesAcrossHalf)
                {
                    csLevelTile.centreLevel = level;
                }

                level.GetComponent<csLevelTile>().SetupTile(r, c, tilesAcrossHalf);
            }
        }

        // Neighbours are linked in a second pass because tiles in later rows do not exist until
        // the first pass ends.
        for (int r = 0; r < tilesAcross; r++)
        {
            for (int c = 0; c < tilesAcross; c++)
            {
                csLevelTile tile = csLevelTile.boardTiles[r][c];

                for (int i = 0; i < csInput.dirs.Count; i++)
                {
                    int r2 = r + csInput.dirs[i][0];
                    int c2 = c + csInput.dirs[i][1];

                    // Offsets that leave the board are dropped, so edge and corner tiles get fewer
                    // neighbours.
                    if (IsLevelXYInRange(r2, c2))
                        tile.neighs.Add(csLevelTile.boardTiles[r2][c2]);
                }
            }
        }
    }

    public csLevelTile GetRandTile(bool fromTopHalf, bool withoutBonus)
    {
        // The integer Random.Range excludes its maximum, so r and c fall in 3..11, giving 81
        // candidate tiles and never rows or columns 0 to 2 or 12.
        int r = Random.Range(3, (int)tilesAcross-1); int c = Random.Range(3, (int)tilesAcross-1);

        csLevelTile tile = csLevelTile.boardTiles[r][c];

        if(withoutBonus)
        {
            if(tile.bonus_Retries || tile.bonus_RetriesMax)
            {
                // Re-rolls recursively until it finds a tile holding neither bonus.
                tile = GetRandTile(fromTopHalf, withoutBonus);
            }
        }

        return tile;
    }

    public void SelectFirstTile()
    {
        // Selects row 0 at the middle column, index 6.
        csLevelTile.boardTiles[0][tilesAcrossHalf].SelectThis();
    }

    public bool IsLevelXYInRange(int x, int y)
    {
        if (x >= 0 && x < tilesAcross && y >= 0 && y < tilesAcross)
            return true;
        else
            return false;
    }

    public void SelectNeighbourLevel(Vector2 dir)
    {
        // The int casts truncate, so for example dir (0, 1) from row 3 selects row 2 in the same
        // column.
        csLevelTile cl = csLevelTile.selectedLevel.GetComponent<csLevelTile>();

        // The horizontal component of dir moves the column, and the vertical component moves the
        // row in the opposite sign. A move off the board is ignored.
        if (IsLevelXYInRange(cl.r - (int)dir[1], cl.c + (int)dir[0]))
            csLevelTile.boardTiles[cl.r - (int)dir[1]][cl.c + (int)dir[0]].SelectThis();
    }

    public void AnimateWinStage()
    {
        StartCoroutine(CoAnimateWinStage());
    }
    public IEnumerator CoAnimateWinStage()
    {
        yield return new WaitForSeconds(1.0f);

        float spread = 150f;
        float randomness = 40f;

        for (int i = 0; i < csLevelTile.boardTiles.Count; i++)
        {
            for (int j = 0; j < csLevelTile.boardTiles[i].Count; j++)
            {
                csLevelTile tile = csLevelTile.boardTiles[i][j];

                // Each tile gets an exit point below and behind its start and a re-entry point
                // above and ahead, both offset by 150 and jittered by up to 40 units.
                tile.fleePos1 = tile.initialisationPos + new Vector3(0f, -spread, -spread) + Random.insideUnitSphere * randomness;
                tile.fleePos2 = tile.initialisationPos + new Vector3(0f, spread, spread) + Random.insideUnitSphere * randomness;
            }
        }

        float duration = 150;
        // The loop runs 150 frames; i / duration is float division, so the fraction reaches
        // 149/150 and never exactly 1.
        for (int i = 0; i < duration; i++)
        {
            for (int j = 0; j < csLevelTile.allBoardTiles.Count; j++)
            {
                csLevelTile tile = csLevelTile.allBoardTiles[j];

                tile.transform.position = Vector3.Lerp(tile.initialisationPos, tile.fleePos1, Mathf.SmoothStep(0f, 1f, i / duration));
            }

            yield return 0;
        }

        // The reset happens while tiles sit at fleePos1; on the next loop's first frame they jump
        // to fleePos2.
        ResetLevelTiles();
        csLevelTile.allBoardTiles.ForEach(x => x.UpdateAppearance_ZoomedIn());

        for (int i = 0; i < duration; i++)
        {
            for (int j = 0; j < csLevelTile.allBoardTiles.Count; j++)
            {
                csLevelTile tile = csLevelTile.allBoardTiles[j];

                tile.transform.position = Vector3.Lerp(tile.fleePos2, tile.initialisationPos, Mathf.SmoothStep(0f, 1f, i / duration));
            }

            yield return 0;
        }

        yield return new WaitForSeconds(0.5f);

        csGameManager._.WonStage_FinishedAnimating();
    }

    public void ResetLevelTiles()
    {
        // Clears every flag and locks every row except row 0.
        csLevelTile.allBoardTiles.ForEach(x => { x.SetCompleted(false, false); x.SetLocked(x.r > 0, false); x.SetFailed(false, false); x.SetBonus_Retries(false, false); x.SetBonus_RetriesMax(false, false); });

        for (int i = 1; i <= 6; i++)
        {
            // Because the picks skip tiles that already hold a bonus, the six retry tiles and the
            // max tile are seven distinct tiles.
            csLevelTile levelTile = GetRandTile(true, true); levelTile.SetBonus_Retries(true, false);
        }

        csLevelTile levelTile_2 = GetRandTile(true, true); levelTile_2.SetBonus_RetriesMax(true, false);

        csLevelTile.allBoardTiles.ForEach(x => x.UpdateAppearance());
    }

    public void CheckIfBlocked()
    {
        // Only clears the examined marks; it must run before a new CheckTileNeighbours walk so
        // that old marks do not stop it.
        csLevelTile.allBoardTiles.ForEach(x => x.examined = false);
    }
    /// <summary>
    /// Marks each tile it reaches as examined and always returns false.
    /// </summary>
    public bool CheckTileNeighbours(csLevelTile tile)
    {
        // The tile is marked before its neighbours are visited, so cycles in the grid end the
        // recursion; the starting tile is marked even if it has failed.
        tile.examined = true;
        foreach (csLevelTile neigh in tile.neighs)
        {
            if (!neigh.failed && !neigh.examined)
            {
                CheckTileNeighbours(neigh);
            }
        }

        return false;
    }
}
