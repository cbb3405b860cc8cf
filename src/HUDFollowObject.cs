/*
 * Keeps a HUD object (HP bar, hero profile) over its target: every frame it moves to the target's
 * position plus the offset. Added at runtime to HP bars, or carried by the hero-profile prefab
 * (SendMessage "setTarget").
 */
using UnityEngine;

//===============================================================
// HUDFollowObject
//===============================================================
public class HUDFollowObject : MonoBehaviour {
    [Header("- CONFIG -")]
    public Vector3 _Offset = Vector3.zero;

    private Transform _Target = null;

    //===============================================================
    void LateUpdate() {
        Follow();
    }

    //===============================================================
    public void setOffset(Vector3 offset) {
        _Offset = offset;
    }

    public void setTarget(Transform target) {
        _Target = target;
        Follow();
    }

    void Follow() {
        if (_Target == null) {
            return;
        }

        transform.position = _Target.position + _Offset;
    }
}
