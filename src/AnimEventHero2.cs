/*
 * Adds animation events to the clips of this object's Animator controller at startup, using the
 * configured list. It then forwards incoming event calls to other scripts on the same GameObject
 * by message. Awake creates the clip-name lookup before Init reads it, so Init must not run any
 * earlier.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimEventHero2 : MonoBehaviour
{

    #region 일반변수

    [Header("- Animation Event -")]
    public DtoAnimEvent[] _AnimEvents;              //애니메이션 이벤트 스트링값
    public DtoAnimSkillEvent[] _AnimSkillEvents;    //애니메이션 이벤트 스킬값

    private Animator _Anim;                         //애니메이션
    private Dictionary<string, int> _DicAnimClip;   //애님이벤트 딕셔너리

    #endregion


    #region 유니티 함수
    // Use this for initialization
    void Awake()
    {
        _Anim = GetComponent<Animator>();
        _DicAnimClip = new Dictionary<string, int>();

        Init();
    }
    #endregion

    #region 일반함수

    /// <summary>
    /// 초기화
    /// </summary>
    void Init()
    {
        //애님 이벤트 영웅
        //키값은 클립이름
        int iLen = _Anim.runtimeAnimatorController.animationClips.Length;
        // Maps each clip name to its first index in the controller's clip array; a repeated clip
        // name keeps the earlier index.
        for (int i = 0; i < iLen; i++)
        {
            if (!_DicAnimClip.ContainsKey(_Anim.runtimeAnimatorController.animationClips[i].name))
            {
                _DicAnimClip.Add(_Anim.runtimeAnimatorController.animationClips[i].name, i);
            }
        }

        //기본공격
        iLen = _AnimEvents.Length;
        for (int i = 0; i < iLen; ++i)
        {
            // Every ClipName in _AnimEvents must match a clip in the controller, otherwise this
            // lookup throws and the entries after it are not added.
            int key = _DicAnimClip[_AnimEvents[i].ClipName];
            AnimationClip clip = _Anim.runtimeAnimatorController.animationClips[key];

            // A clip that already has any event is skipped, so if two entries name the same clip,
            // only the first one's event is added.
            if (clip.events.Length > 0)
                continue;

            AnimationEvent animEvent = new AnimationEvent();
            animEvent.stringParameter = _AnimEvents[i].ActionName;
            animEvent.time = _AnimEvents[i].EventTime;
            animEvent.functionName = _AnimEvents[i].FuncName;
            clip.AddEvent(animEvent);
        }
    }


    //각각의 공격 이벤트
    public void AnimEvent(int actionName)
    {
        try
        {
            // SendMessage calls AnimEventAttack on every script of this GameObject; any exception
            // that reaches here is caught and dropped.
            this.gameObject.SendMessage("AnimEventAttack", actionName);
        }
        catch (System.Exception e)
        {
        }

    }
    /// <summary>
    /// Same forwarding as AnimEvent, but the call goes to AnimEventBuff.
    /// </summary>
    public void AnimEvent2(int num)
    {
        try
        {
            this.gameObject.SendMessage("AnimEventBuff", num);
        }
        catch (System.Exception e)
        {
        }
    }
#endregion
}
