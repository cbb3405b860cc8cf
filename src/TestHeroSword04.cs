/*
 * Animator-driven test hero with a sword. After Start, two 0.1-second polling coroutines run: one
 * fires a base attack whenever the animator sits in IDLE and auto attack is on, the other resets
 * status and the run blend back to idle. Button numbers map to the animation helpers, which set
 * triggers and record _PS and _LastAnimName. Animation events then call AnimEventAttack to spawn
 * the skill prefab under the front transform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestHeroSword04 : MonoBehaviour
{
    public enum STATUS
    {
        IDLE,
        MOVE,
        ATTACK,
        SKILL,
        DIE,
    }
    /// <summary>
    /// Set by the animation helpers. It returns to IDLE only when LoopCheckAnimStatus sees the
    /// animator in its IDLE state.
    /// </summary>
    public STATUS _PS;

    /// <summary>
    /// Compared with fullPathHash, so each name must match the full state path, including the layer
    /// prefix.
    /// </summary>
    private static int ANIM_STATE_INFO_IDLE           = Animator.StringToHash("Base Layer.IDLE");
    private static int ANIM_STATE_INFO_RUN            = Animator.StringToHash("Base Layer.RUN");
    private static int ANIM_STATE_INFO_BASE_ATTACK_01 = Animator.StringToHash("Base Layer.BASE_ATTACK");
    private static int ANIM_STATE_INFO_SKILL_ATTACK_01= Animator.StringToHash("Base Layer.SKILL_01");
    private static int ANIM_STATE_INFO_SKILL_ATTACK_02 = Animator.StringToHash("Base Layer.SKILL_02");
    private static int ANIM_STATE_INFO_SKILL_ATTACK_03 = Animator.StringToHash("Base Layer.SKILL_03");

    // SKILL PREFAB
    [Header("- PREFAB -")]
    public GameObject _PF_SKILL_01;
    public GameObject _PF_SKILL_02;
    public GameObject _PF_SKILL_03;

    // ETC
    [Header("- ETC-")]
    public Transform _POS_SKILL_FRONT;   
    public GameObject _Target;

    // CONFIGURATION
    private Animator _Anim;
    [Header("- Config -")]
    public bool _IsAutoAttack = true;    
    /// <summary>
    /// Records which attack trigger was fired last.
    /// </summary>
    string _LastAnimName = string.Empty;


    #region  CALLED UNITY
    private void Awake()
    {
        _Anim = GetComponent<Animator>();
    }

    // Use this for initialization
    void Start()
    {
        // Both loops read _Anim, so they must start after Awake has fetched the Animator
        // component.
        StartCoroutine(LoopCheckAnimStatus());      
        StartCoroutine(LoopAutoAttack());
    }

    // Update is called once per frame
    void Update()
    {
    }
    #endregion

    IEnumerator LoopAutoAttack()
    {
        while(true)
        {
            // Reads only layer 0. Setting _IsAutoAttack to false stops new base attacks but leaves
            // the loop running.
            if (_IsAutoAttack && _Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == ANIM_STATE_INFO_IDLE)
            {                
                Anim_BaseAttack();
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator LoopCheckAnimStatus()
    {
        while (true)
        {
            // Waits before checking, so the first check happens about 0.1 seconds after Start.
            yield return new WaitForSeconds(0.1f);

            // When an attack or skill finishes and the animator is back in IDLE, this clears the
            // status and the run blend.
            if(_Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == ANIM_STATE_INFO_IDLE)
            {
                Anim_Idle();
            }            
        }
    }
    

    #region CONTROL ANIM
    void Anim_Idle()
    {
        _PS = STATUS.IDLE;
        _Anim.SetFloat("fRun", 0);
    }
    void Anim_Run()
    {
        _Anim.SetFloat("fRun", 1);
        _PS = STATUS.MOVE;
    }
    void Anim_Die()
    {
        _Anim.SetTrigger("tDie");
        _PS = STATUS.DIE;
        _Anim.SetFloat("fRun", 0);
    }
    void Anim_Getup()
    {
        _Anim.SetTrigger("tGetup");
    }
    void Anim_BaseAttack()
    {        
        _Anim.SetTrigger("tBaseAttack");
        _PS = STATUS.ATTACK;
        _Anim.SetFloat("fRun", 0);

        _LastAnimName = "BaseAttack";
    }

    /// <summary>
    /// A skillNo outside 1 to 3 fires no trigger, but the status still becomes SKILL and running
    /// stops.
    /// </summary>
    void Anim_SkillAttack(int skillNo)
    {
        if (skillNo == 1)
        {
            _Anim.SetTrigger("tSkillAttack01");
            _LastAnimName = "SkillAttack01";
        }
        else if(skillNo == 2)
        {
            _Anim.SetTrigger("tSkillAttack02");
            _LastAnimName = "SkillAttack02";
        }
        else if(skillNo == 3)
        {
            _Anim.SetTrigger("tSkillAttack03");
            _LastAnimName = "SkillAttack03";
        }

        _PS = STATUS.SKILL;
        _Anim.SetFloat("fRun", 0);
    }
    #endregion

    #region ANIM_EVENT_FUNCTION
    /// <summary>
    /// 버트튼 클릭
    /// </summary>
    public void OnBtnClick(int no)
    {
        // Numbers outside 1 to 8 do nothing.
        switch (no)
        {
            case 1: Anim_Idle(); break;
            case 2: Anim_Run(); break;
            case 3: Anim_Die(); break;
            case 4: Anim_Getup(); break;
            case 5: Anim_BaseAttack(); break;

            case 6: Anim_SkillAttack(1); break;
            case 7: Anim_SkillAttack(2); break;
            case 8: Anim_SkillAttack(3); break;
        }
    }

    /// <summary>
    /// ANIM_EVENT에 공격 지점에 추가한다.
    /// </summary>
    public void AnimEventAttack(string actionName)
    {
        if (_LastAnimName.Equals("BaseAttack") && actionName.Equals("BASE_ATTACK"))
        {
        }

        // Each branch spawns its prefab at the front transform's pose and parents it there so it
        // follows the hero. It then overrides the local offset in the parent's space. Only
        // SKILL_03 is handed the target.
        if (actionName.Equals("SKILL_03"))
        {
            GameObject clone = Instantiate(_PF_SKILL_03, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
            clone.transform.SetParent(_POS_SKILL_FRONT);
            clone.transform.localPosition = new Vector3(0, -0.89f, 0.5f);
            // SendMessage calls any Init method on the clone's components. By default it logs an
            // error if no component has one.
            clone.SendMessage("Init", _Target.transform);
            return;
        }

        if (actionName.Equals("SKILL_02"))
        {
            GameObject clone = Instantiate(_PF_SKILL_02, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
            clone.transform.SetParent(_POS_SKILL_FRONT);
            // Same vertical offset as SKILL_03, but it sits one unit further forward.
            clone.transform.localPosition = new Vector3(0, -0.89f, 1.5f);
            return;
        }

        if (actionName.Equals("SKILL_01"))
        {
            GameObject clone = Instantiate(_PF_SKILL_01, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
            clone.transform.SetParent(_POS_SKILL_FRONT);
            // This skill sits higher than the other two, with no return because it is the last
            // check.
            clone.transform.localPosition = new Vector3(0, -0.5f, 1.5f);
        }        
    }

    public void AnimEvent2(int num)
    {
    }    
     
    #endregion
}
