/*
 * Rotates this object's rigidbody with MoveRotation each Update. With moveBetweenVectors, Start
 * measures the angle from startRotation to stopRotation around their cross product, and Update
 * swings back and forth over that angle from the orientation that turns up onto startRotation.
 * Otherwise it spins endlessly about forward, starting from the initial rotation. Gizmos draw both
 * normalized directions.
 */
using UnityEngine;

public class fxRotate : MonoBehaviour 
{
	public bool moveBetweenVectors = true;
	public Vector3 startRotation = Vector3.zero;
	public Vector3 stopRotation = new Vector3(1, 1, 0);

	public bool opposite = false;

	public float timeToMove = 1;
	public bool linearMove = true;

	private float angleBetwen;
	private Vector3 rotationDirection = Vector3.forward;
	private float time;
	private float currentTime;

	private Quaternion rotateStart;
	private Rigidbody rme;

	public fxRotate()
	{
	}

	#region implementation

	public void OnDrawGizmos()
	{
		startRotation.Normalize();
		stopRotation.Normalize();

		Vector3 P = transform.position;

		Gizmos.color = Color.white;
		Gizmos.DrawLine(P, startRotation + P);
		Gizmos.DrawSphere(startRotation + P, 0.05f);

		Gizmos.color = Color.red;
		Gizmos.DrawLine(P, stopRotation + P);
		Gizmos.DrawSphere(stopRotation + P, 0.05f);
	}

	public void Start()
	{
		startRotation.Normalize();
		stopRotation.Normalize();

		//угол между векторами
		if(moveBetweenVectors)
		{
			rotationDirection = Vector3.Cross(startRotation, stopRotation).normalized * ((opposite) ? -1f : 1f);

			Vector3 start = startRotation;

			angleBetwen = 0;

			// Counts one-degree steps of start about the axis until within 1° of stop, then adds
			// the remainder; up to right gives about 90.
			while(angleBetwen < 360f)
			{
				float angle = Mathf.Abs(Vector3.Angle(start, this.stopRotation));

				if(angle < 1)
				{
					angleBetwen += angle;

					break;
				}

				angleBetwen++;
				Quaternion q = Quaternion.Euler(rotationDirection);
				start = q * start;
			}

			rotateStart = Quaternion.FromToRotation (Vector3.up, startRotation);
		}
		else
		{
			rotationDirection = Vector3.forward * ((opposite)?-1f:1f);
			rotateStart = transform.rotation;
		}

		timeToMove = Mathf.Abs(timeToMove);

		currentTime = 0;

		rme = rigidbody;
	}

	public void Update()
	{
		if(moveBetweenVectors)
		{
			currentTime += Time.deltaTime;

			float r = 0;

			if(linearMove)
			{
				// timeToMove is a full cycle: with 2, r goes from 0 to 1 in one second and back in
				// the next.
				r = Mathf.PingPong(currentTime / (timeToMove * 0.5f), 1);
			}
			else
			{
				r =  1f - Mathf.Sin(Mathf.PI * Mathf.PingPong(currentTime / (timeToMove * 0.5f), 1) + Mathf.PI/2);
				r *= 0.5f;
			}
			
			float a = Mathf.Lerp(0, angleBetwen, r);

			rme.MoveRotation(rotateStart * Quaternion.Euler(rotationDirection * a));
		}
		else
		{
			// Here timeToMove is degrees per second, wrapped at 360.
			currentTime += Time.deltaTime * timeToMove;

			currentTime = currentTime % 360;
			rme.MoveRotation(rotateStart * Quaternion.Euler(rotationDirection * currentTime));
		}
	}

	#endregion
}
