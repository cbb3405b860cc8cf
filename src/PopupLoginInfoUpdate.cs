/*
 * Asks the player whether to update their login info. Yes sends the update request through
 * ServerApiMN and closes the popup, No quits the application, and Close only hides it. Init does
 * nothing, so opening just shows the object.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class PopupLoginInfoUpdate : MonoBehaviour
{
	void Init()
	{
	}


	// -------------------------------------------------
	// - POPUP PROCESSING 
	// -------------------------------------------------
	public void OpenPopup()
	{
		this.gameObject.SetActive (true);
		Init ();
	}


	public void ClosePopup()
	{
		this.gameObject.SetActive (false);
	}


	// -------------------------------------------------
	// - BUTTON PROCESSING
	// -------------------------------------------------
	public void OnBtnClose()
	{
		EventManager.TriggerEvent (EventManager.KEY_SOUND_BTN_CLICK);
		ClosePopup ();
	}


	public void OnBtnYes()
	{
		EventManager.TriggerEvent (EventManager.KEY_SOUND_BTN_CLICK);
		ServerApiMN.instance.OnApiLoginInfoUpdate ();
		ClosePopup ();
	}


	public void OnBtnNo()
	{
		EventManager.TriggerEvent (EventManager.KEY_SOUND_BTN_CLICK);
		Application.Quit();
	}

}
