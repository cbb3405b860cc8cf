/*
 * Stage cursor: difficulty, act, chapter, level and wave. ManagerGame keeps it as zero-padded strings,
 * "AA_CC_LL" (act_chapter_level) or "DD_AA_CC_LL" (with the difficulty first), which are compared as
 * text; both forms are read here. The limits: 5 acts of 5 chapters of 10 levels, 3 waves a level.
 */
public class DtoStage
{
    // 스테이지 구성 (막 5 x 장 5 x 레벨 10, 레벨당 웨이브 3)
    public readonly int MaxAct = 5;
    public readonly int MaxChapter = 5;
    public readonly int MaxLevel = 10;
    public readonly int MaxWave = 3;

    public int Difficult = 1;   // 난이도
    public int NowAct = 1;      // 막
    public int NowChapter = 1;  // 장
    public int NowLevel = 1;    // 레벨 (0 = 클리어 없음)
    public int NowWave = 1;     // 웨이브

    // "AA_CC_LL"
    public string Stage
    {
        get { return GetStage(); }
    }

    public DtoStage()
    {
    }

    // "AA_CC_LL" 또는 "DD_AA_CC_LL"
    public DtoStage(string stage)
    {
        SetStageFull(stage);
    }

    public void SetStage(int act, int chapter, int level)
    {
        this.NowAct = act;
        this.NowChapter = chapter;
        this.NowLevel = level;
    }

    // "DD_AA_CC_LL" (난이도 포함), "AA_CC_LL" 이면 난이도는 그대로, 빈 값(전투 후 지운 스테이지)이면 그대로
    public void SetStageFull(string stageFull)
    {
        if (string.IsNullOrEmpty(stageFull)) return;
        string[] parts = stageFull.Split('_');
        int start = 0;
        if (parts.Length >= 4)
        {
            this.Difficult = int.Parse(parts[0]);
            start = 1;
        }

        SetStage(int.Parse(parts[start]), int.Parse(parts[start + 1]), int.Parse(parts[start + 2]));
    }

    public string GetStage()
    {
        return string.Format("{0:00}_{1:00}_{2:00}", NowAct, NowChapter, NowLevel);
    }

    public string GetStageFull()
    {
        return string.Format("{0:00}_{1:00}_{2:00}_{3:00}", Difficult, NowAct, NowChapter, NowLevel);
    }
}
