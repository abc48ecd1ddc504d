/*
 * Sets ButtonLocked on every ButtonSimple under its object, including those on inactive objects.
 * It clears the flag whenever the object is disabled, so hiding the menu unlocks every button.
 */
using UnityEngine;

//блокирует все кнопки под объектом (lockObject у Button)
public class ButtonLock : MonoBehaviour 
{
	public ButtonLock()
	{
	}

	#region implementation

	public void DeactiveAllReceivers()
	{
		SetLocked(true);
	}

	public void ActiveAllReceivers()
	{
		SetLocked(false);
	}

	public void OnDisable()
	{
		SetLocked(false);
	}

	private void SetLocked(bool locked)
	{
		foreach(ButtonSimple button in GetComponentsInChildren<ButtonSimple>(true))
		{
			button.ButtonLocked = locked;
		}
	}

	#endregion
}
