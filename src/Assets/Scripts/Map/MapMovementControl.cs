/*
 * Moves the main camera across a 2D map by dragging with the left mouse button, lets it glide
 * after release, and clamps it to fixed X/Y limits every frame. The static camPos records the
 * camera position each frame so a later Start can restore it, with zero meaning nothing is stored.
 * The camera only starts following once the pointer has travelled at least totalMoveThreshHold
 * since the press, so small taps do not shift the map.
 */
using UnityEngine;

public class MapMovementControl : MonoBehaviour {

    private Vector2 positionTracker;      //Press position in the last frame
    static public Vector3 camPos = new Vector3(0, 0, 0);
    private Vector2 pressPosition;        //Current frame position (world space)
    private Vector2 moveDir;              //Distance in this frame (world space)


    private Vector3 previousMove = Vector3.zero;
    private Vector3 moveResidue = Vector3.zero;

    public float minimumMovement;        //Minimum movement per frame needed to move the map
    public float moveSensitivity;        //How fast you want to move the map around

    private float movementTracker;
    public float smoothTime;

    private Vector3 cameraBottomLeft;
    private Vector3 cameraTopRight;

    public float bottomThreshold;
    public float topThreshold;
    public float leftThreshold;
    public float rightThreshold;

    public float moveNormalizer;

    public float totalMoveThreshHold;
    
    public GameObject exitMenu;

    private float moveSpeed;

    private bool enableGlide = false;

    void Start()
    {

        update_camera_boundaries();

      
        
        if(camPos != Vector3.zero)
        {
            Camera.main.transform.position = camPos;
        }
        
    }

    public void update_camera_boundaries()
    {
        cameraBottomLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0));
        cameraTopRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));
    }

    void Update()
    {

        // Captured before this frame's movement, so the stored position trails the camera by one
        // frame.
        camPos = Camera.main.transform.position;

        update_camera_boundaries();

        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // Disabling the component stops Update, so the map cannot be dragged while the menu is
            // open.
            exitMenu.SetActive(true);
            enabled = false;
        }

        if (Input.GetMouseButtonDown(0))
        {
            //Mouse down - start movement
            Debug.Log("GetMouseButtonDown detected");
            // A new press resets all drag and glide state, which also stops any glide still
            // running.
            pressPosition = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
            positionTracker = pressPosition;

            previousMove = Vector3.zero; //(0,0,0) represents no movement
            moveResidue = Vector3.zero;
            
            movementTracker = 0;
            enableGlide = false;
            moveSpeed = 0;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            Debug.Log("GetMouseButtonUp detected");
            //Mouse up - end movement

            if(previousMove.magnitude > 0)
            {
                // Glide starts only when the last held frame moved the camera; that frame's
                // translation gives the glide direction and its length the starting speed.
                enableGlide = true;
                moveResidue = previousMove;
                moveSpeed = moveResidue.magnitude;
            }
            
        }
        else if (Input.GetMouseButton(0))
        {
            Debug.Log("GetMouseButton held down");
            //For mouse held down, move the map along with movement
            pressPosition = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
            moveDir = (pressPosition - positionTracker);

            // Distance is added after this check, so with threshold 0.5 and 0.2 per frame the
            // tracker reads 0, 0.2 and 0.4 on the first three frames, and the camera first moves
            // on the fourth, at 0.6.
            if(movementTracker >= totalMoveThreshHold)
            {
                moveResidue = new Vector3(0, 0, 0);

                //movement speed should depend on the magnitude of move dir

                Vector2 totalMove = moveDir * Mathf.Sqrt(moveSensitivity * Time.deltaTime * moveNormalizer);

                // The pointer delta is scaled by sqrt(moveSensitivity * deltaTime *
                // moveNormalizer); with 2, 1/60 and 30 that is 1. It is negated so the map follows
                // the pointer while the camera moves the opposite way.
                Camera.main.transform.Translate(-totalMove);


                // A frame below minimumMovement counts as stationary, so releasing after a pause
                // does not glide.
                if (moveDir.magnitude > minimumMovement)
                {
                    previousMove = -totalMove;
                }
                else
                {
                    enableGlide = false;
                    previousMove = Vector3.zero;
                }
            
            }
            
            movementTracker += moveDir.magnitude;

            positionTracker = pressPosition;
        }


        // Glide speed is in units per frame, and Lerp with t = deltaTime keeps about 98% of it per
        // frame at 60 fps, so it decays toward zero until the next press clears it.
        if (moveSpeed > 0 && enableGlide)
        {
            if (moveSpeed < 0)
            {
                moveSpeed = 0;
            }
            //mouse is no longer held down
            Camera.main.transform.Translate(moveResidue.normalized * moveSpeed);
            moveSpeed = Mathf.Lerp(moveSpeed, 0, Time.deltaTime);
        }

        //clamp the position
        float newX = Mathf.Clamp(Camera.main.transform.position.x, leftThreshold, rightThreshold);
        float newY = Mathf.Clamp(Camera.main.transform.position.y, bottomThreshold, topThreshold);
        Camera.main.transform.position = new Vector3(newX, newY, Camera.main.transform.position.z);
        
        
    }
}
