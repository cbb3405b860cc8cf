using UnityEngine;

/// <summary>
/// PVP 히어로 클래스
/// </summary>
[System.Serializable]
public class DtoPvpHero
{
    public DtoHero HeroInfo;
    /// <summary>
    /// 스킬 레벨 - Default = 1, [0]=SKILL1~[5]=SKILL6
    /// </summary>
    public int[] SkillLevel = new int[] { 1, 1, 1, 1, 1, 1 };

    #region Function
    public DtoPvpHero()
    {
        this.HeroInfo = new DtoHero();
    }

    public void SetSkillLevel(int[] lv)
    {
        this.SkillLevel[0] = lv[0];
        this.SkillLevel[1] = lv[1];
        this.SkillLevel[2] = lv[2];
        this.SkillLevel[3] = lv[3];
        this.SkillLevel[4] = lv[4];
        this.SkillLevel[5] = lv[5];
    }

    public void SetSkillLevel(string[] lv)
    {
        this.SkillLevel[0] = int.Parse(lv[0]);
        this.SkillLevel[1] = int.Parse(lv[1]);
        this.SkillLevel[2] = int.Parse(lv[2]);
        this.SkillLevel[3] = int.Parse(lv[3]);
        this.SkillLevel[4] = int.Parse(lv[4]);
        this.SkillLevel[5] = int.Parse(lv[5]);
    }
    #endregion
}
