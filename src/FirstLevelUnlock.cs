/*
 * On Start, stores 1 under the PROF_KEY-formatted key for level1_1 when that stored int is 0 or
 * missing.
 */
using UnityEngine;

public class FirstLevelUnlock : MonoBehaviour 
{
	public FirstLevelUnlock()
	{
	}

	#region implementation

	public void Start()
	{
		int val = PlayerPrefs.GetInt(string.Format(ButtonLevelZone.PROF_KEY, "level1_1"), 0);
		if (val == 0)
			PlayerPrefs.SetInt(string.Format(ButtonLevelZone.PROF_KEY, "level1_1"), 1);
	}

	public void Update()
	{
	}

	#endregion
}
