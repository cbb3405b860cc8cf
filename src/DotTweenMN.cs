/*
 * The project's small tween helper (what DOTween would do). AnimMoveUp moves a transform up by a
 * distance over a duration in a coroutine, then calls the callback.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

//===============================================================
// DotTweenMN
//===============================================================
public class DotTweenMN : MonoBehaviour {
    public static DotTweenMN instance = null;

    //===============================================================
    void Awake() {
        instance = this;
    }

    //===============================================================
    // MOVE UP
    //===============================================================
    public void AnimMoveUp(Transform target, float distance, float duration, TweenCallback cb) {
        StartCoroutine(LoopMoveUp(target, distance, duration, cb));
    }

    IEnumerator LoopMoveUp(Transform target, float distance, float duration, TweenCallback cb) {
        Vector3 posStart = target.position;
        Vector3 posEnd = posStart + Vector3.up * distance;
        float nowTime = 0f;

        while (nowTime < duration) {
            nowTime += Time.deltaTime;
            target.position = Vector3.Lerp(posStart, posEnd, nowTime / duration);
            yield return null;

            // 대상이 먼저 사라졌으면 끝낸다.
            if (target == null) {
                yield break;
            }
        }

        target.position = posEnd;
        if (cb != null) {
            cb();
        }
    }
}
