/*
 * Damage carried by a bullet or skill prefab. The shooter sends SetBullet with a DtoBullet, and
 * whoever is hit reads _BulletInfo in OnTriggerEnter.
 */
using UnityEngine;

//===============================================================
// SkillDamage
//===============================================================
public class SkillDamage : MonoBehaviour {
    [HideInInspector]
    public DtoBullet _BulletInfo;

    //===============================================================
    public void SetBullet(DtoBullet bullet) {
        _BulletInfo = bullet;
    }
}
