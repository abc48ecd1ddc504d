/*
 * Moves this rigidbody through the baked points under fxSpline's SPLINES_BOX child at timeRun
 * units per second, after waiting offsetTime. Start copies the positions and places the object on
 * the first point, so later edits to the spline do not change the path. close loops, open jumps
 * back to the first point, and pingPong reverses at each end.
 */
using UnityEngine;

public class fx_splineMove : MonoBehaviour 
{
	public fx_spline fxSpline;

	//время пробега за сек
	public float timeRun;

	public MoveType moveType;

	private Vector3[] paths;

	private Transform splineBox;
	private int indexA;

	public bool rotateToPath = true;

	private Transform tme;
	private Rigidbody rme;

	public float offsetTime;

	private int directionCount = 1;

	public enum MoveType
	{
		close,
		open,
		pingPong,
	}

	public fx_splineMove()
	{
	}

	#region implementation

	public void Start()
	{
		//получаем Пути
		splineBox = fxSpline.transform.FindChild(fx_spline.SPLINES_BOX);
		// Requires CreateSpline to have baked the box beforehand.
		paths = new Vector3[splineBox.GetChildCount()];

		for(int i = 0, cnt = paths.Length; i < cnt; i++)
		{
			paths[i] = splineBox.GetChild(i).position;
		}

		indexA = 0;

		tme = transform;
		rme = rigidbody;

		tme.position = paths[0];
	}

	public void FixedUpdate()
	{
		//ждем задержку (Offset)
		if(offsetTime > 0)
		{
			offsetTime -= Time.deltaTime;
			return;
		}

		// The step toward indexA is capped at the remaining distance, so the body never passes the
		// target point.
		Vector3 dir =  paths[indexA] - tme.position;
		float distance = dir.magnitude;

		//точка пробегания
		if(distance < 0.05f)
		{
			if(moveType == MoveType.close)		//замкнутый
			{
				indexA++;
				indexA %= paths.Length;
			}
			else if(moveType == MoveType.open)	//открытый
			{
				indexA++;
				indexA %= paths.Length;

				if(indexA == 0)
				{
					tme.position = paths[0];
					rme.rotation = Quaternion.FromToRotation(Vector3.right, paths[(indexA + 1) % paths.Length] - tme.position);
			
					return;
				}
			}
			else 	//тур-туда, тур-сюда
			{
				// With 5 points, passing 4 turns back to 3, and passing 0 turns forward to 1.
				indexA += directionCount;

				if(indexA >= paths.Length)
				{
					directionCount = -1;

					indexA = paths.Length - 2;
				}
				else if(indexA < 0)
				{
					directionCount = 1;

					indexA = 1;
				}

				return;
			}
		}

		///ставим в fixedUpdate
		rme.MovePosition(rme.position + dir.normalized * Mathf.Min(timeRun * Time.deltaTime, distance));
	}

	#endregion
}
