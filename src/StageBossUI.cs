/*
 * Drives the boss-battle HUD. It shows per-slot hero profiles, the enemy profile, the battle-speed
 * label with its cycling button, the auto-skill toggle, a short log, a bonus popup, and the pause,
 * defeat and result popups. Hero and enemy profile updates arrive through EventManager between
 * Awake and OnDestroy. The other updates are called by StageBossMN, and this class calls back into
 * StageBossMN.instance for pausing and enemy icons. Speed and auto-skill settings are stored on
 * ManagerGame and reread on each update.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using I2.Loc;
using System;

public class StageBossUI : MonoBehaviour 
{
	//--------------------------------------------------------------------------------
	// VARIABLES 
	//--------------------------------------------------------------------------------
	[Header("- Hero Profile -")]
	//-- 주인공 
	public Image[] _ArrHeroPic;
	public Text[] _ArrTxtHeroLevel;
	public Slider[] _ArrSliderHp; // 현재 체력 
	public Text[] _ArrTxtHeroHp;
	public Slider[] _ArrSliderMp;
	public Text[] _ArrTxtHeroMp; // 현재 마나 
	public Slider[] _ArrSliderExp;	// 현재 경험치
	public GameObject[] _CoverDie;

	[Header("- Enemy Profile -")]
	//-- 적 정보
	public GameObject _GroupEnemyProfile;
	public Image _ImgEnemyPic;
	public Text _TxtEnemyLevel;
	public Text _TxtEnemyName;
	public Slider _SliderEnemyHp;
	public Text _TxtEnemyHp;

	[Header("- POPUP -")]
	//-- Popup 
	public PopupBossPause _PopupBossPause;
	public PopupBossDefeat _PopupBossDefeat;
	public PopupBossResult _PopupBossResult;

	[Header("- UI -")]
	public Text _Txt2xBattleSpeed;
	public GameObject _Cover2xSpeed;
	public Text _Txt2xSpeedCooltime;
	public GameObject _CoverAutoSkill;

	[Header("- UI -")]
	public Text _TxtLog;
	public GameObject _GroupLog;

	//--------------------------------------------------------------------------------
	// UNITY FUNCTION 
	//--------------------------------------------------------------------------------

	public GameObject _PopupBonus;

	void Awake()
	{
		EventManager.StartListeningPm1(EventManager.KEY_ENEMY_PROFILE_DISPLAY, UiUpdateEnemyProfile );
		EventManager.StartListeningPm1( EventManager.KEY_HERO_PROFILE_UPDATE, UiUpdateHeroProfile );
	}
		
	void OnDestroy()
	{
		try
		{
			EventManager.StopListeningPm1(EventManager.KEY_ENEMY_PROFILE_DISPLAY, UiUpdateEnemyProfile );
			EventManager.StopListeningPm1(EventManager.KEY_HERO_PROFILE_UPDATE, UiUpdateHeroProfile );
		}
		catch (Exception ex)
		{
		}
	}
	//--------------------------------------------------------------------------------
	// FUNCTION 
	//--------------------------------------------------------------------------------
	public void UiUpdateHeroPic(int orderNo, Sprite icon)
	{
		// orderNo is 1-based, the same as _WarOrderNo.
		_ArrHeroPic[(orderNo - 1)].sprite = icon;
	}

	public void UiUpdateHeroProfile( System.Object param )
	{
		DtoHero dto = ( DtoHero )param;
		
		// Every widget array is indexed by the 1-based _WarOrderNo minus one, so slot 1 uses
		// element 0.
		_ArrTxtHeroLevel[(dto._WarOrderNo - 1)].text = "LV." + dto._Level.ToString();
		_ArrTxtHeroHp[(dto._WarOrderNo - 1)].text = dto._HP.ToString() + "/" + dto._MaxHP.ToString();
		_ArrSliderHp[(dto._WarOrderNo - 1)].minValue = 0;
		_ArrSliderHp[(dto._WarOrderNo - 1)].maxValue = dto._MaxHP;
		_ArrSliderHp[(dto._WarOrderNo - 1)].value = dto._HP;
		_ArrTxtHeroMp[(dto._WarOrderNo - 1)].text = dto._MP.ToString() + "/" + dto._MaxMP.ToString();
		_ArrSliderMp[(dto._WarOrderNo - 1)].minValue = 0;
		_ArrSliderMp[(dto._WarOrderNo - 1)].maxValue = dto._MaxMP;
		_ArrSliderMp[(dto._WarOrderNo - 1)].value = dto._MP;
		_ArrSliderExp[(dto._WarOrderNo - 1)].minValue = 0;
		_ArrSliderExp[(dto._WarOrderNo - 1)].maxValue = (long)dto._MaxExp;
		// The experience value comes from ManagerGame by _PlayerType, not from the dto.
		_ArrSliderExp[(dto._WarOrderNo - 1)].value = (long)ManagerGame.instance.GetHeroExp(dto._PlayerType);

		// The death cover is only ever switched on here.
		if (dto._HP <= 0)
		{
			_CoverDie[(dto._WarOrderNo - 1)].SetActive(true);
		}
	}

	public void UiUpdateLog(long metal)
	{
		// Restarting the hide timer means repeated logs stay visible until 2 s after the latest
		// one.
		StartLoopDisplayLog();
		_GroupLog.SetActive(true);

		_TxtLog.text = string.Format("{0} {1} {2}",
			LocalizationManager.GetTermTranslation("TITLE/TITLE_METAL"),
			metal,
			LocalizationManager.GetTermTranslation("TITLE/TITLE_BTN_GET"));
	}

	private Coroutine _LoopDisplayLog;
	private void StartLoopDisplayLog()
	{
		StopLoopDisplayLog();
		_LoopDisplayLog = StartCoroutine(LoopDisplayLog());
	}

	private void StopLoopDisplayLog()
	{
		if (_LoopDisplayLog != null)
		{
			StopCoroutine(_LoopDisplayLog);
		}

		_LoopDisplayLog = null;
	}

	private IEnumerator LoopDisplayLog()
	{
		// WaitForSeconds uses scaled time, so the log stays up while the game is paused.
		yield return new WaitForSeconds(2f);
		_GroupLog.SetActive(false);
	}

	//-- 2X BATTLE --
	public void UiUpdateWave2xSpeedTime()
	{
		// The cover is hidden on every refresh.
		_Cover2xSpeed.SetActive(false);
		if (ManagerGame.instance.GetWave2xSpeedOption() == 1)
		{
			_Txt2xBattleSpeed.text = "X " + ManagerGame.instance.GetWaveSpeed();
		}
		else
		{
			_Txt2xBattleSpeed.text = "X 1";
		}
	}

	public void OnBtnWave2xSpeed()
	{
		// Each press steps the speed up by one until MAX_TIMESCALE_2X_SPEED, and the next press
		// goes back to 1 and clears the option. With a maximum of 3, the cycle is 1, 2, 3, 1.
		int nowSpeed = ManagerGame.instance.GetWaveSpeed();
		if (nowSpeed >= ManagerGame.instance.MAX_TIMESCALE_2X_SPEED)
		{
			ManagerGame.instance.SetWave2xSpeedOption(0);
			nowSpeed = 1;
			Time.timeScale = 1f;
		}
		else if ( nowSpeed < ManagerGame.instance.MAX_TIMESCALE_2X_SPEED)
		{
			nowSpeed++;
			Time.timeScale = (float)nowSpeed;
			ManagerGame.instance.SetWave2xSpeedOption(1);
		}

		ManagerGame.instance.SetWaveSpeed(nowSpeed);
		UiUpdateWave2xSpeedTime();
	}

	private Coroutine _LoopWave2xSpeedCooltime;
	public void StartLoopWave2xSpeedCooltime()
	{
		StopLoopWave2xSpeedCooltime();

		_LoopWave2xSpeedCooltime = StartCoroutine(LoopWave2xSpeedCooltime());
	}

	public void StopLoopWave2xSpeedCooltime()
	{
		if (_LoopWave2xSpeedCooltime != null)
		{
			StopCoroutine(_LoopWave2xSpeedCooltime);
		}

		_LoopWave2xSpeedCooltime = null;
		// Stopping also puts the time scale back to 1.
		Time.timeScale = 1f;
	}

	private IEnumerator LoopWave2xSpeedCooltime()
	{
		// Counts the saved seconds down in real time, unaffected by the time scale, and stores
		// each tick. A total of 3 runs at maximum speed for about 4 real seconds, counting the
		// first wait.
		int totSec = ManagerGame.instance.GetWave2xSpeedTime ();
		UiUpdateWave2xSpeedTime();
		Time.timeScale = ManagerGame.instance.MAX_TIMESCALE_2X_SPEED;

		yield return new WaitForSecondsRealtime(1f);
		while (totSec > 0)
		{
			totSec--;
			ManagerGame.instance.SetWave2xSpeedTime(totSec);
			UiUpdateWave2xSpeedTime();
			yield return new WaitForSecondsRealtime(1f);
		}

		//-- 기본 1배속으로 끝낸다.
		if ((int)ManagerGame.instance.GetVipLevel () == 0)
		{
			// Only VIP level 0 loses the speed option when the countdown ends, but the time scale
			// returns to 1 in every case.
			ManagerGame.instance.SetWave2xSpeedOption (0);
		}
		UiUpdateWave2xSpeedTime();
		Time.timeScale = 1f;
	}

	//-- Enemy Profile 
	public void UiUpdateEnemyProfile( System.Object param )
	{
		// The panel is shown on every update and never hidden by this class.
		_GroupEnemyProfile.SetActive( true );
		
		EnemyBase enemy = ( EnemyBase )param;
		long nowHp = enemy._EnemyInfo._HP;
		// Negative HP is clamped so the text and slider bottom out at 0.
		if (nowHp < 0)
		{
			nowHp = 0;
		}
		_TxtEnemyLevel.text = "Lv." + enemy._EnemyInfo._EnemyLv;
		_ImgEnemyPic.sprite = StageBossMN.instance._LibEnemy.GetIconEnemy( enemy._EnemyName );
		if (nowHp > 0)
		{
			// Example: 1234 HP out of 5000 shows 24.68%. The "###.##" format prints no leading
			// zero, so 0.5 shows as .5%.
			_TxtEnemyHp.text = ((float)nowHp / (float)enemy._EnemyInfo._MaxHP * 100f).ToString( "###.##" ) + "%";
		}
		else
		{
			_TxtEnemyHp.text = "0%";
		}
		_SliderEnemyHp.minValue = 0;
		_SliderEnemyHp.maxValue = enemy._EnemyInfo._MaxHP;
		_SliderEnemyHp.value = nowHp;
	}

	//-- Popup 
	public void OnBtnPause()
	{
		// The game is paused (time scale 0) before the popup opens.
		StageBossMN.instance.Game_Pause();
		_PopupBossPause.OpenPopup();
	}

	public void OnOpenPopupHeroDead()
	{
		_PopupBossDefeat.OpenPopup();
	}

	public void OnOpenPopupBossEnd()
	{
		_PopupBossResult.OpenPopup();
	}

	public void UiUpdateAutoSkill()
	{
		bool isSkill = ManagerGame.instance.GetBattleAutoSkill();
		if (isSkill == true)
		{
			// The cover is shown exactly when auto skill is off.
			_CoverAutoSkill.SetActive( false );
		}
		else
		{
			_CoverAutoSkill.SetActive( true );
		}
	}

	public void OnBtnAutoSkill()
	{
		bool isSkill = ManagerGame.instance.GetBattleAutoSkill();
		isSkill = !isSkill;

		ManagerGame.instance.SetBattleAutoSkill(isSkill);
		UiUpdateAutoSkill();
	}

	public void OnOpenPopupBonus()
	{
		_PopupBonus.SetActive (true);
		// The bonus popup hides after one real second, even while paused. Each call starts its own
		// untracked coroutine.
		StartCoroutine(LoopBonusDisable());
	}

	private IEnumerator LoopBonusDisable()
	{
		yield return new WaitForSecondsRealtime (1f);
		_PopupBonus.SetActive (false);
	}
}
