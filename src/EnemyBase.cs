/*
 * Common part of every enemy prefab: its state, its DtoEnemy, its HP bar and its name. Init takes
 * the DtoEnemy and HUDInfo of the same object and attaches an HP bar; EnemyDestroy announces the
 * kill (KEY_ENEMY_DIE_CHECK with the DtoEnemy, the only source of the kill rewards); the caller
 * removes the enemy after its death animation.
 */
using UnityEngine;

//===============================================================
// EnemyBase
//===============================================================
public class EnemyBase : MonoBehaviour {
    public enum EnemyState { IDLE, MOVE, ATTACK, HIT, DIE }

    [HideInInspector]
    public EnemyState _ES = EnemyState.IDLE;
    [HideInInspector]
    public DtoEnemy _EnemyInfo;
    [HideInInspector]
    public HUDInfo _HUD;
    [HideInInspector]
    public string _EnemyName = string.Empty;

    //===============================================================
    public void Init() {
        _EnemyInfo = GetComponent<DtoEnemy>();
        _HUD = GetComponent<HUDInfo>();

        AttachHud();
    }

    // HP바 등록 (HeroBattleMN.AttachHud 와 같은 방식, 맞기 전에는 숨김)
    void AttachHud() {
        GameObject hud = ObjectPoolMN.instance.Get_PF_HUD();
        hud.transform.position = new Vector3(0, 100, 0);
        hud.AddComponent<HUDFollowObject>();
        hud.GetComponent<HUDFollowObject>().setOffset(_HUD._Offset);
        hud.GetComponent<HUDFollowObject>().setTarget(transform);
        hud.transform.parent = GameObject.Find("GROUP_HUD_HP").transform;
        hud.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

        _HUD.SetColor(Color.red);
        _HUD.setHUD(hud);
        _HUD.setHealth(_EnemyInfo._HP);
        _HUD.ShowHideSprite(false);
    }

    //===============================================================
    // 처치 알림 (골드/경험치/아이템/미션 보상은 리스너가 준다)
    public void EnemyDestroy() {
        EventManager.TriggerEventPm1(EventManager.KEY_ENEMY_DIE_CHECK, _EnemyInfo);
    }
}
