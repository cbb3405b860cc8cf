/*
 * Inspector entry of LibHero._ArrHeroList, one per hero type: the village and battle prefabs, the
 * icon and portrait, and the hero's skill ids with their icons (same order).
 */
using UnityEngine;

[System.Serializable]
public class DtoHeroList
{
    public GameObject _HeroMain;        // 마을 프리팹
    public GameObject _HeroWar;         // 전투 프리팹
    public Sprite _IconHero;
    public Sprite _PicHero;
    public string[] _ArrSkillId;
    public Sprite[] _ArrSkillIcon;
}
