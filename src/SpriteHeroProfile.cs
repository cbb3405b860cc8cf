/*
 * Profile shown over a village hero: InitProfile writes the hero's level and ATK. The prefab also
 * carries a HUDFollowObject, which takes the hero from SendMessage("setTarget").
 */
using UnityEngine;
using UnityEngine.UI;

//===============================================================
// SpriteHeroProfile
//===============================================================
public class SpriteHeroProfile : MonoBehaviour {
    [Header("- UI -")]
    public Text _TxtLevel;
    public Text _TxtAtk;

    //===============================================================
    public void InitProfile(int level, long atk) {
        _TxtLevel.text = "Lv." + level;
        _TxtAtk.text = atk.ToString();
    }
}
