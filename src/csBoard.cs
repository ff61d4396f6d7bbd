/*
 * Builds and owns the square grid of slots, stacks ball objects on them from each slot's Value,
 * and clears them again. It also searches from the cursor along a direction for the nearest slot
 * still holding balls. slots is indexed [row][column], that is [y][x].
 */
using System.Collections.Generic;
using UnityEngine;

public class csBoard : MonoBehaviour
{
    public static csBoard _;

    public float BoardSize = 7;
    public int slotCentreIndex;

    public List<List<csSlot>> slots;

    void Awake()
    {
        _ = this;
    }

    public void BuildBoard()
    {
        float tileSpace = 1.2f;
        // With BoardSize 7, centreOffset and slotCentreIndex are both 3, so column 0 sits at x
        // -3.6 and row 0 at z +3.6.
        float centreOffset = ((BoardSize - 1) * 0.5f);
        slotCentreIndex = (int)Mathf.Floor(BoardSize * 0.5f);

        // Built only once; later calls keep the existing slots.
        if (slots == null)
        {
            slots = new List<List<csSlot>>();

            GameObject goSlot = Resources.Load<GameObject>("Prefabs/Slot");

            for (int r = 0; r < BoardSize; r++)
            {
                slots.Add(new List<csSlot>());
                for (int c = 0; c < BoardSize; c++)
                {
                    GameObject go = Instantiate(goSlot, csMain._.board.transform);
                    go.transform.localPosition = new Vector3((c - centreOffset) * tileSpace, 0.2f, (BoardSize - r - 1 - centreOffset) * tileSpace);
                    csSlot slot = go.GetComponent<csSlot>();
                    // Column becomes x and row becomes y, matching the [y][x] lookup in
                    // GetTargetSlot.
                    slot.SetUpSlot(c, r);
                    slots[r].Add(slot);
                }
            }
        }
    }

    public void MoveToBoardTile(GameObject go)
    {
        Vector3 newPos = go.transform.position;
        newPos.y = 0;
        transform.position = newPos;
    }

    /// <summary>
    /// Steps outward from the cursor's slot without checking that slot itself. It returns the first
    /// slot with balls, or null at the edge; e.g. cursor (3,3) with dir (1,0) checks (4,3), (5,3)
    /// and (6,3), then returns null at x 7.
    /// </summary>
    public csSlot GetTargetSlot(Vector2 dir)
    {
        //Starting slot of the direction search
        csSlot slot = csCursor._.slot;

        for (int i = 0; i < BoardSize; i++)
        {
            int x = slot.x;
            int y = slot.y;

            x += (int)dir.x;
            y += (int)dir.y;

            if (x < 0 || y < 0 || x >= BoardSize || y >= BoardSize)
            {
                return null;
            }

            slot = slots[y][x];

            if (slot.Value > 0)
            {
                return slot;
            }
        }
        return null;
    }

    /// <summary>
    /// False only when none of the four directions from the cursor reaches a slot with balls.
    /// </summary>
    public bool checkAllTargetSlots()
    {
        if (GetTargetSlot(csInput.dirs[0]) == null && GetTargetSlot(csInput.dirs[1]) == null && GetTargetSlot(csInput.dirs[2]) == null && GetTargetSlot(csInput.dirs[3]) == null)
        {
           
            return false;
        }
        return true;
    }


    public void AddBalls()
    {
        GameObject goBall = Resources.Load<GameObject>("Prefabs/Ball");

        for (int y = 0; y < slots.Count; y++)
        {
            for (int x = 0; x < slots[y].Count; x++)
            {

                csSlot slot = slots[y][x];

                if (slot.Value > 0)
                {
                    // Stack level i sits at height (i+1)*0.2 and narrows 5% per level, so i 3 has
                    // XZ scale 0.85. Balls are added bottom to top, which csSlot.RemoveBall relies
                    // on to take the top one.
                    for (int i = 0; i < slot.Value; i++)
                    {
                        GameObject ball = Instantiate(goBall, slot.gameObject.transform);
                        ball.transform.localPosition = new Vector3(0, (i + 1) * 0.2f, 0);

                        float scaleXZ = 1 - (i * 0.05f);
                        ball.transform.localScale = new Vector3(scaleXZ, 0.1f, scaleXZ);

                        ball.GetComponent<csBall>().SetBall(i,slot);   //Offset from 0: 0 index, maps to bit 1. 

                        slot.balls.Add(ball);
                    }
                }
            }
        }
    }

    public void RemoveBalls()
    {
        if (slots == null)
        {
            return;
        }

        for (int y = 0; y < slots.Count; y++)
        {
            for (int x = 0; x < slots[y].Count; x++)
            {
                csSlot slot = slots[y][x];
                // Slot lists are only replaced here; the objects themselves are destroyed through
                // allBalls below, and slot Value is left unchanged.
                if (slot.balls.Count > 0)
                {
                    slot.balls = new List<GameObject>();
                }
            }
        }

        if (csBall.allBalls != null)
        {
            foreach (GameObject go in csBall.allBalls)
            {
                Destroy(go);
            }
        }

        csBall.allBalls = new List<GameObject>();
    }

}
