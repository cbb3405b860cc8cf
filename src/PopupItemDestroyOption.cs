/*
 * Lets the player choose, by slider or by buttons, the highest item grade (0 to 5) that gets
 * discarded automatically. Each choice is saved to ManagerGame and the slider is tinted to match.
 * OpenPopup loads the saved option and pushes it onto the slider.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class PopupItemDestroyOption : MonoBehaviour
{
	[Header("- UI -")]
	public Slider _SliderOption;
	public Image _SliderColor;

	[Header("- Config -")]
	public int _DestroyOption = 0;


	public void Start()
	{
		// A change to the slider's value from code also fires this listener, so Init's redraw
		// saves the loaded option once more. ChangeSlider writing back the same value does not
		// fire it again, which ends the loop.
		_SliderOption.onValueChanged.AddListener((a) => {
			ValueChangeCheck ();
		});
	}


	public void Init()
	{
		_DestroyOption = ManagerGame.instance.GetItemDestroyOption();
		ChangeSlider ();
	}


	public void ValueChangeCheck()
	{
		_DestroyOption = (int)_SliderOption.value;
		ManagerGame.instance.SetItemAutoDestroyOption (_DestroyOption);
		ChangeSlider ();
	}


	void ChangeSlider()
	{
		_SliderOption.value = _DestroyOption;
		Color sliderColor = Color.white;
		if (_DestroyOption == 5) {
			sliderColor = Color.magenta;
		} else if (_DestroyOption == 4) {
			sliderColor = Color.blue;
		} else if (_DestroyOption == 3) {
			sliderColor = Color.yellow;
		} else if (_DestroyOption == 2) {
			sliderColor = Color.green;
		} else if (_DestroyOption == 1) {
			sliderColor = Color.white;
		} else if (_DestroyOption == 0) {
			sliderColor = Color.green;
		}
		_SliderColor.color = sliderColor;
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
		// Grade 5 is the top step, so closing with it selected shows a localized info dialog
		// before the popup hides.
		if (_DestroyOption == 5) {
			string msg = LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_ITEM_DESTORY_5_STAR_INFO");
			ManageDialog.instance.DialogOk (msg);
		}
		ClosePopup ();
	}


	public void OnBtnOption(int type)
	{
		_DestroyOption = type;
		ManagerGame.instance.SetItemAutoDestroyOption (_DestroyOption);
		ChangeSlider ();
	}

}
