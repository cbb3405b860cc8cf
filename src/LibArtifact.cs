using System;
using System.Collections.Generic;
using UnityEngine;

public class LibArtifact : MonoBehaviour
{
    // TYPE
    // CD_AT_001(용사 - STR)
    // CD_AT_002(사제 - INT)
    // CD_AT_003(레인저 - AGT)
    // CD_AT_004(용사 - HP)
    // CD_AT_005(사제 - MP)
    // CD_AT_006(레인저 - LUK)
    // CD_AT_007(레인저 - ATK)
    // CD_AT_008(사제 - CP)
    // CD_AT_009(용사 - CD)
    // CD_AT_010(용사 - HP%)
    // CD_AT_011(사제 - MP%)
    // CD_BF_001(공포)
    // CD_BF_002(공포 무시)

    [Header("- ICon -")]
    public Sprite[] _ArrIcon;

    // Data.
    [HideInInspector]
    public Dictionary<string, DtoArtifact> _Data = new Dictionary<string, DtoArtifact>();
    [HideInInspector]
    public Dictionary<string, Sprite> _DataIcons = new Dictionary<string, Sprite>();
    public static LibArtifact instance = null;

    private string[] _ArrHeroBuff =
    {
        "CD_AT_001" , "CD_AT_002", "CD_AT_003", "CD_AT_008", "CD_AT_009",
        "CD_AT_004" , "CD_AT_005", "CD_AT_006", "CD_AT_007", "CD_AT_010", "CD_AT_011"
    };

    private string[] _ArrEtcBuff = { "CD_BF_001" , "CD_BF_002" };

    private void Awake()
    {
        instance = this;

        List<Dictionary<string, object>> list = CSVReader.Read("CSV/ARTIFACT_DB");

        for (int i = 0; i < list.Count; i++)
        {
            DtoArtifact artifact = new DtoArtifact();
            artifact.ArtifactId = list[i]["ArtifactId"].ToString();
            artifact.ItemAttrId = list[i]["ItemAttrId"].ToString();
            artifact.BaseValue = int.Parse(list[i]["BaseValue"].ToString());

            _Data.Add(artifact.ArtifactId, artifact);
            _DataIcons.Add(artifact.ArtifactId, _ArrIcon[i]);
        }
    }

    public DtoArtifact GetArtifactInfo(string itemId)
    {
        // 방어벽.
        if (_Data.ContainsKey(itemId))
        {
            return new DtoArtifact(_Data[itemId]);
        }

        return null;
    }

    public Sprite GetIconArtifact(string itemId)
    {
        // 방어벽.
        if (_DataIcons.ContainsKey(itemId))
        {
            return _DataIcons[itemId];
        }

        return null;
    }

    /// <summary>
    /// 2016-05-31 :: 히어로 Attribute 버프를 가져온다.
    /// 기존 연구소 Class, 히어로 Class 정보가 수정되면
    /// 영웅 정보를 수정해준다
    /// </summary>
    public void GetHeroBuff(int attrType, ref DtoHero hero)
    {
        for (int i = 0; i < _ArrHeroBuff.Length; i++)
        {
            DtoArtifact artifact = GetArtifactInfo(_ArrHeroBuff[i]);
            artifact.Lv = ManagerGame.instance.GetArtifactLevel(artifact.ArtifactId);

            if (artifact.Lv > 0)
            {
                // Hero에 해당되는지 체크
                // 1 : 용사(STR)
                // 2 : 사제(INT)
                // 3 : 레인저(AGI)
                if (attrType == 1)
                {
                    if (artifact.ArtifactId.Equals("CD_AT_001"))
                    {
                        // Strength(힘) 이다.
                        hero._STR += artifact.BaseValue * artifact.Lv;
                    }
                    else if (artifact.ArtifactId.Equals("CD_AT_002"))
                    {
                        // Intelligence(지능) 이다.
                        hero._INT += artifact.BaseValue * artifact.Lv;
                    }
                    else if (artifact.ArtifactId.Equals("CD_AT_003"))
                    {
                        // Agility(민첩) 이다.
                        hero._AGT += artifact.BaseValue * artifact.Lv;
                    }
                }
                else
                {
                    // 일단 전체 무조건 ON.
                    if (artifact.ArtifactId.Equals("CD_AT_008"))
                    {
                        // Critical Percent(크리티컬 확률) 이다.
                        hero._CriticalPercent += artifact.BaseValue * artifact.Lv;
                    }
                    else if (artifact.ArtifactId.Equals("CD_AT_004"))
                    {
                        // Health Point(체력) 이다.
                        hero._HP += artifact.BaseValue * artifact.Lv;
                        hero._MaxHP = hero._HP;
                    }
                    else if (artifact.ArtifactId.Equals("CD_AT_005"))
                    {
                        // Magic Point(마나) 이다.
                        hero._MP += artifact.BaseValue * artifact.Lv;
                        hero._MaxMP = hero._MP;
                    }
                    else if (artifact.ArtifactId.Equals("CD_AT_007"))
                    {
                        // Attack(공격력) 이다.
                        hero._ATK += artifact.BaseValue * artifact.Lv;
                    }
                    else if (artifact.ArtifactId.Equals("CD_AT_009"))
                    {
                        // Critical Damage(크리티컬 추가 데미지) 이다.
                        hero._CriticalDamage += artifact.BaseValue * artifact.Lv;

                        // Update : 2017-01-03 크리티컬 추가 시, 크리티컬 데미지보다 더 높을 수 없게 한다.
                        // Update : 2017-01-05 캐싱을 위해 상수 속도 업!.
                        if (hero._CriticalDamage > ManagerGame.instance.MAX_ATTR_CRITICAL_DAMAGE)
                        {
                            hero._CriticalDamage = ManagerGame.instance.MAX_ATTR_CRITICAL_DAMAGE;
                        }
                    }
                    else if (artifact.ArtifactId.Equals("CD_AT_010"))
                    {
                        // Health Point(체력 증가%) 이다.
                        hero._HP += (long)((float)hero._HP * artifact.BaseValue * artifact.Lv / 100.0f);
                        hero._MaxHP = hero._HP;
                    }
                    else if (artifact.ArtifactId.Equals("CD_AT_011"))
                    {
                        // Magic Point(마나 증가%) 이다.
                        hero._MP += (long)((float)hero._MP * artifact.BaseValue * artifact.Lv / 100.0f);
                        hero._MaxMP = hero._MP;
                    }
                    else if (artifact.ArtifactId.Equals("CD_AT_006"))
                    {
                        // Luck(운) 이다.
                        hero._LUK += artifact.BaseValue * artifact.Lv;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 0 : 공포
    /// 1 : 공포 무시
    /// </summary>
    public object GetEtcBuff(int buffType)
    {
        object value = 0;

        DtoArtifact artifact = GetArtifactInfo(_ArrEtcBuff[buffType]);
        artifact.Lv = ManagerGame.instance.GetArtifactLevel(artifact.ArtifactId);

        if (artifact.Lv > 0)
        {
            value = artifact.BaseValue * artifact.Lv;
        }

        return value;
    }
}
