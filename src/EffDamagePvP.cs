/*
 * Floating PvP damage number: Init places the effect over the boss and its text at the hitting
 * side's text position, shows the damage (critical hits in the critical colour) and removes it
 * after _LifeTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

//===============================================================
// EffDamagePvP
//===============================================================
public class EffDamagePvP : MonoBehaviour {
    [Header("- UI -")]
    public Text _TxtDamage;

    [Header("- CONFIG -")]
    public float _LifeTime = 1.0f;
    public Color _ColorNormal = Color.white;
    public Color _ColorCritical = Color.red;

    //===============================================================
    public void Init(Vector3 pos, long damage, Vector3 textPos, bool isCritical) {
        transform.position = pos;
        _TxtDamage.transform.position = textPos;
        _TxtDamage.text = damage.ToString();
        _TxtDamage.color = isCritical ? _ColorCritical : _ColorNormal;

        Destroy(gameObject, _LifeTime);
    }
}
