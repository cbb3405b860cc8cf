/*
 * At startup, maps each clip name in the Animator's runtime controller to its index and attaches
 * the animation events listed in _AnimEvents to the named clips. When a clip fires one of those
 * events, the int parameter reaches AnimEvent or AnimEvent2, which forward it by SendMessage to
 * AnimEventAttack or AnimEventBuff on the same GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AnimEventHero : MonoBehaviour
{
	//--------------------------------------------------------------------------------
	// VARIABLES 
	//--------------------------------------------------------------------------------

	[Header("- Animation Event -")]
	public DtoAnimEvent[] _AnimEvents;
	public DtoAnimSkillEvent[] _AnimSkillEvents;

	private Animator	_Anim;
	private Dictionary< string, int > _DicAnimClip;

	//--------------------------------------------------------------------------------
	// UNITY FUNCTION 
	//--------------------------------------------------------------------------------
	void Awake()
	{
		_Anim = GetComponent<Animator>();
		_DicAnimClip = new Dictionary<string, int>();

		Init();
	}

	void Init()
	{
		int cntRuntimeAnimatorControllerClips = _Anim.runtimeAnimatorController.animationClips.Length;
		for( int i = 0; i < cntRuntimeAnimatorControllerClips; ++ i )
		{
			// TryAdd keeps the first index when two clips share a name, so a duplicate name always
			// resolves to its earliest clip.
			_DicAnimClip.TryAdd( _Anim.runtimeAnimatorController.animationClips[i].name, i );
		}

		int cntAnimEvents = _AnimEvents.Length;
		for( int i = 0; i < cntAnimEvents; ++ i )
		{
			// The dictionary indexer throws KeyNotFoundException if ClipName matches no clip in
			// the controller.
			int idx = _DicAnimClip[_AnimEvents[i].ClipName];
			AnimationClip animClip = _Anim.runtimeAnimatorController.animationClips[idx];

			// Once an event has been added, the clip is no longer empty, so a later entry naming
			// the same clip is skipped and each clip receives at most one event from this loop.
			if( animClip.events.Length > 0 )
				continue;

			AnimationEvent animEvent = new AnimationEvent();
			animEvent.intParameter = _AnimEvents[i].ParamNum;
			animEvent.time = _AnimEvents[i].EventTime;
			animEvent.functionName = _AnimEvents[i].FuncName;

			animClip.AddEvent(animEvent);
		}
	}

	public void AnimEvent(int num)
	{
		try
		{
			// SendMessage calls the named method on every MonoBehaviour attached to this
			// GameObject.
			gameObject.SendMessage("AnimEventAttack", num);
		}
		catch (Exception e)
		{
		}
	}

	public void AnimEvent2(int num)
	{
		try
		{
			gameObject.SendMessage ("AnimEventBuff", num);
		}
		catch (Exception e)
		{

		}
	}
}
