/*
 * Moves the camera straight up once started, and can also pull it toward a tracked transform.
 * startMove stores the transform and turns movement on, and Update calls handleMove only while
 * moving is true. Each frame, if tracking is on and the camera is less than yFollowDiff above the
 * tracked transform, the camera either eases toward the transform's height or climbs at its eased
 * speed. trackedChopper must be set by startMove before movement starts, because shouldFollow
 * reads it. resetCamera returns the camera to the position recorded in Start.
 */
using UnityEngine;

public class CameraMoving : MonoBehaviour {

    public float initialSpeed = 0.5f;
    protected float currentMoveSpeed;
    protected float currentDestSpeed;
    protected float speedChangeSpeed = 1f;
    protected bool moving;
    protected Vector3 initialPos;
    protected Transform trackedChopper;
    public float yFollowDiff;
    public bool tracking = true;
    public float followSpeed = 1f;
    protected Vector3 currentFollowPos;
    protected Vector3 prevFollowPos;
    
	// Use this for initialization
	void Start () {
        initialPos = transform.position;
        currentMoveSpeed = 0f;
        currentDestSpeed = initialSpeed;
	}

    public void resetCamera() {
        transform.position = initialPos;
        moving = false;
    }

    public void stop() {
        moving = false;
    }
    
    public void startMove(Transform chop) {
        trackedChopper = chop;
        moving = true;
    }
    public void ResumeMove() {
        moving = true;
    }

    public void setSpeed(float val) {
        currentDestSpeed = val;
    }
	
    /// <summary>
    /// True when the camera's height minus the tracked height is below yFollowDiff, so a negative
    /// gap, with the camera below, also counts.
    /// </summary>
    protected bool shouldFollow() {
        return tracking && transform.position.y - trackedChopper.position.y < yFollowDiff;
    }

    protected virtual void handleFollow() {
        currentFollowPos = new Vector3(initialPos.x, trackedChopper.position.y, initialPos.z);
        // Eases toward the tracked height only if that height rose since the last follow frame,
        // and otherwise keeps the steady climb. prevFollowPos starts at the zero vector.
        if (currentFollowPos.y > prevFollowPos.y) {
            transform.position = Vector3.Lerp(transform.position, currentFollowPos, Time.deltaTime * followSpeed);
        } else {
            handleMoveUp();
        }
        prevFollowPos = currentFollowPos;
    }
	
	// Update is called once per frame
	void Update () {
        if (!moving) {
            return;
        }
        handleMove();
	}

    protected virtual void handleMove(){ 
        if (shouldFollow()) {
            handleFollow();
        }
    }

    protected void handleMoveUp() {
        // Eases the speed toward currentDestSpeed instead of jumping. With speedChangeSpeed 1 and
        // a 0.02 s frame, the speed goes from 0 to 0.01 toward a target of 0.5.
        currentMoveSpeed = Mathf.Lerp(currentMoveSpeed, currentDestSpeed, Time.deltaTime * speedChangeSpeed);
        Vector3 addVect = Vector3.up * Time.deltaTime * currentMoveSpeed;
        transform.position += addVect;
        
    }

}
