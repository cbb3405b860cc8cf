/*
 * Shows the skill popup for one hero type and runs the paid skill reset. Init shows the hero's
 * skill points and the reset cost in rubies, and fills each skill tag with the skill id and icon
 * at the same index. OnBtnSkillInit works out the refund, stops when there is nothing to refund or
 * too few rubies, then asks for confirmation. OnDialogOk then sets the skills to level 1, returns
 * the points, spends the rubies and redraws.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubPopupSkill : MonoBehaviour
{
	[Header ("- UI -")]
	public Text _TxtSkillPoint;

	public Text _TxtSkillRestCost;

	[Header ("- SKILL LIST -")]
	public TagHeroSkill[] _ArrTagHeroSkill;

	[Header ("- PREFAB -")]
	public GameObject _PF_EFFECT;

	[Header ("- CONFIG -")]
	public int _HeroType = 1;

	/// <summary>
	/// Rubies needed for a reset; checked in OnBtnSkillInit and spent in OnDialogOk.
	/// </summary>
	public int _CostRubySkillReset = 30;

	public void Init (int heroType)
	{
		_HeroType = heroType;
		string strPoint = I2.Loc.LocalizationManager.GetTermTranslation ("TITLE/TITLE_HERO_SKILL_POINT_INFO");
		_TxtSkillPoint.text = strPoint + " " + ManagerGame.instance.GetHeroSkillPoint (_HeroType);

		DtoHeroList dtoHero = SceneMainMN.instance._LibHero.GetHeroInfo (_HeroType);

		_TxtSkillRestCost.text = _CostRubySkillReset.ToString ();

		for (int i = 0; i < _ArrTagHeroSkill.Length; i++) {
			// The skill tags and the hero's skill id and icon arrays are read by the same index.
			_ArrTagHeroSkill [i].Init (_HeroType, dtoHero._ArrSkillId [i], dtoHero._ArrSkillIcon [i]);
		}
	}

	public void OpenPopup (int heroType)
	{
		gameObject.SetActive (true);
		Init (heroType);
	}

	public void OnBtnSkillInit ()
	{
		// 스킬레벨 1인것들을 제외한 금액
		int makeCost = 0;
		// Hero types are 1-based here; the refund is the sum of (level - 1) over six skills, so
		// levels 3,1,1,2,1,1 give 2+0+0+1+0+0 = 3.
		for (int i = 0; i < 6; i++) {
			string skillId = LibHero.instance._ArrHeroList [_HeroType - 1]._ArrSkillId [i];
			int skillLv = ManagerGame.instance.GetSkillLevel (_HeroType, skillId) - 1;
			makeCost += skillLv;
		}

		if (makeCost == 0) {
			string strText = I2.Loc.LocalizationManager.GetTermTranslation ("DIALOG/DLG_MSG_NOT_ENOUGH_SKILL_INIT_POINT");
			ManageDialog.instance.DialogOk (strText);
			return;
		}

		if (_CostRubySkillReset > ManagerGame.instance.GetRuby ()) {
			string strText = I2.Loc.LocalizationManager.GetTermTranslation ("DIALOG/DLG_MSG_NOT_ENOUGH_RUBY");
			ManageDialog.instance.DialogOk (strText);
			return;
		}

		string data = "DIALOG/DLG_MSG_QUESTION_SKILL_RESET";
		UnityEngine.UI.Button.ButtonClickedEvent onClick = new UnityEngine.UI.Button.ButtonClickedEvent ();
		onClick.AddListener (delegate {
			OnDialogOk ();
		});
		string strMsg = I2.Loc.LocalizationManager.GetTermTranslation (data);
		ManageDialog.instance.DialogYesNo (strMsg, onClick);
	}

	public void OnDialogOk ()
	{
		// 스킬레벨 1인것들을 제외한 금액
		int makeCost = 0;
		// Each level is read before it is reset in the same pass, so the refund matches the levels
		// at the moment of confirming.
		for (int i = 0; i < 6; i++) {
			string skillId = LibHero.instance._ArrHeroList [_HeroType - 1]._ArrSkillId [i];
			int skillLv = ManagerGame.instance.GetSkillLevel (_HeroType, skillId) - 1;
			makeCost += skillLv;

			ManagerGame.instance.SetSkillLevel (_HeroType, skillId, 1);
		}

		ManagerGame.instance.AddHeroSkillPoint (_HeroType, makeCost);
		ManagerGame.instance.UseRuby (_CostRubySkillReset);
		Init (_HeroType);
	}
}
