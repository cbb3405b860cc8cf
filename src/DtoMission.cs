/*
 * One mission row shown by TagMission: the mission id and ruby reward come from the inspector; level,
 * progress, goal and the number of unclaimed rewards are filled in from ManagerGame.
 */
[System.Serializable]
public class DtoMission
{
    public string MissionId;    // ManagerGame.MISSION_*
    public int Level;
    public long NowCnt;         // 현재 진행 수
    public int MaxCnt;          // 목표 수
    public int BonusCnt;        // 받을 수 있는 보상 수
    public int RubyCnt;         // 보상 1회당 루비
}
