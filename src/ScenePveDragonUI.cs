using UnityEngine;
using UnityEngine.UI;

public class ScenePveDragonUI : MonoBehaviour
{
    [Header("- UI -")]
    public Text _TxtBattleTime;
    public Text _TxtNowTotDamage;

    [Header("- Hero Profile -")]
    public Image[] _ArrHeroPic;
    public Text[] _ArrTxtHeroLevel;
    public Slider[] _ArrSliderHp;
    public Text[] _ArrTxtHeroHp;
    public Slider[] _ArrSliderMp;
    public Text[] _ArrTxtHeroMp;
    public Slider[] _ArrSliderExp;
    public GameObject[] _CoverDie;

    [Header("- POPUP -")]
    public PopupPveResult _PopupPveResult;



    #region 기본 Function
    private void Awake()
    {
        EventManager.StartListeningPm1(EventManager.KEY_HERO_PROFILE_UPDATE, UiUpdateHeroProfile);
    }

    void OnDestroy()
    {
        EventManager.StopListeningPm1(EventManager.KEY_HERO_PROFILE_UPDATE, UiUpdateHeroProfile);
    }

    void Update()
    {
        UiUpdateBattleTime();
        UiUpdateNowTotDamage();
    }
    #endregion

    #region UI 서브 로직

    /// <summary>
    /// ui 대전 시간 갱신
    /// </summary>
    public void UiUpdateBattleTime()
    {
        _TxtBattleTime.text = ScenePveDragonMN.instance._NOW_BATTLE_TIME_SEC.ToString();
    }

    public void UiUpdateNowTotDamage()
    {
        _TxtNowTotDamage.text = ScenePveDragonMN.instance._NowDamage.ToString();
    }

    /// <summary>
    /// UI HERO PROFILE 업데이트
    /// </summary>
    public void UiUpdateHeroProfile(object param)
    {
        DtoHero info = (DtoHero)param;

        _ArrTxtHeroLevel[info._WarOrderNo - 1].text = "LV." + info._Level;

        _ArrTxtHeroHp[info._WarOrderNo - 1].text = info._HP + "/" + info._MaxHP;
        _ArrSliderHp[info._WarOrderNo - 1].minValue = 0;
        _ArrSliderHp[info._WarOrderNo - 1].maxValue = info._MaxHP;
        _ArrSliderHp[info._WarOrderNo - 1].value = info._HP;

        _ArrTxtHeroMp[info._WarOrderNo - 1].text = info._MP + "/" + info._MaxMP;
        _ArrSliderMp[info._WarOrderNo - 1].minValue = 0;
        _ArrSliderMp[info._WarOrderNo - 1].maxValue = info._MaxMP;
        _ArrSliderMp[info._WarOrderNo - 1].value = info._MP;

        _ArrSliderExp[info._WarOrderNo - 1].minValue = 0;
        _ArrSliderExp[info._WarOrderNo - 1].maxValue = info._MaxExp;
        _ArrSliderExp[info._WarOrderNo - 1].value = ManagerGame.instance.GetHeroExp(info._PlayerType);

        if (info._HP <= 0)
        {
            _CoverDie[info._WarOrderNo - 1].SetActive(true);
        }
    }
    #endregion

    #region PVE 결과 화면 띄우기
    /// <summary>
    /// PVE결과 화면 띄우기
    /// </summary>
    public void OnOpenPopupPveResult()
    {
        _PopupPveResult.OpenPopup();
    }
    #endregion


}
