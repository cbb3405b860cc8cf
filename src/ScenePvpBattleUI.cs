/*
 * Displays the PvP battle. Every frame it copies the tick counter and both damage totals from
 * ScenePvpBattleMN.instance into text fields; nicknames, hero portraits and the result and
 * progress popups change only when the battle manager calls in.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScenePvpBattleUI : MonoBehaviour
{
    [Header("- POPUP -")]
    public PopupProgress _PopupProgress;
    public PopupPvpResult _PopupPvpResult;


    [Header("- UI -")]
    public Text _TxtTime;
    public Text[] _ArrNickname;
    public Text[] _ArrTotDamage;

    public Image[] _ArrHeroPic;
    public Text[] _ArrHeroLv;
    public Text[] _ArrHeroAtk;

    void Update()
    {
        UiUpdateBattleTime();
        UiUpdatePlayerDamage();
    }


    public void UiUpdateBattleTime()
    {
        _TxtTime.text = ScenePvpBattleMN.instance._BattlePlaytime.ToString();
    }

    /// <summary>
    /// player is 1-based: 1 writes _ArrNickname[0], and 2 writes [1].
    /// </summary>
    public void UiUpdateNickname(int player, string nickName)
    {
        _ArrNickname[player-1].text = nickName;
    }

    /// <summary>
    /// arrNo 0–5 matches the hero list index, so each of the three arrays needs six entries.
    /// </summary>
    public void UiUpdateHeroProfile(int arrNo, Sprite pic, int lv, long atk)
    {
        _ArrHeroPic[arrNo].sprite = pic;
        _ArrHeroLv[arrNo].text = "Lv." + lv;
        _ArrHeroAtk[arrNo].text = atk.ToString();
    }

    // 플레이어 토탈 데미지
    public void UiUpdatePlayerDamage()
    {
        _ArrTotDamage[0].text = ScenePvpBattleMN.instance._ArrTotHeroDamage[0].ToString();
        _ArrTotDamage[1].text = ScenePvpBattleMN.instance._ArrTotHeroDamage[1].ToString();
    }

    public void OnOpenPopupPvpResult(DtoPvpResult dto)
    {
        _PopupPvpResult.OpenPopup(dto);
    }

    public void OnOpenPopupProgress()
    {
        _PopupProgress.OpenPopup();
    }

    public void OnClosePopupProgress()
    {
        _PopupProgress.OnBtnClose();
    }
}
