/*
 * Combat sheet of one hero: type and battle slot, level and exp to the next level, base stats and the
 * HP, MP and attack values derived from them. LibHero builds it; items, skills and artifacts add to it.
 * The field names are also the JSON wire format of a PvP opponent's hero (LitJson).
 */
[System.Serializable]
public class DtoHero
{
    public int _PlayerType;         // 영웅 타입 1~5
    public int _WarOrderNo;         // 전투 배치 순서 1~3
    public int _Level;
    public ulong _MaxExp;           // 다음 레벨까지 경험치

    public int _STR;
    public int _INT;
    public int _AGT;
    public float _LUK;
    public float _CriticalPercent;
    public int _CriticalDamage;

    public long _HP;
    public long _MaxHP;
    public long _MP;
    public long _MaxMP;
    public long _DEF;

    public long _ATK;
    public long _NearAtk;
    public long _FarAtk;
    public long _MagicAtk;
    public long _WeaponAtk;

    public DtoHero()
    {
    }

    // src 의 모든 값을 복사
    public void SetDtoHero(DtoHero src)
    {
        this._PlayerType = src._PlayerType;
        this._WarOrderNo = src._WarOrderNo;
        this._Level = src._Level;
        this._MaxExp = src._MaxExp;

        this._STR = src._STR;
        this._INT = src._INT;
        this._AGT = src._AGT;
        this._LUK = src._LUK;
        this._CriticalPercent = src._CriticalPercent;
        this._CriticalDamage = src._CriticalDamage;

        this._HP = src._HP;
        this._MaxHP = src._MaxHP;
        this._MP = src._MP;
        this._MaxMP = src._MaxMP;
        this._DEF = src._DEF;

        this._ATK = src._ATK;
        this._NearAtk = src._NearAtk;
        this._FarAtk = src._FarAtk;
        this._MagicAtk = src._MagicAtk;
        this._WeaponAtk = src._WeaponAtk;
    }
}
