/*
 * Shows a hero's portrait and fills each skill tag with the skill id and icon at the same index.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubPopupSkillInfo : MonoBehaviour
{
	[Header ("- UI -")]
	public Image _HeroPic;

	[Header ("- Skill Item -")]
	public TagHeroSkill[] _ArrSkillItem;

	[Header ("- CONFIG -")]
	public int _HeroType = 1;

	public void Init (int heroType)
	{
		_HeroType = heroType;
		DtoHeroList dtoHero = SceneMainMN.instance._LibHero.GetHeroInfo (_HeroType);
		_HeroPic.sprite = dtoHero._IconHero;

		for (int i = 0; i < _ArrSkillItem.Length; i++) {
			_ArrSkillItem [i].Init (_HeroType, dtoHero._ArrSkillId [i], dtoHero._ArrSkillIcon [i]);
		}
	}

	/// <summary>
	/// Shows the popup before Init fills it for the given hero.
	/// </summary>
	public void OpenPopup (int heroType)
	{
		gameObject.SetActive (true);
		Init (heroType);
	}
}
