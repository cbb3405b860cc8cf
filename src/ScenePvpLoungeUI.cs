/*
 * Holds the PvP lounge's UI references and button handlers. Gold and ruby texts refresh from the
 * game manager every frame, while the metal text changes only when UiUpdateMetal is called. The
 * rank and bonus buttons call the server API or open popups, and the lounge manager writes the
 * player's PvP texts directly.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScenePvpLoungeUI : MonoBehaviour
{
    [Header("- UI -")]
    public Text _TxtGold;
    public Text _TxtRuby;
    public Text _TxtMetal;
    public GameObject _IconBonusAlarm;

    [Header("- HERO INFO -")]
    public Text[] _ArrTxtHeroLv;
    public Text[] _ArrTxtHeroAtk;
    public Image[] _ArrImgHeroPic;

    [Header("- MY PVP INFO -")]
    public Text _TxtNickname;
    public Text _TxtMyRank;
    public Text _TxtBattlePoint;
    public Text _TxtBattleTicket;
    
    [Header("- POPUP -")]
    public PopupProgress _PopupProgress;
    public PopupPvpRank _PopupPvpRank;
    public PopupPvpBonus _PopupPvpBonus;

    private void Update()
    {
        UiUpdateGold();
        UiUpdateRuby();
    }

    public void UiUpdateGold()
    {
        _TxtGold.text = Utils.GetDisplayCurrency(ManagerGame.instance.GetGold());
    }

    public void UiUpdateRuby()
    {
        _TxtRuby.text = Utils.GetDisplayCurrency(ManagerGame.instance.GetRuby());
    }

    public void UiUpdateMetal()
    {
        _TxtMetal.text = Utils.GetDisplayCurrency(ManagerGame.instance.GetMetalCnt());
    }

    public void OnBtnBattleStart()
    {
    }

    public void OnBtnHelp()
    {
    }

    public void OnBtnRankTop50()
    {
        // Only sends the request; the rank popup opens separately through OnOpenPopupTopRank with
        // a result string.
        ServerApiMN.instance.OnApiPvpRank();
    }

    public void OnBtnPvpBonus()
    {
        _PopupPvpBonus.OpenPopup();
    }

    public void OnBtnHome()
    {
    }

    public void OnOpenPopupProgress()
    {
        _PopupProgress.OpenPopup();
    }

    public void OnClosePopupProgress()
    {
        // Closes through the popup's own close-button handler.
        _PopupProgress.OnBtnClose();
    }

    public void OnOpenPopupTopRank(string result)
    {
        _PopupPvpRank.OpenPopup(result);
    }
}
