using UnityEngine;

public class CameraControls : MonoBehaviour {
	//Private components
	private Vector3 camOffset = new Vector3(0, 0, 0);      //offset value for camera
	private float sensitivityCheck;	
	private float previousDist = 0;      //distance between 2 touches
	private bool offSetCalculated = false;    //bool signaling the off set calculation  is complete
	private float decelerationRate; 
	private Vector3 moveDirStore;
	private float residueMoveSpeed;

	//Viewable camera Limits
	private Vector3 bottomLeftLimit;    
	private Vector3 topRightLimit;

	//Public accessible components
	public Transform cameraAcc;        //transform of the game object the script is attached to
	public float cameraMoveSpeed;    //camera move speed
	public float cameraZoomSpeed;    //camera zoom speed
	public Transform upperRightMapLimit;      //top right corner of the map limit
	public Transform lowerLeftMapLimit;       //bottom left corner of the map limit

	void Awake(){
		// Pixel divisor for touch panning. On a 1080-pixel-wide screen it is 108, so a 108-pixel
		// swipe moves the camera cameraMoveSpeed units.
		sensitivityCheck = Screen.width/10f;
	}

	/**
	 * @brief Update camera position with move speed applied
	 */
	void camera_pc_input(){
		Vector3 moveDir = Vector3.zero;
		if(Input.GetKey(KeyCode.UpArrow)){
			moveDir += Vector3.left;
		}
		if (Input.GetKey (KeyCode.DownArrow)){
			moveDir += Vector3.right;
		}
		if (Input.GetKey (KeyCode.RightArrow)){
			moveDir += Vector3.forward;
		}
		if (Input.GetKey (KeyCode.LeftArrow)){
			moveDir += Vector3.back;
		}

		// Normalizing keeps diagonal key presses from moving faster than a single arrow key.
		cameraAcc.Translate (moveDir.normalized * 5f * cameraMoveSpeed * Time.deltaTime);
	}

	public void update_limits(){
		RaycastHit hit;
		// Casts from the screen corners (0,0) and (pixelWidth, pixelHeight) onto the COMBAT_UI2
		// layer to find the world rectangle the camera currently sees.
		Ray ray = Camera.main.ScreenPointToRay (Vector3.zero);
		Physics.Raycast (ray, out hit, 1000f, (1 << LayerMask.NameToLayer ("COMBAT_UI2")));
		bottomLeftLimit = hit.point;
		bottomLeftLimit -= camOffset;

		ray = Camera.main.ScreenPointToRay (new Vector3 (Camera.main.pixelWidth, Camera.main.pixelHeight, 0));
		Physics.Raycast (ray, out hit, 1000f, (1 << LayerMask.NameToLayer ("COMBAT_UI2")));
		topRightLimit = hit.point;
		topRightLimit += camOffset;
	}

	/// <summary>
	/// Pushes the camera back so the visible rectangle stays inside the map limit transforms. Only
	/// one side per axis is corrected per call, and the first test on each axis wins.
	/// </summary>
	public void adjust_camera_pos(){
		Vector3 adjustDir = Vector3.zero;
		// Runs once per component. camOffset is zero here, so the limit transforms keep their
		// scene positions.
		if (!offSetCalculated) {
			camOffset = new Vector3 (0, 0, 0);
			lowerLeftMapLimit.position += camOffset;
			upperRightMapLimit.position -= camOffset;
			offSetCalculated = true;
		}

		if (bottomLeftLimit.x > lowerLeftMapLimit.position.x) {
			adjustDir += Vector3.left * (bottomLeftLimit.x - lowerLeftMapLimit.position.x);
		} else if (topRightLimit.x < upperRightMapLimit.position.x) {
			adjustDir += Vector3.right * (upperRightMapLimit.position.x - topRightLimit.x);
		}
			
		if (bottomLeftLimit.z < lowerLeftMapLimit.position.z) {
			adjustDir +=  Vector3.forward * (lowerLeftMapLimit.transform.position.z - bottomLeftLimit.z);
		} else if (topRightLimit.z > upperRightMapLimit.position.z) {
			adjustDir +=  Vector3.back * (topRightLimit.z - upperRightMapLimit.position.z);
		}

		cameraAcc.Translate (adjustDir);
	}

	/**
	 * @brief camera controls for player character
	 */

	public void run_camera_controls(){
		// Falls back to the main camera when no transform is assigned.
		if (cameraAcc == null) {
			cameraAcc = Camera.main.gameObject.transform;
		}

		// Keyboard panning runs every call, before the active-in-hierarchy check.
		camera_pc_input ();
		//input processing
		if(cameraAcc.gameObject.activeInHierarchy){
			//mobile platform
			if(Input.touchCount == 1){
				moveDirStore = Vector3.zero;
				// Swipe axes are swapped onto the ground plane: touch y drives world x, and
				// negative touch x drives z.
				Vector3 moveDir = new Vector3(Input.GetTouch(0).deltaPosition.y, 0,-Input.GetTouch(0).deltaPosition.x); //Vector3 attained by reversing touch input x and y values

				// Stored as a per-second velocity for the glide after release. Time.deltaTime
				// cancels in the Translate below, so the frame's move is cameraMoveSpeed * delta /
				// sensitivityCheck.
				moveDirStore = (cameraMoveSpeed * moveDir)/ (sensitivityCheck * Time.deltaTime);

				cameraAcc.Translate(moveDirStore * Time.deltaTime);

				residueMoveSpeed = moveDirStore.magnitude;

				if(Input.touches[0].phase == TouchPhase.Ended){
					// Decelerating at twice the release speed brings the glide to zero in about
					// half a second.
					decelerationRate = residueMoveSpeed * 2;
				}
			}
			//double touch camera zoom
			else if(Input.touchCount == 2){
				float touchDist = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
				if(touchDist > previousDist){
					// Spreading the fingers zooms in only while the camera is above height 28.
					// Pinching zooms out only while it is below 50.
					if(cameraAcc.transform.position.y > 28){
						cameraAcc.Translate(Vector3.forward * cameraZoomSpeed * Time.deltaTime);
					}
				}
				else if(touchDist < previousDist){
					if(cameraAcc.transform.position.y < 50){
						cameraAcc.Translate(-Vector3.forward * cameraZoomSpeed * Time.deltaTime);
					}

				}
				// Kept across frames. It starts at 0, so the first two-finger frame always counts
				// as spreading.
				previousDist = touchDist;
			}
			else if(residueMoveSpeed > 0){
				residueMoveSpeed -= decelerationRate * Time.deltaTime;
				cameraAcc.Translate (moveDirStore.normalized * residueMoveSpeed * Time.deltaTime);
			}

			// Limits are recomputed after this frame's move so the clamp uses the current view.
			update_limits ();
			adjust_camera_pos ();
		}
	}
}
