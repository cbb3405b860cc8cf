/*
 * Floating gold text over a killed enemy: Init places it, shows "+gold" and removes it after
 * _LifeTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

//===============================================================
// EffGold
//===============================================================
public class EffGold : MonoBehaviour {
    [Header("- UI -")]
    public Text _TxtGold;

    [Header("- CONFIG -")]
    public float _LifeTime = 1.0f;

    //===============================================================
    public void Init(Vector3 pos, long gold) {
        transform.position = pos;
        _TxtGold.text = "+" + gold.ToString();

        Destroy(gameObject, _LifeTime);
    }
}
