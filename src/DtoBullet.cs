/*
 * One hit sent with SendMessage("SetBullet"/"TakeDamageOk"): the weapon type (3 = piercing, the
 * projectile is not destroyed on hit), the damage, whether it is critical and, in PvP, the tag of the
 * shooter's side.
 */
public class DtoBullet
{
    public int _WeaponType;
    public long _Damage;
    public bool _IsCritical;
    public string _HeroTag = string.Empty;  // PVP: T_PVP_ME / T_PVP_YOU

    public DtoBullet(int weaponType, long damage, bool isCritical)
    {
        this._WeaponType = weaponType;
        this._Damage = damage;
        this._IsCritical = isCritical;
    }
}
