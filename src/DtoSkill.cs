/*
 * Row of CSV/SKILL_LIST (attack, mana, cool time, the code value with its per-level addition, and the
 * level-up cost) plus the hero's level in it and the skill button it sits on (1-based). LibSkill hands
 * out copies made with the copy constructor, and callers set Level on the copy.
 */
[System.Serializable]
public class DtoSkill
{
    public string SkillId;
    public long Atk;
    public long Mana;
    public float CoolTime;
    public string CodeId;
    public int CodeValue;       // 1레벨 값
    public int AddValue;        // 레벨당 추가 값
    public long BaseCost;
    public long AddCost;

    public int Level;           // 스킬 레벨 (0 = 미습득)
    public int SkillActionNo;   // 스킬 버튼 번호 1~

    public DtoSkill()
    {
    }

    public DtoSkill(DtoSkill src)
    {
        this.SkillId = src.SkillId;
        this.Atk = src.Atk;
        this.Mana = src.Mana;
        this.CoolTime = src.CoolTime;
        this.CodeId = src.CodeId;
        this.CodeValue = src.CodeValue;
        this.AddValue = src.AddValue;
        this.BaseCost = src.BaseCost;
        this.AddCost = src.AddCost;
        this.Level = src.Level;
        this.SkillActionNo = src.SkillActionNo;
    }

    // 스킬 레벨에 따른 버프 값 (LibSkill.GetSkillDamage 와 같은 계산), 레벨 0 이면 0
    public long GetSkillBuff(int playerType)
    {
        if (Level <= 0) return 0;
        return CodeValue + ((long)AddValue * (Level - 1));
    }
}
