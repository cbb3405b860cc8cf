/*
 * One inspector row for AnimEventHero/AnimEventHero2: the animation event added to clip ClipName at
 * EventTime seconds, calling FuncName with ParamNum (int) or ActionName (string) as its parameter.
 */
[System.Serializable]
public class DtoAnimEvent
{
    public string ClipName;     // 애니메이션 클립 이름
    public float EventTime;     // 이벤트 시간(초)
    public string FuncName;     // 호출 함수 이름
    public int ParamNum;        // int 파라미터 (AnimEventHero)
    public string ActionName;   // string 파라미터 (AnimEventHero2)
}
