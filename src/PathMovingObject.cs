/*
 * Drives an object along an array of path transforms, or along Bezier points built from them at
 * Start, one segment at a time. Each segment starts in setNewMove, which records the start
 * position and sets a per-segment rate so the object covers about speed units per second.
 * handleMove advances the interpolation each frame. When a segment ends, changeDist picks the next
 * target, either wrapping in loop mode or reversing at the ends in bounce mode, and may mirror the
 * object's x scale. Update calls handleMove only when automatic is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathMovingObject : MonoBehaviour {
	
	public float speed = 1.0f;
	public Transform[] path;

	protected int prevDestPointIndex = 0;
	public int currentDestPointIndex = 0;

	protected int currentIndexModifier = 1;
	
	public bool bezier;
	public bool loop = true;
	protected bool moving = true;
	public bool automatic = true;

	/// <summary>
	/// Passed to BezierPath.Interpolate when the Bezier points are built in Start.
	/// </summary>
	protected float scale = 0.35f;

	protected float moveTime = 0;
	
	protected Vector3 startPosition;

	protected float currentSpeed = 0;

	/// <summary>
	/// World positions sampled once in Start from the path transforms. Later movement of those
	/// transforms does not change them, and in Bezier mode every index refers to this list.
	/// </summary>
	protected List<Vector3> bezierPoints;

	public bool localPos = false;

	public bool changeDirHorizontal = false;

	public bool resetPosWhenLoop = false;

	/// <summary>
	/// Destination indices at which loop mode flips the x scale when that point is reached. In
	/// Bezier mode they index bezierPoints.
	/// </summary>
	public int[] pointIndexesToChangeDir;

	protected Vector3 initialPos;
	protected Vector3 initialScale;

	/// <summary>
	/// Restores the local position, scale and indices recorded in Start. moveTime, startPosition
	/// and currentIndexModifier keep their values.
	/// </summary>
	public void reset()
	{
		transform.localScale = initialScale;
		transform.localPosition = initialPos;
		currentDestPointIndex = 0;
		prevDestPointIndex = 0;
	}
	
	public void handleMove()
	{
		if(moving && GameEngine.instance.shouldAnimate())
		{
			// currentSpeed is the inverse of the segment's duration, so moveTime reaches 1 when
			// the segment ends.
			moveTime += currentSpeed * Time.deltaTime;
		
		if(!bezier)
		{
				if(localPos)
				{
					// Interpolates between the current positions of the two path transforms, so
					// the object follows those points if they move. The other branch goes from the
					// fixed start captured in setNewMove.
					transform.position = Vector3.Lerp(path[prevDestPointIndex].position, path[currentDestPointIndex].position, moveTime);
				}
				else
				{
					transform.position = Vector3.Lerp(startPosition, path[currentDestPointIndex].position, moveTime);
				}
		}
		else
		{
			transform.position = Vector3.Lerp(startPosition, bezierPoints[currentDestPointIndex], moveTime);
		}
			
			// Any overshoot past 1 is dropped, because setNewMove resets moveTime to 0 and starts
			// the next segment from wherever the object is now.
			if(moveTime >= 1.0f)
			{
				// if element is on end of path
				changeDist();
				setNewMove();
			}
		}
	}
	
	protected void changeDist()
	{
		// Bezier mode counts sampled points, not path transforms.
		int pathCount = bezier? bezierPoints.Count: path.Length;

		prevDestPointIndex = currentDestPointIndex;
		
		if(loop)
		{
			if(pointIndexesToChangeDir != null && pointIndexesToChangeDir.Length > 0)
			{
				for(int i = 0; i < pointIndexesToChangeDir.Length; i++)
				{
					if(pointIndexesToChangeDir[i] == currentDestPointIndex)
					{
						transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
					}
				}
			}

			// if loop, return to the first point and start again
			currentDestPointIndex += currentIndexModifier;
			// Wraps to the first point: with 4 points, target 3 becomes 4 % 4 = 0.
			currentDestPointIndex = (currentDestPointIndex) % pathCount;
			// With resetPosWhenLoop, the object jumps to point 0 instead of travelling back to it.
			if(resetPosWhenLoop && currentDestPointIndex == 0)
			{
				if(localPos)
				{
					transform.position = path[currentDestPointIndex].position;
				}
				else
				{
					transform.position = path[currentDestPointIndex].position;
				}

				// After the jump the object already stands on point 0, so the target moves one
				// step further and the next segment has length.
				currentDestPointIndex += currentIndexModifier;
			}
		}
		else
		{
			// if bounce
			if(currentIndexModifier > 0)
			{
				// Reverses before stepping past either end, so with 4 points the targets run
				// 1,2,3,2,1,0,1...
				if(currentDestPointIndex + currentIndexModifier >= pathCount)
				{
					currentIndexModifier = currentIndexModifier * -1;

					if(changeDirHorizontal)
					{
						transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
					}

				}
			}
			else
			if(currentDestPointIndex + currentIndexModifier < 0)
			{
				currentIndexModifier = currentIndexModifier * -1;
		
				if(changeDirHorizontal)
				{
					transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
				}
			}

			// The clamp keeps the index within 0 to pathCount - 1 once the direction has been
			// flipped.
			currentDestPointIndex = Mathf.Clamp(currentDestPointIndex + currentIndexModifier, 0, pathCount - 1);
		}
	}

	
	public void setNewMove()
	{
		moveTime = 0;
		startPosition = transform.position;
		float dist = 0;

		if(!bezier)
		{
			dist = Vector3.Distance(startPosition, path[currentDestPointIndex].position);
		}
		else
		{
			dist = Vector3.Distance(startPosition, bezierPoints[currentDestPointIndex]);
		}

		if(dist > 0)
		{
			// Example: speed 2 over a 4-unit segment gives currentSpeed 0.5, so moveTime reaches 1
			// after 2 seconds.
			currentSpeed = speed / dist;
		}
		else
		{
			// A zero-length segment is skipped by picking the next target at once. If every point
			// lies here, the object stays.
			for(int i = 0; i < (bezier? bezierPoints.Count: path.Length); i++)
			{
				if((bezier? bezierPoints[i]: path[i].position) != startPosition)
				{
					changeDist();
					setNewMove();
					break;
				}
			}
		}
	}
	
	void Start () {

		// Captured before any movement so that reset can return here.
		initialPos = transform.localPosition;
		initialScale = transform.localScale;

		// When automatic is off, the Bezier points are not built and no first segment is started
		// here.
		if(automatic)
		{
			if(bezier)
			{
				BezierPath bz = new BezierPath();

				List<Vector3> tPath = new List<Vector3>();
				for(int i = 0; i < path.Length; i++)
				{
					tPath.Add(path[i].position);
				}

				bz.Interpolate(tPath, scale);
				bezierPoints = bz.GetDrawingPoints2();
			}
			prevDestPointIndex = 0;
			setNewMove();
		}
	}

	// Update is called once per frame
	void Update () {
		if(automatic)
		{
			handleMove();
		}
	}
}
