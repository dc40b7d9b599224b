/*
 * Spins its object about z at speed degrees per second times speedFactor while moving is set and
 * the engine allows animation, or at any time when forceMove is set.
 */
using UnityEngine;

public class RotateRotor : MonoBehaviour {

    public bool forceMove = false;
	public float speed = 720f;
	public bool moving = true;
    protected float speedFactor = 1f;

	void Start () {
	
	}
    public void setSpeedFactor(float fact)
    {
        speedFactor = fact;
    }
    public void setMoving(bool flag)
    {
        moving = flag;
    }
	void Update () {
        if ( (moving && GameEngine.instance.shouldAnimate()) || forceMove)
        {
            transform.Rotate(new Vector3(0, 0, Time.deltaTime * speed * speedFactor));
        }
	}
}
