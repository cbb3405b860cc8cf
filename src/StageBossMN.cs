/*
 * Runs a boss-battle scene. Start calls Game_Init, which spawns three heroes from the saved
 * lineup, averages their luck and artifact bonuses, and loads the background, then moves through
 * Game_Start to Game_Play and schedules WAVE_START five seconds later. WAVE_START has EnemyBossGen
 * call the boss and starts LoopWarCheck, which polls every 0.1 s for a win (GROUP_ENEMY has no
 * children), a loss (no hero alive) and automatic skill use. A win goes through WAVE_RESULT, which
 * advances boss levels and either chains the next boss or opens the end popup. EventManager
 * callbacks for enemy deaths and hero deaths adjust rewards, move the cameras and can end the
 * game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class StageBossMN : MonoBehaviour 
{
	//--------------------------------------------------------------------------------
	// VARIABLES 
	//--------------------------------------------------------------------------------
	[HideInInspector]
	public LibEnemy _LibEnemy;
	[HideInInspector]
	public LibSkill _LibSkill;
	[HideInInspector]
	public LibItemDB _LibItemDB;
	[HideInInspector]
	public LibHero _LibHero;
	[HideInInspector]
	public LibArtifact _LibArtifact;

	/// <summary>
	/// Assigned in Awake. StageBossUI reaches _LibEnemy and Game_Pause through it.
	/// </summary>
	public static StageBossMN instance = null;

	[Header("- CONFIG -")]
	public bool _IsBossCall = false;
	public int _HeroTopLevel = 0;
	/// <summary>
	/// Sum of the three heroes' _LUK, reduced to an integer average in Game_Init.
	/// </summary>
	public int _HeroTotLuckey = 0;
	public int _HeroTotAddGold = 0;
	public long _HeroTotAddExp = 0;

	/// <summary>
	/// Boss currently being fought, read from ManagerGame in Game_Start and incremented in
	/// WAVE_RESULT when chaining.
	/// </summary>
	public int _CallBossNo = 0;
	public enum GAME_STATUS
	{
		INIT = 0,
		START,
		PLAY,
		PAUSE,
		RESUME,
		END,
	}

	[Header("- Camera Follow Player -")]
	public Camera[] _ArrFollowCamera;
	public HeroBattleMN _HeroLeader;
	public GameObject[] _Player;
	public PlayerSkillGroup[] _ArrPlayerSkillGroup;
	/// <summary>
	/// Spawn position for each lineup slot. Game_Init reads indices 0 to 2, so the array needs at
	/// least three entries.
	/// </summary>
	public Vector3[] _ArrPosPlayer = new Vector3[] {new Vector3(-16.9f, 0f, 3f), new Vector3(-18.5f, 0f, 1.3f), new Vector3(-20f, 0f, 2f)};
	/// <summary>
	/// First lineup slot whose hero has _PlayerType 1, or -1 if there is none. LoopWarCheck fires
	/// skill 0 of this hero when any living hero is at half HP or lower.
	/// </summary>
	private int _HeroType1StartMemberNo = -1;

	[Header("- Prefab -")]
	public GameObject _FP_HUD;
	public GameObject _GROUP_ENV;
	public GAME_STATUS _GAME_STATUS = GAME_STATUS.INIT;
	public bool _IsWar = false;

	[HideInInspector]
	public StageBossUI _UI;
	/// <summary>
	/// Handle to the running LoopWarCheck so StopLoopWarCheck can end it before a restart or a
	/// result.
	/// </summary>
	private Coroutine _LoopWarCheck;


	/// <summary>
	/// Parent of the spawned enemies. A child count of zero is treated as every enemy cleared.
	/// </summary>
	private GameObject _GroupEnemy;

	[Header("- BGM -")]
	public AudioClip[] _BGMs;

	//--------------------------------------------------------------------------------
	// UNITY FUNCTION 
	//--------------------------------------------------------------------------------
	void Awake()
	{
		instance = this;

		_GroupEnemy = GameObject.Find("GROUP_ENEMY");
		_UI = GetComponent<StageBossUI>();
		_LibEnemy = GetComponentInChildren<LibEnemy>();
		_LibSkill = GetComponentInChildren<LibSkill>();
		_LibItemDB = GetComponentInChildren<LibItemDB>();
		_LibHero = GetComponentInChildren<LibHero>();
		_LibArtifact = GetComponentInChildren<LibArtifact>();
		
		// Both subscriptions are removed again in OnDestroy.
		EventManager.StartListeningPm1( EventManager.KEY_ENEMY_DIE_CHECK, OnEventCheckEnemyKill );
		EventManager.StartListeningPm1( EventManager.KEY_HERO_DIE, CheckGameOver );
	}

	void OnDestroy()
	{
		try
		{
			EventManager.StopListeningPm1( EventManager.KEY_ENEMY_DIE_CHECK, OnEventCheckEnemyKill );
			EventManager.StopListeningPm1( EventManager.KEY_HERO_DIE, CheckGameOver );
		}
		catch( Exception ex )
		{
		}
	}

	void Start()
	{
		// _BGMs must hold at least one clip.
		ManagerGame.instance.AudioPlayBGM( _BGMs[0] );

		Game_Init();
		// Invoke runs on scaled time, so the cameras are aimed at slot 0 one second of game time
		// after Start.
		Invoke("SetCameraFollow", 1f);
	}

	void Update()
	{
		// The pause is reached only while in PLAY, so pressing again while already paused does
		// nothing.
		if( Application.platform == RuntimePlatform.Android && Input.GetKeyDown( KeyCode.Escape ) )
		{
			if( _GAME_STATUS == GAME_STATUS.PLAY )
			{
				if( _UI != null )
				{
					_UI.OnBtnPause();
				}
			}
		}
	}

	void FixedUpdate()
	{
		if( _GAME_STATUS == GAME_STATUS.PLAY )
		{
			if( _IsWar )
			{
				if( _GroupEnemy.transform.childCount == 0 )
				{
					_IsWar = false;
				}
			}
		}
	}

	//--------------------------------------------------------------------------------
	// GAME FUNCTION 
	//--------------------------------------------------------------------------------
	private void Game_Init()
	{
		_GAME_STATUS = GAME_STATUS.INIT;
		_HeroTotLuckey = 0;

		// Exactly three slots. GetHeroStartWar takes a 1-based slot and returns a 1-based hero
		// number, which is why _ArrHeroList is indexed with startNumber - 1. _Player and
		// _ArrPlayerSkillGroup also need at least three entries.
		for( int i = 0; i < 3; ++ i )
		{
			int startNumber = ManagerGame.instance.GetHeroStartWar( ( i + 1 ) );
			_Player[i] = GameObject.Instantiate( _LibHero._ArrHeroList[startNumber - 1]._HeroWar );
			_Player[i].transform.position = _ArrPosPlayer[i];
			HeroBattleMN hero = _Player[i].GetComponent<HeroBattleMN>();
			// The 1-based order number is what StageBossUI subtracts 1 from to choose which
			// profile widgets a DtoHero updates.
			hero._HeroInfo._WarOrderNo = (i + 1);
			_HeroTotLuckey += (int)hero._HeroInfo._LUK;

			_ArrPlayerSkillGroup[i]._Player = hero;
			_ArrPlayerSkillGroup[i].Init();

			Sprite spr = _LibHero._ArrHeroList[startNumber - 1]._IconHero;
			_UI.UiUpdateHeroPic(( i + 1 ), spr);

			if( i == 0 )
			{
				_HeroLeader = hero;
			}

			// _HeroTopLevel starts at its field value of 0 and is not reset here.
			if( hero._HeroInfo._Level > _HeroTopLevel )
			{
				_HeroTopLevel = hero._HeroInfo._Level;
			}

			if( _HeroType1StartMemberNo == -1 && hero._PlayerType == 1 )
			{
				_HeroType1StartMemberNo = i;
			}

			// Check total gold and exp artifact
			for( int ii = 1; ii <= 6; ii++ )
			{
				// Item slots 1 to 6 of hero startNumber are scanned, and SlotNo 0 marks an empty
				// slot. Because of the else-if chains, only the first of AttrId1 to AttrId5 equal
				// to ATTR_009 is added, and likewise for ATTR_010. The int cast truncates, so an
				// AttrValue2 of 12.7 adds 12.
				DtoInvenSlot artifactSlot = ManagerGame.instance.GetHeroItemSlot (startNumber, ii);
				if (artifactSlot.SlotNo == 0)
					continue;

				if (artifactSlot.ItemInfo.AttrId1.Equals("ATTR_009"))
				{
					_HeroTotAddGold += (int)artifactSlot.ItemInfo.AttrValue1;
				}
				else if (artifactSlot.ItemInfo.AttrId2.Equals("ATTR_009"))
				{
					_HeroTotAddGold += (int)artifactSlot.ItemInfo.AttrValue2;
				}
				else if (artifactSlot.ItemInfo.AttrId3.Equals("ATTR_009"))
				{
					_HeroTotAddGold += (int)artifactSlot.ItemInfo.AttrValue3;
				}
				else if (artifactSlot.ItemInfo.AttrId4.Equals("ATTR_009"))
				{
					_HeroTotAddGold += (int)artifactSlot.ItemInfo.AttrValue4;
				}
				else if (artifactSlot.ItemInfo.AttrId5.Equals("ATTR_009"))
				{
					_HeroTotAddGold += (int)artifactSlot.ItemInfo.AttrValue5;
				}

				if (artifactSlot.ItemInfo.AttrId1.Equals("ATTR_010"))
				{
					_HeroTotAddExp += (int)artifactSlot.ItemInfo.AttrValue1;
				}
				else if (artifactSlot.ItemInfo.AttrId2.Equals("ATTR_010"))
				{
					_HeroTotAddExp += (int)artifactSlot.ItemInfo.AttrValue2;
				}
				else if (artifactSlot.ItemInfo.AttrId3.Equals("ATTR_010"))
				{
					_HeroTotAddExp += (int)artifactSlot.ItemInfo.AttrValue3;
				}
				else if (artifactSlot.ItemInfo.AttrId4.Equals("ATTR_010"))
				{
					_HeroTotAddExp += (int)artifactSlot.ItemInfo.AttrValue4;
				}
				else if (artifactSlot.ItemInfo.AttrId5.Equals("ATTR_010"))
				{
					_HeroTotAddExp += (int)artifactSlot.ItemInfo.AttrValue5;
				}
			}
		}

		// Integer average over three heroes. For example, 10 + 0 + 6 gives 5, and 16 also gives 5.
		// A total of zero or less is left as is.
		if (_HeroTotAddGold > 0)
		{
			_HeroTotAddGold = _HeroTotAddGold / 3;
		}

		if (_HeroTotAddExp > 0)
		{
			_HeroTotAddExp = _HeroTotAddExp / 3;
		}

		if (_HeroTotLuckey > 0)
		{
			_HeroTotLuckey = _HeroTotLuckey / 3;
		}

        //-- 스테이지 백그라운드 
        string bgName = string.Format( "RES_STAGE_{0:00}_{1:00}_{2:00}", 0, 1, 1 );
		// The format string gives Stage/RES_STAGE_00_01_01. If that resource is missing,
		// Resources.Load returns null and Instantiate throws.
		GameObject instBg = GameObject.Instantiate(Resources.Load("Stage/" + bgName, typeof(GameObject))) as GameObject;
		instBg.transform.SetParent( _GROUP_ENV.transform );
		instBg.transform.localPosition = new Vector3(0f, 0f, 0f);

		// Speed is reset to 1 first and raised to the saved wave speed only when the speed option
		// is 1.
		Time.timeScale = 1f;
		_UI.UiUpdateWave2xSpeedTime();
		if (ManagerGame.instance.GetWave2xSpeedOption () == 1)
		{
			Time.timeScale = (float)ManagerGame.instance.GetWaveSpeed ();
		}

		_UI.UiUpdateAutoSkill();

		Game_Start();
	}

	private void Game_Start()
	{
		_GAME_STATUS = GAME_STATUS.START;
		_CallBossNo = ManagerGame.instance.GetBossWarBossNo();

		// The state passes through START straight into PLAY. The five-second Invoke runs on scaled
		// time, so at speed 2 the boss arrives after about 2.5 real seconds.
		Game_Play();
		Invoke("WAVE_START", 5f);
	}

	private void Game_Play()
	{
		_GAME_STATUS = GAME_STATUS.PLAY;
	}

	public void Game_Pause()
	{
		_GAME_STATUS = GAME_STATUS.PAUSE;
		// A time scale of 0 also freezes WaitForSeconds and pending Invokes, so LoopWarCheck and
		// any scheduled WAVE_START stall while paused.
		Time.timeScale = 0f;
	}

	public void Game_Resume()
	{
		// RESUME lasts only until Game_Play below sets PLAY again.
		_GAME_STATUS = GAME_STATUS.RESUME;
		if (ManagerGame.instance.GetWave2xSpeedOption () == 1)
		{
			Time.timeScale = (float)ManagerGame.instance.GetWaveSpeed();
		}
		else
		{
			Time.timeScale = 1f;
		}
		_UI.UiUpdateAutoSkill();

		Game_Play();
	}

	private void Game_End(bool isSuccess)
	{
		// With END set, LoopWarCheck leaves its loop at its next condition check.
		_GAME_STATUS = GAME_STATUS.END;

		_UI.OnOpenPopupHeroDead();
	}

	//--------------------------------------------------------------------------------
	// FUNCTION 
	//--------------------------------------------------------------------------------
	public void WAVE_START()
	{
		// _IsWar is raised only after the boss call, and the check loop is restarted each time a
		// boss starts.
		EnemyBossGen.instance.OnBossCallByStage( _CallBossNo );
		_IsWar = true;

		StartLoopWarCheck();
	}

	private Coroutine _LoopWaveResult;
	private void StartLoopWaveResult()
	{
		// Stopping first leaves at most one pending result coroutine.
		StopLoopWaveResult();
		_LoopWaveResult = StartCoroutine(CallWaveResult());
	}

	private void StopLoopWaveResult()
	{
		if (_LoopWaveResult != null)
		{
			StopCoroutine(_LoopWaveResult);
		}

		_LoopWaveResult = null;
	}

	private IEnumerator CallWaveResult()
	{
		yield return new WaitForSeconds(0.3f);
		WAVE_RESULT();
	}

	private void WAVE_RESULT()
	{
		// WAVE_RESULT is reached both from CallWaveResult and from OnEventCheckEnemyKill. Stopping
		// the check loop here ends its win, loss and auto-skill polling for this boss.
		StopLoopWarCheck();
		_IsWar = false;

		//-- 루비 획득 5개 이벤트 레벨이벤트 땜시롱
		ManagerGame.instance.AddRuby (5);

		//-- PopupBonus
		_UI.OnOpenPopupBonus();

		//-- 도전하는 다음 단계가 아직 오픈이 안되어있다면 오픈 시킨다.
		int callBossLevel = ManagerGame.instance.GetBossLevel(_CallBossNo);
		// On a first clear (level 1), the next boss is unlocked at level 1 if it exists and is
		// still locked at level 0. Example: boss 2 at level 1 and boss 3 at level 0 gives boss 3
		// level 1, and boss 2 then becomes level 2.
		if (callBossLevel == 1 && _CallBossNo < ManagerGame.instance.MAX_BOSS_WAR_COUNT && ManagerGame.instance.GetBossLevel(_CallBossNo + 1) == 0)
		{
			ManagerGame.instance.SetBossLevel(_CallBossNo + 1, 1);
		}

		//-- 현재 도달한 최고 레벨을 저장 해주고
		callBossLevel++;
		// The increment comes after the unlock check, so that check sees the level from before
		// this clear.
		ManagerGame.instance.SetBossLevel(_CallBossNo, callBossLevel);

		//-- 보스 쿨타임
		ManagerGame.instance.SetSecBossCooltime(_CallBossNo, ManagerGame.instance.MAX_SEC_BOSS_COOLTIME );

		// When chaining, _CallBossNo is incremented before its cooltime is read. If that cooltime
		// is over, the next boss starts after 2 s of game time, and the popup and camera release
		// below are skipped. Otherwise the flow falls through with _CallBossNo already advanced.
		if( _CallBossNo < ManagerGame.instance.MAX_BOSS_WAR_COUNT )
		{
			_CallBossNo++;
			int cooltime = ManagerGame.instance.GetSecBossCooltime(_CallBossNo);
			if( cooltime <= 0 )
			{
				Invoke("WAVE_START", 2f);
				return;
			}
		}
		
		//-- Open popup boss end 
		_UI.OnOpenPopupBossEnd();

		//-- 보스 처치한 경우에는 카메라가 캐릭터 팔로우 안함..
		_ArrFollowCamera[0].transform.gameObject.GetComponent<CameraFollow>().target = null;
		// _ArrFollowCamera needs at least two entries here and in SetCameraFollow.
		_ArrFollowCamera[1].transform.gameObject.GetComponent<CameraFollow>().target = null;
	}

	//-- Warfunction 
	private void StartLoopWarCheck()
	{
		StopLoopWarCheck();
		_LoopWarCheck = StartCoroutine(LoopWarCheck());
	}

	private void StopLoopWarCheck()
	{
		if (_LoopWarCheck != null)
		{
			StopCoroutine(_LoopWarCheck);
		}

		_LoopWarCheck = null;
	}

	private IEnumerator LoopWarCheck()
	{
		// The timer starts just under its limit, so the first auto-skill attempt comes after about
		// five 0.1 s ticks.
		float maxAutoSkillCool = 5f;
		float nowAutoSkillCool = 4.5f;
		// The chosen caster persists across ticks, and -1 means a new one is picked on the next
		// attempt.
		int useSkillHeroNo = -1;
		while (_GAME_STATUS != GAME_STATUS.END)
		{
			if( _IsWar )
			{
				//-- 현재 전장에 등장한 몬스터가 하나도 없으면 승리한 것으로 인식 한다.
				if( _GroupEnemy.transform.childCount == 0 )
				{
					// Lowering _IsWar makes later ticks skip this block. The rest of this tick
					// still runs, and the auto-skill branch is skipped because it also checks
					// _IsWar. WAVE_RESULT follows 0.3 s later.
					_IsWar = false;
					StartLoopWaveResult();
				}

				//-- 현재 전장에 등장한 주인공이 모두 죽었다면 전투 패배로 처리
				bool isAllHeroDead = true;
				// A hero counts as alive only if its _PS is not DIE and its HP is above 0. One
				// survivor is enough to break out of the loop.
				for( int i = 0; i < _Player.Length; ++ i )
				{
					HeroBattleMN hero = _Player[i].GetComponent<HeroBattleMN>();
					if( hero._PS != HeroBattleMN.STATUS.DIE && hero._HeroInfo._HP > 0 )
					{
						isAllHeroDead = false;
						break;
					}
				}

				if( isAllHeroDead )
				{
					Game_End( false );
				}

				// Added once per 0.1 s tick, matching the wait at the end of the loop.
				nowAutoSkillCool += 0.1f;
				if (nowAutoSkillCool >= maxAutoSkillCool)
				{
					bool isAutoSkill = ManagerGame.instance.GetBattleAutoSkill();
					if (isAutoSkill == true && isAllHeroDead == false && _IsWar)
					{
						//-- 죽지 않은 서포터 케릭터들만 리스트에 담는당.
						List<int> listNoDieHeroNo = new List<int>();
						bool isCheckBattle = false;
						bool isLowHp = false;
						// Only living heroes are collected. isLowHp is set when any of them is at
						// half of MaxHP or lower, while isCheckBattle is set by any hero with
						// _IsBattle, dead or alive.
						for (int i = 0; i < 3; i++)
						{
							HeroBattleMN hero = _Player [i].GetComponent<HeroBattleMN> ();
							if (hero._PS != HeroBattleMN.STATUS.DIE && hero._HeroInfo._HP > 0) 
							{
								listNoDieHeroNo.Add (i);
								if (hero._HeroInfo._HP <= (hero._HeroInfo._MaxHP / 2))
								{
									isLowHp = true;
								}
							}

							if (hero._IsBattle == true)
							{
								isCheckBattle = true;
							}
						}
						if (listNoDieHeroNo.Count > 0 && isCheckBattle == true)
						{
							//-- 첫번째 회전땐 누가 스킬을 쓸지 정할수 있도록 체크.
							if( useSkillHeroNo == -1 )
							{
								// Random.Range with int arguments excludes the maximum, so this
								// picks one of the living slots.
								useSkillHeroNo = listNoDieHeroNo[UnityEngine.Random.Range(0, listNoDieHeroNo.Count)];
							}

							//-- 어떤 스킬일지.
							int skillNo = UnityEngine.Random.Range(0, 3);

							//-- 히어로 타입1이 살아있는 경우만 
							if (_HeroType1StartMemberNo > -1 && _Player[_HeroType1StartMemberNo].GetComponent<HeroBattleMN>()._HeroInfo._HP > 0 && isLowHp == true)
							{
								// The type-1 hero casts skill 0 whenever someone is low. It is
								// cleared as the chosen caster if it was chosen, but a different
								// chosen hero can still cast in the same tick. A random skillNo
								// from 0 to 2 was drawn just before.
								_ArrPlayerSkillGroup[_HeroType1StartMemberNo]._TagSkills [0].OnBtnAction ();
								nowAutoSkillCool = 0f;
								if (_HeroType1StartMemberNo == useSkillHeroNo)
								{
									useSkillHeroNo = -1;
								}
							}

							if (useSkillHeroNo > -1)
							{
								HeroBattleMN hero = _Player[useSkillHeroNo].GetComponent<HeroBattleMN> ();
                                // A dead chosen hero, or one short of mana for skillNo, is
                                // dropped. The timer is not reset, so the attempt repeats on the
                                // next tick with a new pick. A hero in a state other than MOVE or
                                // ATTACK stays chosen and is retried the same way.
                                if (hero._PS == HeroBattleMN.STATUS.DIE || hero._HeroInfo._HP <= 0 || hero._HeroInfo._MP < _ArrPlayerSkillGroup[useSkillHeroNo]._TagSkills[skillNo]._SkillInfo.Mana) 
								{
									//-- 다음 두명이 커버한다. 
									useSkillHeroNo = -1;
								}
								//-- 스킬 쓸수 있는 상태라면 스킬 쓰게 하고
								else if (hero._PS == HeroBattleMN.STATUS.MOVE || hero._PS == HeroBattleMN.STATUS.ATTACK)
								{
									//-- Hero Type 1 은 0번째 스킬에 쓸 마나를 남겨둘 수 없으면 스킬을 쓰지 않는다.
									if( useSkillHeroNo == _HeroType1StartMemberNo && hero._HeroInfo._MP - _ArrPlayerSkillGroup[useSkillHeroNo]._TagSkills[0]._SkillInfo.Mana < _ArrPlayerSkillGroup[useSkillHeroNo]._TagSkills[skillNo]._SkillInfo.Mana )
									{
										// Keeps mana for skill 0. Example: MP 50, skill 0 costing
										// 20 and the chosen skill costing 40 gives 30, which is
										// less than 40, so nothing is cast.
										useSkillHeroNo = -1;
									}
									else
									{
										_ArrPlayerSkillGroup[useSkillHeroNo]._TagSkills [skillNo].OnBtnAction ();
										nowAutoSkillCool = 0f;
										useSkillHeroNo = -1;
									}
								}
							}
						}
					}
				}
			}

			yield return new WaitForSeconds(0.1f);
		}
	}

	//-- Public 
	public GameObject Get_PF_HUD()
	{
		// Each call creates a new instance, which the caller owns.
		return GameObject.Instantiate( _FP_HUD );
	}

	public void SceneLoad()
	{
		// Reloads the current scene from scratch.
		string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		UnityEngine.SceneManagement.SceneManager.LoadScene( sceneName , UnityEngine.SceneManagement.LoadSceneMode.Single);
	}

	
	public void OpenPopupBonus( int bonusDiffLv )
	{
	}

	public void SceneMain()
	{
		ManagerGame.instance.SetNowStageLevel("");
		ManagerGame.instance.SetNextSceneName( ManagerGame.SCENE_MAIN );
		// The target scene is stored first, and then the loading scene is opened.
		ManagerGame.instance.SceneLoad( ManagerGame.SCENE_LOADING );
	}

	public void SceneBattle()
	{
		ManagerGame.instance.SetNextSceneName(ManagerGame.SCENE_BATTLE);
		ManagerGame.instance.SceneLoad(ManagerGame.SCENE_LOADING);
	}

	private void SetCameraFollow()
	{
		_ArrFollowCamera[0].transform.gameObject.GetComponent<CameraFollow>().SetTarget(_Player[0].transform);
		_ArrFollowCamera[1].transform.gameObject.GetComponent<CameraFollow>().SetTarget(_Player[0].transform);
	}

	public void OnEventCheckEnemyKill( System.Object param )
	{
		// param must be a DtoEnemy, or the cast throws InvalidCastException.
		DtoEnemy dto = ( DtoEnemy )param;
		//엔티팩트 아이템 추가 (골드)
		int addGold = (int)_LibArtifact.GetEtcBuff (0);
		addGold += _HeroTotAddGold;
		if (addGold > 0)
		{
			// Gold gets a percentage bonus. Example: 200 gold with addGold 15 becomes 200 + 30 =
			// 230, and the long cast truncates any fraction.
			dto._EnemyGold += (long)((float)dto._EnemyGold * ((float)addGold / 100f));
		}

		int addExp = (int)_LibArtifact.GetEtcBuff (1);
		addExp += (int)_HeroTotAddExp;
		if (addExp > 0)
		{
			// Unlike gold, experience gets a flat bonus: 100 with addExp 7 becomes 107.
			dto._EnemyExp += (ulong)addExp;
		}
		//전장 한 사이클이 끝났는지 체크
		if (_IsWar && _GroupEnemy.transform.childCount <= 0)
		{
			// Runs only while _IsWar is set. WAVE_RESULT lowers the flag, so later kill events do
			// not repeat the result for the same boss.
			WAVE_RESULT();
		}
	}

	public void CheckGameOver(System.Object param)
	{
		DtoHero dto = (DtoHero)param;

		bool isGameOver = true;
		// The first surviving hero in slot order becomes the leader and the target of both
		// cameras.
		for (int i = 0; i < _Player.Length; ++i)
		{
			HeroBattleMN hero = _Player[i].GetComponent<HeroBattleMN>();
			if (hero._PS != HeroBattleMN.STATUS.DIE && hero._HeroInfo._HP > 0)
			{
				_ArrFollowCamera[0].transform.gameObject.GetComponent<CameraFollow>().SetTarget(_Player[i].transform);
				_ArrFollowCamera[1].transform.gameObject.GetComponent<CameraFollow>().SetTarget(_Player[i].transform);

				isGameOver = false;
				_HeroLeader = hero;
				break;
			}
		}

		if (isGameOver)
		{
			// Game_End opens the defeat popup and sets END, which also ends LoopWarCheck.
			Game_End(false);
		}
	}
}
