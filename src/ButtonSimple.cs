/*
 * A click arrives as the OnMouseDown message and, unless ButtonLocked is set, starts Blink as a
 * coroutine; the base Blink only calls the empty Action hook and ends.
 */
using UnityEngine;
using System.Collections;

public class ButtonSimple : MonoBehaviour 
{
	public bool ButtonLocked { get; set; }

	public ButtonSimple()
	{
	}

	#region implementation

	//клик по коллизии кнопки
	public void OnMouseDown()
	{
		if(!ButtonLocked)
		{
			StartCoroutine(Blink());
		}
	}

	protected virtual IEnumerator Blink()
	{
		Action();
		yield break;
	}

	protected virtual void Action()
	{
	}

	#endregion
}
