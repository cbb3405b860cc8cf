/*
 * Runs one hero unit in an auto-battle: it finds enemies, walks forward until one is in range,
 * loops a basic attack, fires skill projectiles from animation events, and takes damage, heals and
 * gains experience. Unity drives it through Awake, Start, Update and FixedUpdate. The animator
 * state is the shared clock: coroutines poll the current layer-0 state every 0.1 s and move _PS
 * and the animator parameters to match it. Stats live in _HeroInfo, which UpdateHeroInfo rebuilds
 * from level, equipped items, passive skills and artifacts. Changes go out to other listeners
 * through EventManager. Both the Update and FixedUpdate passes do nothing unless the active
 * scene's manager (SceneStageBattle or SceneStageBoss) reports PLAY.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.AI;

/// <summary>
/// Needs an Animator and a HUDInfo on the same GameObject, a scene object named GROUP_ENEMY whose
/// children are the enemies, and a GROUP_HUD_HP object for the health bar; Awake and AttachHud look
/// these up.
/// </summary>
public class HeroBattleMN : MonoBehaviour
{

	/// <summary>
	/// ChangePlayerStatus takes codes 1 to 4 for IDLE, MOVE, ATTACK and DIE, which is each enum
	/// value's position plus one; SKILL has no code and is set only by Anim_SkillAttack.
	/// </summary>
	public enum STATUS
	{
		IDLE,
		MOVE,
		ATTACK,
		SKILL,
		DIE
	}
	/// <summary>
	/// Current behaviour state; the Anim_* helpers and LoopCheckAnimStatus overwrite it, so after
	/// each step it follows the animator rather than the last ChangePlayerStatus call.
	/// </summary>
	public STATUS _PS;
	public bool _IsDie;
	/// <summary>
	/// When true, FixedUpdate leaves an in-range target alone instead of starting the attack loop;
	/// the move branch clears it once the run animation plays.
	/// </summary>
	public bool _IsAttack;
	/// <summary>
	/// Layers the forward raycast in Update may hit when it looks for a new target.
	/// </summary>
	public LayerMask _TargetLayer;
	public bool _IsBattle;

	[Header ("- Config -")]
	public bool _IsAutoAttack = true;
	public int _PlayerType = 1;
	public float _MoveSpeed = 3.0f;
	/// <summary>
	/// Reach in world units: both the engage test and the GROUP_ENEMY scan in FixedUpdate use it.
	/// </summary>
	public float _StopDistance = 1.5f;
	[HideInInspector]
	public string _LastAnimName = string.Empty;

	[Header ("- PREFAB -")]
	public GameObject _PF_SKILL_01;
	public GameObject _PF_SKILL_02;
	public GameObject _PF_SKILL_03;

	[Header ("- ETC-")]
	public Transform _POS_SKILL_FRONT;
	public Transform _POS_SKILL_BOTTOM;

	[Header ("- HERO SKILL ID -")]
	public string[] _ArrSkillId;

	[Header ("- Hero Info -")]
	public DtoHero _HeroInfo;
	[HideInInspector]
	public HUDInfo _HUD;

	[Header ("- TARGET -")]
	public EnemyChildHumanoidNormal _Target;

	private GameObject _GroupEnemy;
	private Vector3 _RaycastPos;
	private Animator _Anim;

	private Coroutine _LoopAutoAttack;
	private Coroutine _LoopAutoRecoverHpMp;

	/// <summary>
	/// These hashes are compared with fullPathHash of layer 0, so they must match the animator's
	/// state names, including the "Base Layer." prefix.
	/// </summary>
	private static int ANIM_STATE_INFO_IDLE = Animator.StringToHash ("Base Layer.IDLE");
	private static int ANIM_STATE_INFO_RUN = Animator.StringToHash ("Base Layer.RUN");
	private static int ANIM_STATE_INFO_BASE_ATTACK_01 = Animator.StringToHash ("Base Layer.BASE_ATTACK");
	private static int ANIM_STATE_INFO_SKILL_ATTACK_01 = Animator.StringToHash ("Base Layer.SKILL_01");
	private static int ANIM_STATE_INFO_SKILL_ATTACK_02 = Animator.StringToHash ("Base Layer.SKILL_02");
	private static int ANIM_STATE_INFO_SKILL_ATTACK_03 = Animator.StringToHash ("Base Layer.SKILL_03");

	void Awake ()
	{
		_Anim = GetComponent<Animator> ();
		_HUD = GetComponent<HUDInfo> ();
		// A fresh DtoHero holding only the player type, so Init_Player can look up the level
		// before UpdateHeroInfo replaces the whole object.
		_HeroInfo = new DtoHero ();
		_HeroInfo._PlayerType = this._PlayerType;

		// Found by name once; the later code reads this object without a null check, so the scene
		// must contain it before the hero wakes.
		_GroupEnemy = GameObject.Find ("GROUP_ENEMY");

		_RaycastPos = this.transform.position;
		_RaycastPos.y += 0.5f;

		// Both handlers are broadcast-style: every living hero receives each experience grant and
		// each heal event.
		EventManager.StartListeningPm1 (EventManager.KEY_HERO_ADD_EXP, AddHeroExp);
		EventManager.StartListeningPm1 (EventManager.KEY_BATTLE_HERO_SKILL_HEAL, BuffSkillHeal);
	}

	void OnDestroy ()
	{
		// Unsubscribing mirrors Awake; any exception during teardown is swallowed so destruction
		// carries on.
		try { 
			EventManager.StopListeningPm1 (EventManager.KEY_HERO_ADD_EXP, AddHeroExp);
			EventManager.StopListeningPm1 (EventManager.KEY_BATTLE_HERO_SKILL_HEAL, BuffSkillHeal);
		} catch (System.Exception e) {
		}
	}

	void Start ()
	{
		StartCoroutine (LoopCheckAnimStatus ());
		// Init_Player ends with ChangePlayerStatus(2), so in the same frame this idle is replaced
		// by MOVE.
		ChangePlayerStatus (1);

		Init_Player ();
	}

	private void Update ()
	{
		// Targeting is paused outside PLAY only in these two scenes; in any other scene the hero
		// keeps acting.
		if (SceneManager.GetActiveScene ().name.Equals ("SceneStageBattle")) {
			if (SceneStageBattleMN.instance._GAME_STATUS != SceneStageBattleMN.GAME_STATUS.PLAY) {
				return;
			}
		} else if (SceneManager.GetActiveScene ().name.Equals ("SceneStageBoss")) {
			if (StageBossMN.instance._GAME_STATUS != StageBossMN.GAME_STATUS.PLAY) {
				return;
			}
		}

		if (this._PS == STATUS.DIE) {
			return;
		}

		// Catches HP that reached zero by a path other than TakeDamage and switches to DIE once.
		if (_PS != STATUS.DIE && _HeroInfo._HP <= 0) {
			ChangePlayerStatus (4);
			return;
		}


		_RaycastPos = this.transform.position;
		_RaycastPos.y += 0.5f;

		// A new target is only looked for when there is none or the current one is dead; a live
		// target is kept even when out of range, and FixedUpdate decides whether to clear it.
		if (_Target == null || (_Target != null && _Target._EnemyBase._ES == EnemyBase.EnemyState.DIE)) {
			RaycastHit hit;
			// Casts 100 units straight ahead from half a unit above the feet; any hit also flags
			// the scene manager as being at war.
			if (Physics.Raycast (_RaycastPos, transform.forward, out hit, 100.0f, _TargetLayer)) {
				if (SceneManager.GetActiveScene ().name.Equals ("SceneStageBattle")) {
					SceneStageBattleMN.instance._IsWar = true;
				} else if (SceneManager.GetActiveScene ().name.Equals ("SceneStageBoss")) {
					StageBossMN.instance._IsWar = true;
				}

				// GetComponent returns null if the hit object lacks this component, which leaves
				// _Target empty and the raycast runs again next frame.
				_Target = hit.transform.gameObject.GetComponent<EnemyChildHumanoidNormal> ();
			}
		}
	}

	void FixedUpdate ()
	{
		// Outside PLAY the attack loop is stopped every physics step and a living hero is held in
		// IDLE.
		if (SceneManager.GetActiveScene ().name.Equals ("SceneStageBattle")) {
			if (SceneStageBattleMN.instance._GAME_STATUS != SceneStageBattleMN.GAME_STATUS.PLAY) {
				StopLoopAutoAttack ();
				if (this._PS != STATUS.DIE) {
					ChangePlayerStatus (1);
				}
				return;
			}
		} else if (SceneManager.GetActiveScene ().name.Equals ("SceneStageBoss")) {
			if (StageBossMN.instance._GAME_STATUS != StageBossMN.GAME_STATUS.PLAY) {
				StopLoopAutoAttack ();
				if (this._PS != STATUS.DIE) {
					ChangePlayerStatus (1);
				}
				return;
			}
		}

		if (this._PS == STATUS.DIE) {
			return;
		}

		Vector3 hitPos = this.transform.position;

		// Formation hold: a non-leader hero idles while the leader moves if its x passes leader.x
		// − (_WarOrderNo − 1). Example: order 3, leader at x 10, the limit is 8; a hero at 8.5
		// stops and one at 7.5 keeps walking. The two nested comparisons test the same inequality.
		if (SceneManager.GetActiveScene ().name.Equals ("SceneStageBattle")) {
			if (SceneStageBattleMN.instance._HeroLeader != null && SceneStageBattleMN.instance._HeroLeader._HeroInfo._PlayerType != this._PlayerType) {
				if (SceneStageBattleMN.instance._HeroLeader._PS == STATUS.MOVE) {
					if (this.transform.position.x + (this._HeroInfo._WarOrderNo - 1) > SceneStageBattleMN.instance._HeroLeader.transform.position.x) {
						if (SceneStageBattleMN.instance._HeroLeader.transform.position.x - (this._HeroInfo._WarOrderNo - 1) < this.transform.position.x) {
							ChangePlayerStatus (1);
							return;
						}
					}
				}
			}
		} else if (SceneManager.GetActiveScene ().name.Equals ("SceneStageBoss")) {
			if (StageBossMN.instance._HeroLeader != null && StageBossMN.instance._HeroLeader._HeroInfo._PlayerType != this._PlayerType) {
				if (StageBossMN.instance._HeroLeader._PS == STATUS.MOVE) {
					if (this.transform.position.x + (this._HeroInfo._WarOrderNo - 1) > StageBossMN.instance._HeroLeader.transform.position.x) {
						if (StageBossMN.instance._HeroLeader.transform.position.x - (this._HeroInfo._WarOrderNo - 1) < this.transform.position.x) {
							ChangePlayerStatus (1);
							return;
						}
					}
				}
			}
		}
			
		// Engage only a target that is alive and within _StopDistance; a dead or distant target
		// falls through to the else branch and is dropped.
		if (_Target != null && Vector3.Distance (this.transform.position, _Target.transform.position) <= this._StopDistance && _Target._EnemyBase._ES != EnemyBase.EnemyState.DIE) {
			if (_IsAttack) {
				return;
			}

			// Starting the attack waits until the animator is in IDLE or RUN, so a clip already
			// playing is not cut off; ChangePlayerStatus(3) ends with Anim_Idle, and the loop's
			// Anim_BaseAttack sets ATTACK again.
			if (_Anim.GetCurrentAnimatorStateInfo (0).fullPathHash == ANIM_STATE_INFO_IDLE || _Anim.GetCurrentAnimatorStateInfo (0).fullPathHash == ANIM_STATE_INFO_RUN) {
				if (this._PS != STATUS.ATTACK) {
					this._PS = STATUS.ATTACK;
					ChangePlayerStatus (3);
				}
			}
		} else {
			// Rescans GROUP_ENEMY and takes the first child in hierarchy order that is alive and
			// in range, not the closest one; if one is found the method returns and the next step
			// engages it.
			_Target = null;

			if (_GroupEnemy.transform.childCount > 0) {
				for (int i = 0; i < _GroupEnemy.transform.childCount; i++) {
					EnemyBase enemyBase = _GroupEnemy.transform.GetChild (i).transform.gameObject.GetComponent<EnemyBase> ();

					if (Vector3.Distance (this.transform.position, _GroupEnemy.transform.GetChild (i).transform.position) <= this._StopDistance && enemyBase._ES != EnemyBase.EnemyState.DIE) {
						_Target = _GroupEnemy.transform.GetChild (i).transform.gameObject.GetComponent<EnemyChildHumanoidNormal> ();
						break;
					}
				}

				if (_Target != null) {
					return;
				}
			}

			// Nothing is in reach, so the attack loop is stopped before the hero starts walking
			// again.
			StopLoopAutoAttack ();

			if (_LastAnimName.Length > 0) {
				if (_LastAnimName.Equals ("BaseAttack")) {
					_Anim.ResetTrigger ("tBaseAttack");
					_LastAnimName = string.Empty;
				}
			}


			/* Move */
			if (_Anim.GetCurrentAnimatorStateInfo (0).fullPathHash == ANIM_STATE_INFO_IDLE) {
				// Only an IDLE animator is switched to running; a hero in an attack or skill clip
				// finishes it first and moves on a later step.
				ChangePlayerStatus (2);
			}

			if ((_Anim.GetCurrentAnimatorStateInfo (0).fullPathHash == ANIM_STATE_INFO_IDLE || _Anim.GetCurrentAnimatorStateInfo (0).fullPathHash == ANIM_STATE_INFO_RUN)) {
				if (_Anim.GetCurrentAnimatorStateInfo (0).fullPathHash == ANIM_STATE_INFO_RUN) {
					_IsAttack = false;

					if (_LastAnimName.Equals ("BaseAttack")) {
						_Anim.ResetTrigger ("tBaseAttack");
						_LastAnimName = string.Empty;
					}

					// Moves along the hero's own forward axis only while the RUN state plays; at a
					// _MoveSpeed of 3 and a 0.02 s step that is 0.06 units per step.
					this.transform.Translate (Vector3.forward * _MoveSpeed * Time.fixedDeltaTime);
				}
			}
		}
	}

	/// <summary>
	/// Call order matters: stats must exist before the HUD reads HP, the regen loop starts from
	/// those stats, and MOVE is set last so the hero starts walking.
	/// </summary>
	public void Init_Player ()
	{
		_HeroInfo._Level = ManagerGame.instance.GetHeroLevel (_HeroInfo._PlayerType);

		UpdateHeroInfo ();

		EventManager.TriggerEventPm1 (EventManager.KEY_HERO_PROFILE_UPDATE, _HeroInfo);

		AttachHud ();
		StartLoopAutoRecoverHpMp ();
		ChangePlayerStatus (2);
	}

	public void UpdateHeroInfo ()
	{
		// GetHeroAttr returns a new object, so the war order number is saved here and copied back,
		// along with the player type.
		int warOrderNo = this._HeroInfo._WarOrderNo;

		_HeroInfo._Level = ManagerGame.instance.GetHeroLevel (_HeroInfo._PlayerType);
		_HeroInfo = LibHero.instance.GetHeroAttr (_PlayerType, _HeroInfo._Level);
		_HeroInfo._PlayerType = _PlayerType;
		_HeroInfo._WarOrderNo = warOrderNo;

		// INVEN INFO
		for (int i = 1; i <= 6; i++) {
			DtoInvenSlot dtoInvenSlot = ManagerGame.instance.GetHeroItemSlot (_HeroInfo._PlayerType, i);

			if (dtoInvenSlot.SlotNo == 0)
				continue;

			LibHero.instance.AddHeroAttr (ref _HeroInfo, dtoInvenSlot.ItemInfo.AttrId1, dtoInvenSlot.ItemInfo.AttrValue1);
			LibHero.instance.AddHeroAttr (ref _HeroInfo, dtoInvenSlot.ItemInfo.AttrId2, dtoInvenSlot.ItemInfo.AttrValue2);
			LibHero.instance.AddHeroAttr (ref _HeroInfo, dtoInvenSlot.ItemInfo.AttrId3, dtoInvenSlot.ItemInfo.AttrValue3);
			LibHero.instance.AddHeroAttr (ref _HeroInfo, dtoInvenSlot.ItemInfo.AttrId4, dtoInvenSlot.ItemInfo.AttrValue4);
			LibHero.instance.AddHeroAttr (ref _HeroInfo, dtoInvenSlot.ItemInfo.AttrId5, dtoInvenSlot.ItemInfo.AttrValue5);
		}

		// SKILL EFFECT
		string skillId = "ID_SKILL_ADD_STR";
		DtoSkill dtoSkill = LibSkill.instance.GetSkillInfo (skillId);
		int skillLevel = ManagerGame.instance.GetSkillLevel (_HeroInfo._PlayerType, skillId);
		dtoSkill.Level = skillLevel;
		long buffValue = dtoSkill.GetSkillBuff (_HeroInfo._PlayerType);
		_HeroInfo._STR += (int)buffValue;

		skillId = "ID_SKILL_ADD_INT";
		dtoSkill = LibSkill.instance.GetSkillInfo (skillId);
		skillLevel = ManagerGame.instance.GetSkillLevel (_HeroInfo._PlayerType, skillId);
		dtoSkill.Level = skillLevel;
		buffValue = dtoSkill.GetSkillBuff (_HeroInfo._PlayerType);
		_HeroInfo._INT += (int)buffValue;

		skillId = "ID_SKILL_ADD_AGT";
		dtoSkill = LibSkill.instance.GetSkillInfo (skillId);
		skillLevel = ManagerGame.instance.GetSkillLevel (_HeroInfo._PlayerType, skillId);
		dtoSkill.Level = skillLevel;
		buffValue = dtoSkill.GetSkillBuff (_HeroInfo._PlayerType);
		_HeroInfo._AGT += (int)buffValue;

		// Artifact buff group 1 is applied before GetHeroAttrReSum and group 2 after it, so moving
		// either call changes which values the re-sum sees.
		LibArtifact.instance.GetHeroBuff (1, ref _HeroInfo);
		LibHero.instance.GetHeroAttrReSum (ref _HeroInfo);
		LibArtifact.instance.GetHeroBuff (2, ref _HeroInfo);

		EventManager.TriggerEventPm1 (EventManager.KEY_HERO_PROFILE_UPDATE, _HeroInfo);
	}

	/// <summary>
	/// The numeric codes are listed at the enum; any other value does nothing.
	/// </summary>
	public void ChangePlayerStatus (int num)
	{
		switch (num) {
		case 1:
			_PS = STATUS.IDLE;
			Anim_Idle ();
			break;
		case 2:
			_PS = STATUS.MOVE;
			_IsBattle = false;
			Anim_Run ();
			break;
		case 3:
			// Anim_Idle, called next, sets _PS back to IDLE, so this branch leaves the hero idle
			// with the attack loop running.
			_IsBattle = true;
			_PS = STATUS.ATTACK;
			Anim_Idle ();
			StartLoopAutoAttack ();
			break;
		case 4:
			_PS = STATUS.DIE;
			_IsDie = true;
			Anim_Die ();
			break;
		}
	}

	void StartLoopAutoAttack ()
	{
		// Stopping first ensures at most one attack loop runs, even when code 3 is requested
		// again.
		StopLoopAutoAttack ();

		_LoopAutoAttack = StartCoroutine (LoopAutoAttack ());
	}

	void StopLoopAutoAttack ()
	{
		if (_LoopAutoAttack != null) {
			StopCoroutine (_LoopAutoAttack);
		}

		_LoopAutoAttack = null;
	}

	/// <summary>
	/// Fires tBaseAttack whenever the animator sits in IDLE, checked every 0.1 s; the attack clip
	/// leaves IDLE, so there is one trigger per return to idle.
	/// </summary>
	IEnumerator LoopAutoAttack ()
	{
		while (true) {
			if (_Anim.GetCurrentAnimatorStateInfo (0).fullPathHash == ANIM_STATE_INFO_IDLE) {
				Anim_BaseAttack ();
			}

			yield return new WaitForSeconds (0.1f);
		}
	}

	/// <summary>
	/// Runs for the object's lifetime and sets _PS back to IDLE whenever the animator has gone back
	/// to its idle state, such as after an attack or skill clip.
	/// </summary>
	IEnumerator LoopCheckAnimStatus ()
	{
		while (true) {
			yield return new WaitForSeconds (0.1f);

			if (_Anim.GetCurrentAnimatorStateInfo (0).fullPathHash == ANIM_STATE_INFO_IDLE) {
				Anim_Idle ();
			}
		}
	}

	void Anim_Idle ()
	{
		_PS = STATUS.IDLE;
		_Anim.SetInteger ("fRun", 0);
	}

	void Anim_Run ()
	{
		_Anim.SetInteger ("fRun", 1);
		_PS = STATUS.MOVE;
	}

	void Anim_Die ()
	{
		_Anim.SetTrigger ("tDie");
		_PS = STATUS.DIE;
		_Anim.SetInteger ("fRun", 0);
	}

	void Anim_Getup ()
	{
		_Anim.SetTrigger ("tGetup");
	}

	/// <summary>
	/// fRun 0 stops the run blend, and the name is kept so FixedUpdate can clear an unused trigger
	/// when it switches to moving.
	/// </summary>
	void Anim_BaseAttack ()
	{
		_Anim.SetTrigger ("tBaseAttack");
		_PS = STATUS.ATTACK;
		_Anim.SetInteger ("fRun", 0);
		_LastAnimName = "BaseAttack";
	}

	/// <summary>
	/// Unknown skill numbers fire no trigger but still set SKILL and stop running.
	/// </summary>
	public void Anim_SkillAttack (int skillNo)
	{
		switch (skillNo) {
		case 1:
			_Anim.SetTrigger ("tSkillAttack01");
			_LastAnimName = "SkillAttack01";
			break;
		case 2:
			_Anim.SetTrigger ("tSkillAttack02");
			_LastAnimName = "SkillAttack02";
			break;
		case 3:
			_Anim.SetTrigger ("tSkillAttack03");
			_LastAnimName = "SkillAttack03";
			break;
		}

		_PS = STATUS.SKILL;
		_Anim.SetInteger ("fRun", 0);
	}

	void AttachHud ()
	{
		GameObject hud = ObjectPoolMN.instance.Get_PF_HUD ();
		hud.transform.position = new Vector3 (0, 100, 0);
		hud.AddComponent<HUDFollowObject> ();
		hud.GetComponent<HUDFollowObject> ().setOffset (_HUD._Offset);
		hud.GetComponent<HUDFollowObject> ().setTarget (this.transform);
		hud.transform.parent = GameObject.Find ("GROUP_HUD_HP").transform;
		hud.transform.localRotation = Quaternion.Euler (0f, 0f, 0f);

		_HUD.SetColor (Color.green);

		_HUD.setHUD (hud);
		_HUD.setHealth (_HeroInfo._HP);
		_HUD.ShowHideSprite (true);
	}

	//BASE_ATTACK
	public void AnimEventAttack (string actionName)
	{
		if (actionName.Equals ("BASE_ATTACK")) {
			// DtoBullet is built with type 1 for the basic attack and 3 for the skills.
			DtoBullet dtoBullet = new DtoBullet (1, _HeroInfo._ATK, IsAttackCritical ());

			if (dtoBullet._IsCritical) {
				dtoBullet._Damage = GetCriticalDamage (dtoBullet._Damage);
			}

			// Types 3 and 1 fire a projectile; every other type hits in melee: each living
			// EnemyBase under GROUP_ENEMY within 3 units receives TakeDamageOk with the same
			// bullet.
			if (_PlayerType == 3) {
				ManagerGame.instance.AudioPlayOneShot (ManagerGame.instance._SoundEffects [4]);

				GameObject obj = Instantiate (ObjectPoolMN.instance._PF_BULLET_ARROW, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
				obj.transform.SetParent (_POS_SKILL_FRONT);
				obj.transform.localRotation = Quaternion.Euler (0, 0, 0);
				obj.transform.localPosition = new Vector3 (0, 0, 0);
				obj.SendMessage ("SetBullet", dtoBullet);

				obj.transform.SetParent (null);
			} else if (_PlayerType == 1) {
				ManagerGame.instance.AudioPlayOneShot (ManagerGame.instance._SoundEffects [4]);

				GameObject obj = Instantiate (ObjectPoolMN.instance._PF_BUULET_STORM_HAMMER, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
				obj.transform.SetParent (_POS_SKILL_FRONT);
				obj.transform.localRotation = Quaternion.Euler (0, 0, 0);
				obj.transform.localPosition = new Vector3 (0, 0, 0);
				obj.SendMessage ("SetBullet", dtoBullet);

				obj.transform.SetParent (null);
			} else {
				ManagerGame.instance.AudioPlayOneShot (ManagerGame.instance._SoundEffects [2]);

				int enemyCnt = this._GroupEnemy.transform.childCount;

				if (enemyCnt > 0) {
					foreach (EnemyBase enemyBase in this._GroupEnemy.transform.GetComponentsInChildren<EnemyBase> ()) {
						if (enemyBase._ES != EnemyBase.EnemyState.DIE && Vector3.Distance (enemyBase.gameObject.transform.position, this.transform.position) < 3.0f) {
							enemyBase.gameObject.SendMessage ("TakeDamageOk", dtoBullet);
						}
					}
				}
			}
		} else if (actionName.Equals ("SKILL_03")) {
			DtoBullet dtoBullet = new DtoBullet (3, _HeroInfo._ATK, IsAttackCritical ());
			// Skill damage is scaled from ATK through the skill ID at index 2, and the critical
			// multiplier is applied after that.
			dtoBullet._Damage = LibSkill.instance.GetSkillDamage (_PlayerType, _ArrSkillId [2], dtoBullet._Damage);

			if (dtoBullet._IsCritical) {
				dtoBullet._Damage = GetCriticalDamage (dtoBullet._Damage);
			}

			// With enemies present, types 1, 4 and 5 start a meteor per enemy and type 3 an arrow
			// per enemy. Those coroutines build their own non-critical bullet, so the roll above
			// only reaches the single fallback shot fired when the group is empty.
			if (_PlayerType == 1 || _PlayerType == 4 || _PlayerType == 5) {
				List<Transform> lstEnemy = new List<Transform> ();

				if (this._GroupEnemy.transform.childCount > 0) {
					for (int i = 0; i < this._GroupEnemy.transform.childCount; i++) {
						lstEnemy.Add (this._GroupEnemy.transform.GetChild (i));
					}
				}

				if (lstEnemy.Count > 0) {
					StartCoroutine (LoopMeteorAttack (lstEnemy));
				} else {
					GameObject obj = Instantiate (_PF_SKILL_01, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
					obj.transform.SetParent (_POS_SKILL_FRONT);
					obj.transform.localPosition = new Vector3 (0, 5, -5);
					obj.SendMessage ("SetBullet", dtoBullet);
					obj.SendMessage ("FireProjectile", _POS_SKILL_BOTTOM);
					obj.transform.SetParent (null);
				}
			} else if (_PlayerType == 2) {
				GameObject obj = Instantiate (_PF_SKILL_03, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
				obj.transform.SetParent (_POS_SKILL_FRONT);
				obj.transform.localPosition = new Vector3 (0, -0.89f, 0.5f);
				obj.SendMessage ("SetBullet", dtoBullet);
				obj.transform.SetParent (null);

				obj.SendMessage ("Init", _POS_SKILL_BOTTOM.transform);
			} else if (_PlayerType == 3) {
				List<Transform> lstEnemy = new List<Transform> ();

				if (this._GroupEnemy.transform.childCount > 0) {
					for (int i = 0; i < this._GroupEnemy.transform.childCount; i++) {
						lstEnemy.Add (this._GroupEnemy.transform.GetChild (i));
					}
				}

				if (lstEnemy.Count > 0) {
					StartCoroutine (LoopFireArrowRain (lstEnemy));
				} else {
					GameObject obj = Instantiate (_PF_SKILL_03, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
					obj.transform.SetParent (_POS_SKILL_FRONT);
					obj.transform.localPosition = new Vector3 (0, 5.0f, 0);
					obj.SendMessage ("SetBullet", dtoBullet);
					obj.SendMessage ("FireProjectile", _POS_SKILL_BOTTOM);
					obj.transform.SetParent (null);
				}
			}
		} else if (actionName.Equals ("SKILL_02")) {
			DtoBullet dtoBullet = new DtoBullet (3, _HeroInfo._ATK, IsAttackCritical ());
			dtoBullet._Damage = LibSkill.instance.GetSkillDamage (_PlayerType, _ArrSkillId [1], dtoBullet._Damage);

			if (dtoBullet._IsCritical) {
				dtoBullet._Damage = GetCriticalDamage (dtoBullet._Damage);
			}

			if (_PlayerType == 1 || _PlayerType == 4 || _PlayerType == 5) {
				List<Transform> lstEnemy = new List<Transform> ();

				if (this._GroupEnemy.transform.childCount > 0) {
					for (int i = 0; i < this._GroupEnemy.transform.childCount; i++) {
						lstEnemy.Add (this._GroupEnemy.transform.GetChild (i));
					}
				}

				if (lstEnemy.Count > 0) {
					StartCoroutine (LoopLightningStormAttack (lstEnemy));
				} else {
					GameObject obj = Instantiate (_PF_SKILL_02, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
					obj.transform.SetParent (_POS_SKILL_FRONT);
					obj.transform.localPosition = new Vector3 (0, 0, 0);
					obj.SendMessage ("SetBullet", dtoBullet);
					obj.SendMessage ("Init", _POS_SKILL_BOTTOM.position);
					obj.transform.SetParent (null);
				}
			} else if (_PlayerType == 2) {
				GameObject obj = Instantiate (_PF_SKILL_02, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
				obj.transform.SetParent (_POS_SKILL_FRONT);
				obj.transform.localPosition = new Vector3 (0, -0.89f, 1.5f);
				obj.SendMessage ("SetBullet", dtoBullet);
				obj.transform.SetParent (null);
			} else if (_PlayerType == 3) {
				// Type 3 fires three projectiles from these local offsets, all sharing one bullet
				// object.
				Vector3[] vecArr = new Vector3[] {
					new Vector3 (0.0f, 0.1f, 0.0f),
					new Vector3 (0.0f, -0.1f, 0.5f),
					new Vector3 (0.0f, -0.3f, 0.0f),
				};

				for (int i = 0; i < 3; i++) {
					GameObject obj = Instantiate (_PF_SKILL_02, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
					obj.transform.SetParent (_POS_SKILL_FRONT);
					obj.transform.localRotation = Quaternion.Euler (0, 0, 0);
					obj.transform.localPosition = vecArr [i];
					obj.SendMessage ("SetBullet", dtoBullet);
					obj.transform.SetParent (null);
				}
			}
		} else if (actionName.Equals ("SKILL_01")) {
			DtoBullet dtoBullet = new DtoBullet (3, _HeroInfo._ATK, IsAttackCritical ());
			dtoBullet._Damage = LibSkill.instance.GetSkillDamage (_PlayerType, _ArrSkillId [0], dtoBullet._Damage);

			if (dtoBullet._IsCritical) {
				dtoBullet._Damage = GetCriticalDamage (dtoBullet._Damage);
			}

			if (_PlayerType == 1 || _PlayerType == 4 || _PlayerType == 5) {
				// With a base of 0, GetSkillDamage gives the heal amount; it is broadcast, and
				// every listening hero's BuffSkillHeal reads it as a percentage of max HP and MP.
				long healValue = LibSkill.instance.GetSkillDamage (_PlayerType, _ArrSkillId [0], 0);

				EventManager.TriggerEventPm1 (EventManager.KEY_BATTLE_HERO_SKILL_HEAL, healValue);
			} else if (_PlayerType == 2) {
				GameObject obj = Instantiate (_PF_SKILL_01, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
				obj.transform.SetParent (_POS_SKILL_FRONT);
				obj.transform.localPosition = new Vector3 (0, 0.5f, 2);
				obj.transform.rotation = Quaternion.Euler (0, 0, 0);
				obj.SendMessage ("SetBullet", dtoBullet);
				obj.transform.SetParent (null);
			} else if (_PlayerType == 3) {
				GameObject obj = Instantiate (_PF_SKILL_01, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
				obj.transform.SetParent (_POS_SKILL_FRONT);
				obj.transform.localRotation = Quaternion.Euler (0, 0, 0);
				obj.transform.localPosition = new Vector3 (0, 0.3f, 0);
				obj.SendMessage ("SetBullet", dtoBullet);
				obj.transform.SetParent (null);
			}
		}
	}

	/// <summary>
	/// The target list is taken once, when the skill fires; destroyed entries are skipped, and an
	/// error while spawning one strike is swallowed so the rest still fire, 0.2 s apart.
	/// </summary>
	IEnumerator LoopLightningStormAttack (List<Transform> lst)
	{
		DtoBullet dtoBullet = new DtoBullet (3, _HeroInfo._ATK, false);
		dtoBullet._Damage = LibSkill.instance.GetSkillDamage (_PlayerType, _ArrSkillId [1], dtoBullet._Damage);

		for (int i = 0; i < lst.Count; i++) {
			if (lst [i] == null) {
				continue;
			}
			try { 
				GameObject obj = Instantiate (_PF_SKILL_02, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
				obj.transform.SetParent (_POS_SKILL_FRONT);
				obj.transform.localPosition = new Vector3 (0, 5.0f, 0);
				obj.SendMessage ("SetBullet", dtoBullet);
				obj.SendMessage ("Init", lst [i].position);
				obj.transform.SetParent (null);
			} catch (System.Exception e) {
			}

			yield return new WaitForSeconds (0.2f);
		}
	}

	/// <summary>
	/// One meteor per listed enemy, 0.2 s apart, aimed at that enemy's transform.
	/// </summary>
	IEnumerator LoopMeteorAttack (List<Transform> lst)
	{
		DtoBullet dtoBullet = new DtoBullet (3, _HeroInfo._ATK, false);
		dtoBullet._Damage = LibSkill.instance.GetSkillDamage (_PlayerType, _ArrSkillId [2], dtoBullet._Damage);

		for (int i = 0; i < lst.Count; i++) {
			GameObject obj = Instantiate (_PF_SKILL_01, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
			obj.transform.SetParent (_POS_SKILL_FRONT);
			obj.transform.localPosition = new Vector3 (0, 5, -5);
			obj.SendMessage ("SetBullet", dtoBullet);
			obj.SendMessage ("FireProjectile", lst [i]);
			obj.transform.SetParent (null);

			yield return new WaitForSeconds (0.2f);
		}
	}

	IEnumerator LoopFireArrowRain (List<Transform> lst)
	{
		DtoBullet dtoBullet = new DtoBullet (3, _HeroInfo._ATK, false);
		dtoBullet._Damage = LibSkill.instance.GetSkillDamage (_PlayerType, _ArrSkillId [2], dtoBullet._Damage);

		for (int i = 0; i < lst.Count; i++) {
			// The arrow is spawned at world (0, 7, z) and then set to the same numbers as a local
			// position under _POS_SKILL_FRONT, so its final place is relative to the hero, using
			// the target's z.
			GameObject obj = Instantiate (_PF_SKILL_03, new Vector3 (0, 7.0f, lst [i].position.z), _POS_SKILL_FRONT.rotation);
			obj.transform.SetParent (_POS_SKILL_FRONT);
			obj.transform.localPosition = new Vector3 (0, 7.0f, lst [i].position.z);
			obj.SendMessage ("SetBullet", dtoBullet);
			obj.SendMessage ("FireProjectile", lst [i]);
			obj.transform.SetParent (null);

			yield return new WaitForSeconds (0.1f);
		}
	}

	public void AnimEvent2 (int num)
	{
	}

	/// <summary>
	/// Ignored once dead. Defence is subtracted flat and the result clamped at zero. In
	/// SceneStageBattle both difficulty branches subtract full DEF; elsewhere DEF/5 is used.
	/// Example: 120 damage and DEF 50 gives 70 in battle and 110 elsewhere.
	/// </summary>
	public void TakeDamage (long damage)
	{
		if (_PS == STATUS.DIE || _HeroInfo._HP <= 0) {
			return;
		}

		long hitDef = 0;

		if (_HeroInfo._DEF > 0) {
			hitDef = _HeroInfo._DEF / 5;
		}

		if (SceneManager.GetActiveScene ().name.Equals ("SceneStageBattle")) {
			if (SceneStageBattleMN.instance._Stage.Difficult > 5) {
				hitDef = _HeroInfo._DEF;
			} else {
				hitDef = _HeroInfo._DEF;
			}
		} else if (SceneManager.GetActiveScene ().name.Equals ("SceneStageBoss")) {
			
		}

		long value = damage - hitDef;

		if (value < 0) {
			value = 0;
		}

		_HeroInfo._HP -= value;
		_HUD.DamageProcess (value);

		// On death HP is clamped to 0, and the collider is disabled so enemy bullets stop
		// triggering. Regen stops, and listeners receive a profile update and KEY_HERO_DIE.
		if (_HeroInfo._HP <= 0) {
			_HeroInfo._HP = 0;
			_HUD.ShowHideSprite (false);
			GetComponent<BoxCollider> ().enabled = false;
			ChangePlayerStatus (4);
			StopLoopAutoRecoverHpMp ();

			EventManager.TriggerEventPm1 (EventManager.KEY_HERO_PROFILE_UPDATE, _HeroInfo);
			EventManager.TriggerEventPm1 (EventManager.KEY_HERO_DIE, _HeroInfo);
		} else {
			GameObject obj = Instantiate (ObjectPoolMN.instance._PF_EFF_DAMAGE_ALLY, Vector3.zero, Quaternion.identity);
			obj.transform.position = new Vector3 (this.transform.position.x, this.transform.position.y + 1, this.transform.position.z);
			Destroy (obj, 2.0f);
		}

		EventManager.TriggerEventPm1 (EventManager.KEY_HERO_PROFILE_UPDATE, _HeroInfo);
	}

	/// <summary>
	/// param must be a boxed long percentage. Example: MaxHP 1000 and 20 heals 200; at 900 HP the
	/// result is capped at 1000. MP is restored the same way but has no HUD update.
	/// </summary>
	public void BuffSkillHeal (object param)
	{
		if (_PS == STATUS.DIE || _HeroInfo._HP <= 0) {
			return;
		}

		long effectValue = (long)param;

		GameObject obj = ObjectPoolMN.instance.GET_PF_SKILL_LIGHT_HEAL ();
		obj.transform.parent = this.transform;
		obj.transform.localPosition = new Vector3 (0, 0.5f, 0);

		long healValue = _HeroInfo._MaxHP * effectValue / 100L;

		if ((_HeroInfo._HP + healValue) > _HeroInfo._MaxHP) {
			_HeroInfo._HP = _HeroInfo._MaxHP;
		} else {
			_HeroInfo._HP += healValue;
		}
			
		_HUD._Health = _HeroInfo._HP;
		_HUD.UpdateHealthBar ();

		healValue = _HeroInfo._MaxMP * effectValue / 100L;

		if ((_HeroInfo._MP + healValue) > _HeroInfo._MaxMP) {
			_HeroInfo._MP = _HeroInfo._MaxMP;
		} else {
			_HeroInfo._MP += healValue;
		}

		EventManager.TriggerEventPm1 (EventManager.KEY_HERO_PROFILE_UPDATE, _HeroInfo);
	}

	public void AddHeroExp (object param)
	{
		if (_PS == STATUS.DIE || _HeroInfo._HP <= 0) {
			return;
		}

		// param must be a boxed ulong, or the cast throws. Each level-up grants one skill point,
		// rebuilds stats, resets the HUD to MaxHP and may raise the scene's top hero level.
		ulong heroExp = (ulong)param;

		bool isLevelUp = LibHero.instance.AddHeroExp (_HeroInfo._PlayerType, heroExp);

		if (isLevelUp) {
			ManagerGame.instance.AddHeroSkillPoint (_PlayerType, 1);

			//PF_EFF_LEVEL_UP
			GameObject obj = Instantiate (ObjectPoolMN.instance._PF_EFF_LEVEL_UP, this.transform.position, Quaternion.identity);
			obj.transform.SetParent (transform);

			UpdateHeroInfo ();

			_HUD.setHealth (_HeroInfo._MaxHP);

			if (SceneManager.GetActiveScene ().name.Equals ("SceneStageBattle")) {
				if (_HeroInfo._Level > SceneStageBattleMN.instance._HeroTopLevel) {
					SceneStageBattleMN.instance._HeroTopLevel = _HeroInfo._Level;
				}
			} else if (SceneManager.GetActiveScene ().name.Equals ("SceneStageBoss")) {
				if (_HeroInfo._Level > StageBossMN.instance._HeroTopLevel) {
					StageBossMN.instance._HeroTopLevel = _HeroInfo._Level;
				}
			}
		}
	}

	void OnTriggerEnter (Collider other)
	{
		// Hits from objects tagged T_ENEMY_BULLET; they must carry SkillDamage. Bullets of weapon
		// type 3 are not destroyed here and stay in the scene.
		if (other.CompareTag ("T_ENEMY_BULLET")) {
			SkillDamage skillDamage = other.gameObject.GetComponent<SkillDamage> ();
			TakeDamage (skillDamage._BulletInfo._Damage);

			if (skillDamage._BulletInfo._WeaponType != 3) {
				Destroy (other.gameObject);
			}
		}
	}

	public void StartLoopAutoRecoverHpMp ()
	{
		StopLoopAutoRecoverHpMp ();

		_LoopAutoRecoverHpMp = StartCoroutine (LoopAutoRecoverHpMp ());
	}

	public void StopLoopAutoRecoverHpMp ()
	{
		if (_LoopAutoRecoverHpMp != null) {
			StopCoroutine (_LoopAutoRecoverHpMp);
		}

		_LoopAutoRecoverHpMp = null;
	}

	/// <summary>
	/// Adds 1 HP and 1 MP per second while there is room below the maximums, and ends by itself
	/// once the hero dies or HP reaches 0.
	/// </summary>
	IEnumerator LoopAutoRecoverHpMp ()
	{
		while (_PS != STATUS.DIE && _HeroInfo._HP > 0) {
			if ((_HeroInfo._HP + 1) <= _HeroInfo._MaxHP) {
				_HeroInfo._HP += 1;
				_HUD.AddHpPoint (1);
			}

			if ((_HeroInfo._MP + 1) <= _HeroInfo._MaxMP) {
				_HeroInfo._MP += 1;
			}

			EventManager.TriggerEventPm1 (EventManager.KEY_HERO_PROFILE_UPDATE, _HeroInfo);

			yield return new WaitForSeconds (1.0f);
		}
	}

	bool IsAttackCritical ()
	{
		bool IsCritical = false;
		// Roll in [0.1, 100]; a _CriticalPercent of 25 crits on about a quarter of rolls, and 0
		// never crits.
		float random = Random.Range (0.1f, 100f);

		if (random <= _HeroInfo._CriticalPercent) {
			IsCritical = true;
		}

		return IsCritical;
	}

	long GetCriticalDamage (long damage)
	{
		// Adds _CriticalDamage percent using integer division. Example: 333 damage at 50 gives 333
		// + 16650/100 = 333 + 166 = 499.
		return damage + damage * _HeroInfo._CriticalDamage / 100;
	}
}
