/*
 * Loads skill rows from SKILL_LIST into a dictionary keyed by SkillId during Awake, and computes
 * skill damage from a hero's attack and the skill level ManagerGame reports. Awake also publishes
 * the component through the static instance, which is null until Awake has run.
 */
using UnityEngine;
using System.Collections.Generic;


public class LibSkill : MonoBehaviour
{
    public static LibSkill instance = null;
    Dictionary<string, DtoSkill> _Data = new Dictionary<string, DtoSkill>();


    void Awake()
    {
        instance = this;

        List<Dictionary<string, object>> data = CSVReader.Read("CSV/SKILL_LIST");
        for (int index = 0; index < data.Count; index++) {
            DtoSkill dto = new DtoSkill();
            dto.SkillId     = data[index]["SkillId"].ToString();
            dto.Atk         = long.Parse(data[index]["ATK"].ToString());
            dto.Mana        = long.Parse(data[index]["MANA"].ToString());
            dto.CoolTime    = float.Parse(data[index]["CoolTime"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            dto.CodeId      = data[index]["CodeId"].ToString();
            dto.CodeValue   = int.Parse(data[index]["CodeValue"].ToString());
            dto.AddValue    = int.Parse(data[index]["AddValue"].ToString());
            dto.BaseCost    = long.Parse(data[index]["BaseCost"].ToString());
            dto.AddCost     = long.Parse(data[index]["AddCost"].ToString());

            // A repeated SkillId makes Add throw.
            _Data.Add(dto.SkillId, dto);
        }
    }


    public DtoSkill GetSkillInfo(string skillId)
    {
        if(_Data.ContainsKey(skillId) == true) {
            return new DtoSkill( _Data[skillId] );
        }

        return null;
    }


    public long GetSkillDamage(int heroType, string skillId, long heroAtk)
    {
        int skillLv = ManagerGame.instance.GetSkillLevel(heroType, skillId);
        DtoSkill skill = GetSkillInfo(skillId);
        long addAtk = 0;
        if (skillLv > 0) {
            // Level 1 adds CodeValue and each further level adds AddValue: with CodeValue 10,
            // AddValue 5 and level 3 the bonus is 20, so heroAtk 100 gives 120. Level 0 returns
            // heroAtk unchanged.
            addAtk = skill.CodeValue + (skill.AddValue * (skillLv - 1));
        }

        return heroAtk + addAtk;
    }
}
