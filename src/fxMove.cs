/*
 * Moves the body child's rigidbody back and forth between two marker children named by consecutive
 * integers, in FixedUpdate. Start takes the lowest-numbered marker below the child count as start,
 * the next number as stop, and the last other child as body; without both markers nothing moves.
 * Movement waits offsetTime once, then pauses stopTime on reaching either end.
 */
using UnityEngine;

public class fxMove : MonoBehaviour 
{
	public float timeToMove = 1;
	public float offsetTime;
	public float stopTime;
	public bool isLinearMove;

	private Vector3 startPos;
	private Vector3 stopPos;

	private Vector3 cellStop = Vector3.zero;
	private float timer = 0;
	private float currStopTime;

	private float r;
	
	private Transform objBody;

	public fxMove()
	{
	}

	#region implementation

	public void OnDrawGizmos()
	{
		if(transform.GetChildCount() < 2)
			return;

		int index = 0;

		Transform startTr = null;

		while(index < transform.GetChildCount())
		{
			startTr = transform.FindChild(string.Format("{0}", index));

			if(startTr == null)
			{
				index++;
				continue;
			}

			break;
		}

		Transform stopTr = transform.FindChild(string.Format("{0}", index+1));

		if(startTr == null || stopTr == null)
			return;

		Gizmos.color = Color.white;
		Gizmos.DrawSphere(startTr.position, 0.1f);
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(stopTr.position, 0.1f);
	}
	public void Start()
	{
		timer = 0;

		int index = 0;

		Transform startTr = null;

		// With children "2", "3" and a body, names "0" and "1" are missing, so start is "2" and
		// stop is "3".
		while(index < transform.GetChildCount())
		{
			startTr = transform.FindChild(string.Format("{0}", index));

			if(startTr == null)
			{
				index++;
				continue;
			}

			break;
		}

		Transform stopTr = transform.FindChild(string.Format("{0}", index+1));

		if(startTr == null || stopTr == null)
			return;

		startPos = startTr.localPosition;
		stopPos = stopTr.localPosition;

		foreach(Transform child in transform)
		{
			if(child != startTr && child != stopTr)
			{
				objBody = child;
			}
		}
	}

	public void FixedUpdate()
	{
		if(objBody == null)
			return;

		if(offsetTime > 0)
		{
			offsetTime -= Time.deltaTime;
			return;
		}

		if(currStopTime > 0)
		{
			currStopTime -= Time.deltaTime;
			return;
		}

		timer += Time.deltaTime;

		//sincos анимация
		if(!isLinearMove)
		{	
			// Equals (1 - cos(πx))/2: 0 at x=0, 1 at x=1, easing at both ends; one leg lasts
			// 1/timeToMove seconds.
			r =  1f - Mathf.Sin(Mathf.PI * Mathf.PingPong(timer * timeToMove, 1) + Mathf.PI/2);

			r *= 0.5f;
		}
		//линейная анимация
		else
		{
			r = Mathf.PingPong(timer * timeToMove, 1);
		}

		Vector3 p = transform.position;

		objBody.rigidbody.MovePosition(p + Vector3.Lerp(startPos, stopPos, r));

		if((startPos - objBody.localPosition).magnitude < 0.5f)
		{
			// cellStop remembers the last end paused at, so staying within 0.5 of it does not
			// restart the pause every step.
			if((cellStop - startPos).magnitude >= 0.5f)
			{
				currStopTime = stopTime;
				cellStop = startPos;
				return;
			}
		}

		if((stopPos - objBody.localPosition).magnitude < 0.5f)
		{
			if((cellStop - stopPos).magnitude >= 0.5f)
			{
				currStopTime = stopTime;
				cellStop = stopPos;
			}
		}
	}

	#endregion
}
