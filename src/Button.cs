/*
 * Menu button whose Blink coroutine flashes the renderer, then runs one configured action: quit,
 * show a panel, hide a panel, load a scene, or only hide the closeWhenShow list. ButtonLocked
 * stays true for the whole blink, and lockObject's receivers are switched off for one second.
 */
using UnityEngine;
using System.Collections;

public class Button : ButtonSimple 
{
	public static readonly float BLINK_FLIP_TIME = 0.095f;

	public enum ButtonType
	{
		show_this,
		close_this,
		load_scene,
		nothing,
	};
	
	public ButtonType type = ButtonType.show_this;
	
	public GameObject showThis;
	public GameObject closeThis;
	public string loadScene;

	public GameObject[] closeWhenShow;
	
	public bool isExit = false;

	public GameObject lockObject;

	#region implementation

	protected override IEnumerator Blink()
	{
		renderer.enabled = false;
		ButtonLocked = true;

		//Action может скрыть саму кнопку
		if(lockObject != null)
		{
			lockObject.GetComponent<ButtonLock>().StartCoroutine(LockObject());
		}

		// Five flips of BLINK_FLIP_TIME take about 0.475 s and, starting hidden, end visible; the
		// renderer is forced on again after Action anyway.
		for(int i = 0; i < 5; i++)
		{
			yield return new WaitForSeconds(BLINK_FLIP_TIME);

			renderer.enabled = !renderer.enabled;
		}

		Action();
		renderer.enabled = true;
		ButtonLocked = false;
	}
	
	protected override void Action()
	{
		base.Action();

		if(isExit)
		{
			Application.Quit();
			return;
		}

		switch (type)
		{
			case ButtonType.show_this:
			{
				// Hiding the list before activating showThis means showThis ends active even if it
				// is also in the list.
				CloseAllWhenShow();
				showThis.SetActive(true);

			}break;

			case ButtonType.close_this:
			{
				closeThis.SetActive(false);

			}break;

			case ButtonType.load_scene:
			{
				Application.LoadLevel(loadScene);

			}break;

			case ButtonType.nothing:
			{
				CloseAllWhenShow();

			}break;
		}
	}

	private IEnumerator LockObject()
	{
		if(lockObject != null)
		{
			lockObject.SendMessage("DeactiveAllReceivers");
		}

		yield return new WaitForSeconds(1f);

		if(lockObject != null)
		{
			lockObject.SendMessage("ActiveAllReceivers");
		}
	}

	private void CloseAllWhenShow()
	{
		for(int i = 0; i < closeWhenShow.Length; i++)
		{
			closeWhenShow[i].SetActive(false);
		}
	}

	#endregion
}
