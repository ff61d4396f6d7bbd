using UnityEngine;

public class csTouchInput : MonoBehaviour
{
    Vector3 fp;   //First touch position
    Vector3 lp;   //Last touch position
    float dragDistance;  //minimum distance for a swipe to be registered

    void Start()
    {
        // Swipe threshold scales with screen height, for example 1080 pixels gives 162 (integer
        // arithmetic truncates).
        dragDistance = Screen.height * 15 / 100; //dragDistance is 15% height of the screen
    }
    private void Update()
    {
        // Track a single touch as a direction control.
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);

            // Handle finger movements based on touch phase.
            switch (touch.phase)
            {
                // Record initial touch position.
                case TouchPhase.Began:
                    {
                        fp = touch.position;
                        lp = touch.position;
                        break;
                    }
                // Record the latest touch position.
                case TouchPhase.Moved:
                    {
                        lp = touch.position;
                        break;
                    }
                    case TouchPhase.Ended:
                    {
                        lp = touch.position;

                        //Check if drag distance is greater than 15% of the screen height
                        if (Mathf.Abs(lp.x - fp.x) > dragDistance || Mathf.Abs(lp.y - fp.y) > dragDistance)
                        {
                            // The larger axis decides the direction, so diagonal swipes snap to
                            // one of four.
                            if (Mathf.Abs(lp.x - fp.x) > Mathf.Abs(lp.y - fp.y))
                            {
                                //If the movement was to the right)
                                if ((lp.x > fp.x))
                                {
                                    Swipe(csInput.dirs[1]);
                                }
                                else
                                {   //Left swipe
                                    Swipe(csInput.dirs[3]);
                                }
                            }
                            else
                            {
                                //Vertical swipe
                                if (lp.y > fp.y)
                                {
                                    //If the movement was up
                                    Swipe(csInput.dirs[0]);
                                }
                                else
                                {   //Down swipe
                                    Swipe(csInput.dirs[2]);
                                }
                            }
                        }
                        else
                        {
                            //Tap, Active in Choose Level and Playing state
                            Debug.Log("Tap");
                            if (csGameManager._.gameState == csGameManager.GameStates.ChooseLevel || csGameManager._.gameState == csGameManager.GameStates.Playing)
                            {
                                RaycastHit hit;
                                // Ray is cast from the mouse position, which Unity mirrors from
                                // the primary touch on touch screens.
                                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                                {
                                    ITouchListener listener = hit.collider.GetComponent<ITouchListener>();

                                    if (listener != null)
                                    {
                                        listener.ListenForTouch();
                                    }
                                }
                            }
                        }
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Routes a swipe to the cursor while playing or to the tile selection on the stage map;
    /// ignored in other states.
    /// </summary>
    public void Swipe(Vector2 dir)
    {
        if (csGameManager._.gameState == csGameManager.GameStates.Playing)
        {
            csGameManager._.MoveCursor(dir);
        }
        else if (csGameManager._.gameState == csGameManager.GameStates.ChooseLevel)
        {
            csStageManager._.SelectNeighbourLevel(dir);
        }
    }

}
