/*
 * Fills three text fields from the dragon battle and game managers each time the popup opens, then
 * handles its buttons, which all play the first sound effect: close hides the popup, main loads
 * the main scene through the loading scene, and battle spends one ticket to reload the dragon
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupPveResult : MonoBehaviour
{
	[Header("- UI -")]
	public Text _TxtAllTotalDamage;
	public Text _TxtNowTotalDamage;
	public Text _TxtBattleTicket;

	void Init()
	{
		_TxtNowTotalDamage.text = ScenePveDragonMN.instance._NowDamage.ToString();
		_TxtAllTotalDamage.text = ScenePveDragonMN.instance._AllTotalDamage.ToString();
		// The ticket count is wrapped in parentheses, so 3 shows as "( 3 )".
		_TxtBattleTicket.text = "( " + ManagerGame.instance.GetPveDragonTicketCnt() + " )";
	}

	public void OpenPopup()
	{
		this.gameObject.SetActive(true);
		// Init runs after activation, so every opening shows the current values.
		Init();
	}

	public void ClosePopup()
	{
		this.gameObject.SetActive(false);
	}

	public void OnBtnClose()
	{
		ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[0]);
		ClosePopup();
	}

	public void OnBtnMain()
	{
		ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[0]);
		ManagerGame.instance.SetNextSceneName(ManagerGame.SCENE_MAIN);
		ManagerGame.instance.SceneLoad(ManagerGame.SCENE_LOADING);
	}

	public void OnBtnBattle()
	{
		ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[0]);

		int ticket = ManagerGame.instance.GetPveDragonTicketCnt();

		// A zero or negative count shows the notice and leaves the stored count unchanged.
		if (ticket <= 0)
		{
			ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("PVP/POPUP_PVP_BATTLE_TICKET_EMPTY"));
			return;
		}

		// For example, 2 tickets is saved as 1 before the dragon scene loads directly, without the
		// loading scene.
		ticket -= 1;
		ManagerGame.instance.SetPveDragonTicketCnt(ticket);

		ManagerGame.instance.SceneLoad(ManagerGame.SCENE_PVE_DRAGON);
	}
}
