/*
 * Eases t in [0, 1] into progress that runs from 0 to 1.
 */
using UnityEngine;

public class QuatMath 
{
	#region implementation

	/// t [0...1]: синусный разгон до easeIn, равномерно между, синусное торможение после easeOut
	public static float Ease(float t, float easeIn, float easeOut)
	{
		float k = 2f / Mathf.PI;
		// Scales the pieces so they join and end at 1. With easeIn 0 and easeOut 1, speed is 1, no
		// ramp branch is taken and Ease returns t. With easeIn = easeOut = 0.5, speed is π/2, so
		// Ease(0.5) = 0.5.
		float speed = 1f / (easeOut - easeIn + (easeIn + 1f - easeOut) * k);

		if(t < easeIn)
		{
			return speed * easeIn * k * (1f - Mathf.Cos(Mathf.PI * 0.5f * t / easeIn));
		}

		if(t > easeOut)
		{
			float rest = 1f - easeOut;
			return 1f - speed * rest * k * (1f - Mathf.Cos(Mathf.PI * 0.5f * (1f - t) / rest));
		}

		return speed * (easeIn * k + t - easeIn);
	}

	#endregion
}
