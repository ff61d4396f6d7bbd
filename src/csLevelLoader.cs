/*
 * Generates each level's ball layout from a seed and writes it onto the board. LoadLevel derives
 * the seed from the selected tile and the stage, then asks GetLevelData for a layout built by a
 * random walk. It places the cursor at the walk's end and copies the counts into csBoard._.slots,
 * summing them into ballsLeft. Reseeding Unity's shared Random makes a tile give the same layout
 * every time on a given stage.
 */
using System.Collections.Generic;
using UnityEngine;

public class csLevelLoader : MonoBehaviour
{
    public static csLevelLoader _;

    public int ballsLeft;

    public LevelData currentLevel;

    private void Awake()
    {
        _ = this;      
    }

    public void LoadLevel(int levelNum)
    {
        List<List<csSlot>> slotRefs = csBoard._.slots;

        //Get level data
        int rSeed = (int)csLevelTile.selectedLevel.GetComponent<csLevelTile>().seed + (csGameProgress._.StageNumber * 10000);
        currentLevel = GetLevelData(rSeed,5 + (csStageManager.selectR * 3));

        //assign startpos
        csCursor._.SetCursor(slotRefs[currentLevel.startCoord.y][currentLevel.startCoord.x],true);
        ballsLeft = 0;

        //assign ball data
        for (int x = 0; x < currentLevel.slotData.Count; x++)
        {
            for (int y = 0; y < currentLevel.slotData[x].Count; y++)
            {
                int targetNum = currentLevel.slotData[x][y];
                slotRefs[x][y].Value = targetNum;
                ballsLeft += targetNum;
            }
        }
    }

    public LevelData GetLevelData(int seed, int ballCount)
    {
        List<List<int>> newBoard = new List<List<int>> {
                new List<int> {0, 0, 0, 0, 0, 0, 0 },
                new List<int> {0, 0, 0, 0, 0, 0, 0},
                new List<int> {0, 0, 0, 0, 0, 0, 0},
                new List<int> {0, 0, 0, 0, 0, 0, 0},
                new List<int> {0, 0, 0, 0, 0, 0, 0},
                new List<int> {0, 0, 0, 0, 0, 0, 0},
                new List<int> {0, 0, 0, 0, 0, 0, 0}
            };

        Random.InitState(seed + 1000);
        int length = (int)csBoard._.BoardSize;
        Vector2Int nextBallPos = new Vector2Int(Random.Range(0, length), Random.Range(0, length));
        Vector2Int prevPos = nextBallPos;
        newBoard[nextBallPos.y][nextBallPos.x]++;

        // Each pass picks a random direction and moves 0 to length-3 steps. It stops early at the
        // edge or on the first occupied cell and adds a ball where it lands. With ballCount 5, the
        // start cell and passes 1 to 3 place 4 balls, and the last pass must end on an empty cell.
        // The total is higher if that last pass lands on balls and is repeated.
        for (int i = 1; i < ballCount; i++)
        {
            Vector2Int dir = csInput.dirs[Random.Range(0, csInput.dirs.Count)];
            int distanceToTravel = Random.Range(0, length - 2);
            for (int q = 0; q < distanceToTravel; q++)
            {
                nextBallPos.y += dir.y;
                nextBallPos.x += dir.x;
                if (!CheckBounds(nextBallPos))
                {
                    nextBallPos.y -= dir.y;
                    nextBallPos.x -= dir.x;
                    break;
                }
                if (newBoard[nextBallPos.y][nextBallPos.x] != 0)
                {
                    break;
                }
            }

            // A pass that ends where the previous one did, such as zero steps or a step back from
            // the edge, is repeated without placing anything.
            if (nextBallPos == prevPos)
            {
                i--;
            }
            else
            {             
                // The final position is left empty and becomes the cursor start, so the player
                // starts on a free slot. A last step that stops on a ball adds one there and the
                // walk goes on.
                if (i == ballCount - 1 && newBoard[nextBallPos.y][nextBallPos.x] != 0)
                    i--;
                if(i < ballCount - 1)
                    newBoard[nextBallPos.y][nextBallPos.x]++;
            }

            prevPos = nextBallPos;
        }

        Debug.Log("Generated Level: " + seed);

        return new LevelData {
            slotData = newBoard,
            startCoord = nextBallPos
         }; 
    }

    public bool CheckBounds(Vector2Int v)
    {
        if (v.x < 0 || v.y < 0 || v.x >= csBoard._.BoardSize || v.y >= csBoard._.BoardSize)
        {
            return false;
        }
        return true;
    }
}

public class LevelData
{
    public List<List< int>> slotData { get; set; }
    public Vector2Int startCoord { get; set; }
}
