using UnityEngine;

public class fxMove : MonoBehaviour 
{
	public float timeToMove = 1;
	public float offsetTime;
	public float stopTime;
	public bool isLinearMove;

	private Vector3 startTr;
	private Vector3 stopTr;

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

		this.startTr = startTr.localPosition;
		this.stopTr = stopTr.localPosition;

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
			r =  1f - Mathf.Sin(Mathf.PI * Mathf.PingPong(timer * timeToMove, 1) + Mathf.PI/2);

			r *= 0.5f;
		}
		//линейная анимация
		else
		{
			r = Mathf.PingPong(timer * timeToMove, 1);
		}

		Vector3 p = transform.position;

		objBody.rigidbody.MovePosition(p + Vector3.Lerp(this.startTr, this.stopTr, r));

		if((startTr - objBody.localPosition).magnitude < 0.5f)
		{
			if((cellStop - startTr).magnitude >= 0.5f)
			{
				currStopTime = stopTime;
				cellStop = startTr;
				return;
			}
		}

		if((stopTr - objBody.localPosition).magnitude < 0.5f)
		{
			if((cellStop - stopTr).magnitude >= 0.5f)
			{
				currStopTime = stopTime;
				cellStop = stopTr;
			}
		}
	}

	#endregion
}
