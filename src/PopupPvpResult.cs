/*
 * Shows the outcome of a ranked match. OpenPopup stores the result data, activates the popup and
 * then calls Init, which reads everything from that stored data. Init sets the point change from
 * the victory flag and fills in the total points, rank and remaining tickets. At ticket counts of
 * 19, 10 and 0 it also grants rubies and shows a matching bonus line. The buttons return to the
 * main scene through the loading scene, request another match, or close the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupPvpResult : MonoBehaviour
{
    [Header("- CONFIG -")]
    public DtoPvpResult _PvpResult;

    // ========================

    [Header("- UI -")]
    public Text _TxtGameResult;
    public Text _TxtAddBattlePoint;
    public Text _TxtTotalBattlePoint;
    public Text _TxtMyRank;
    public Text _TxtTicketCnt;
    public Text _TxtPvpFirstBonus;

    // ==================== function ====================
    private void Init()
    {
        string gameResult = string.Empty;

        // win
        if (_PvpResult.IsVictory == 1)
        {
            // The shown point change is fixed text and is not read from the result data.
            _TxtAddBattlePoint.text = "+10";
            gameResult = ManagerGame.instance.GetPlayerNickname() + " " + I2.Loc.LocalizationManager.GetTermTranslation("TERM/TERM_VICTORY");
        }
        else // lose
        {
            _TxtAddBattlePoint.text = "-5";
            gameResult = ManagerGame.instance.GetPlayerNickname() + " " + I2.Loc.LocalizationManager.GetTermTranslation("TERM/TERM_DEFEAT");
        }

        _TxtGameResult.text = gameResult;
        _TxtTotalBattlePoint.text = _PvpResult.BattlePoint.ToString();
        _TxtMyRank.text = _PvpResult.MyRank.ToString();
        _TxtTicketCnt.text = I2.Loc.LocalizationManager.GetTermTranslation("TERM/TERM_BATTLE") + " ( " + _PvpResult.TicketCnt + ")";

#region First_Win_Bonus

        string firstwinMessage = string.Empty;
        // Any other count matches no branch, so no rubies are granted and the message stays empty.
        if (_PvpResult.TicketCnt == 19)
        {
            firstwinMessage = I2.Loc.LocalizationManager.GetTermTranslation("PVP/POPUP_PVP_TODAY_BONUS_VS_1");
            ManagerGame.instance.AddRuby(10);
        }
        else if (_PvpResult.TicketCnt == 10)
        {
            firstwinMessage = I2.Loc.LocalizationManager.GetTermTranslation("PVP/POPUP_PVP_TODAY_BONUS_VS_10");
            ManagerGame.instance.AddRuby(20);
        }
        else if (_PvpResult.TicketCnt == 0)
        {
            // Example: when the result reports 0 tickets left, the player gets 30 rubies and the
            // VS_20 bonus text.
            firstwinMessage = I2.Loc.LocalizationManager.GetTermTranslation("PVP/POPUP_PVP_TODAY_BONUS_VS_20");
            ManagerGame.instance.AddRuby(30);
        }

        // The bonus text is hidden explicitly because the popup object keeps the active state left
        // by a previous opening.
        if (firstwinMessage.Length > 0)
        {
            _TxtPvpFirstBonus.gameObject.SetActive(true);
            _TxtPvpFirstBonus.text = firstwinMessage;
        }
        else
        {
            _TxtPvpFirstBonus.gameObject.SetActive(false);
        }

#endregion
    }

    // ==================== event ====================
    public void OpenPopup(DtoPvpResult dto)
    {
        _PvpResult = dto;
        gameObject.SetActive(true);
        Init();
    }

    public void ClosePopup()
    {
        gameObject.SetActive(false);
    }

    // ==================== button ====================
    public void OnBtnMain()
    {
        ManagerGame.instance.SetNextSceneName(ManagerGame.SCENE_MAIN);
        ManagerGame.instance.SceneLoad(ManagerGame.SCENE_LOADING);
    }

    public void OnBtnBattle()
    {
        // This uses the ticket count from the last result, so with none left the button does
        // nothing.
        if (_PvpResult.TicketCnt == 0) return;

        ServerApiMN.instance.OnApiPvpMatching();
    }

    public void OnBtnClose()
    {
        ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[0]);
        ClosePopup();
    }
}
