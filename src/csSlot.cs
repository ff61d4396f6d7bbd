/*
 * Board cell holding its grid coordinates, a count of remaining balls and its ball objects, bottom
 * first.
 */
using System.Collections.Generic;
using UnityEngine;

public class csSlot : MonoBehaviour
{
    public int x;
    public int y;
    public int Value;
    public List<GameObject> balls;

    public void SetUpSlot(int x, int y)
    {
        this.x = x;
        this.y = y;
        balls = new List<GameObject>();
    }

    public void RemoveBall(Vector2 dir)
    {
        Value--;
        csLevelLoader._.ballsLeft--;
        // Takes the top ball, so balls must hold at least one.
        balls[balls.Count -1].GetComponent<csBall>().AnimateDestroy(dir);
        balls.RemoveAt(balls.Count-1);
    }
}
