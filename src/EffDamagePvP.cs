/*
 * Floating PvP damage number: an EffDamage whose text stands at the hitting side's text position.
 */
using UnityEngine;

//===============================================================
// EffDamagePvP
//===============================================================
public class EffDamagePvP : EffDamage {
    //===============================================================
    public void Init(Vector3 pos, long damage, Vector3 textPos, bool isCritical) {
        Init(pos, damage, isCritical);
        _TxtDamage.transform.position = textPos;
    }
}
