/*
 * Shows one intro item: Init picks the tk2d sprite named by the item id, then DotTweenMN moves the
 * object up by 30 over a random 1.5 to 2.2 seconds, and the completion callback destroys it.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class AnimIntroItem : MonoBehaviour
{

    [Header("- Config -")]
    public string _ItemId = string.Empty;

    private tk2dSprite _Sprite;

    public void Init(string itemId)
    {
        _ItemId = itemId;

        tk2dSprite sprTmp = GetComponent<tk2dSprite>();
        int spId = sprTmp.GetSpriteIdByName(_ItemId);
        sprTmp.SetSprite(spId);

        Anim();
    }

    public void Anim()
    {
        AnimCallBack1();
    }

    public void AnimCallBack1()
    {
        DotTweenMN.instance.AnimMoveUp(transform, 30.0f, UnityEngine.Random.Range(1.5f, 2.2f), AnimCallback2);
    }

    public void AnimCallback2()
    {
        Destroy(gameObject);
    }
}
