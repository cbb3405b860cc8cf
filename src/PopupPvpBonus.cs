/*
 * Shows last season's duel result and reward, and lets the player claim that reward once. It reads
 * the shared DtoPvpMyInfo of the parent PopupPvpLounge and builds one localized message from the
 * previous rank and bonus string. The button then either claims or closes. A claim goes to the
 * server, and the reply comes back through the event registered in Awake. The reply handler
 * credits ruby and gold locally, marks the reward as taken, hides the lounge's alarm icon and
 * redraws the message. OpenPopup must run before any reply arrives, because Init is what finds the
 * parent lounge.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class PopupPvpBonus : MonoBehaviour
{
    [Header("- UI -")]
    public Text _TxtMessage;
    public Text _TxtBtnOk;

    private PopupPvpLounge _PopupPvpLounge;

    private string _JsonData = string.Empty;

    ///////////////////// UNITY FUNCIONS /////////////////////
    void Awake()
	{
        // Awake runs when the object is first activated, so the listener exists only from then on
        // and stays until OnDestroy.
        EventManager.StartListeningPm1(EventManager.KEY_PVP_BONUS_GET_API_RESULT, OnApiPvpBonusGetResult);
    }

    private void OnDestroy()
    {
        // Any exception from unregistering is swallowed, so destruction still completes.
        try
        {
            EventManager.StopListeningPm1(EventManager.KEY_PVP_BONUS_GET_API_RESULT, OnApiPvpBonusGetResult);
        }
        catch (Exception) {}
    }

    private void Init()
    {
        // Found again on each open and reused by the API callback; it is null until the first
        // open.
        _PopupPvpLounge = GetComponentInParent<PopupPvpLounge>();

        StringBuilder sb = new StringBuilder();
        sb.Append(I2.Loc.LocalizationManager.GetTermTranslation("POPUP/POPUP_PVP_BONUS_TITLE")).Append("\n").Append("\n");

        // An empty bonus type means no reward, and only the no-reward message is shown.
        if (_PopupPvpLounge._DtoPvpMyInfo.PrevBonusType.Length == 0)
        {
            sb.Append("\n").Append(I2.Loc.LocalizationManager.GetTermTranslation("POPUP/POPUP_PVP_MSG_TYPE_3"));
        }
        else
        {
            sb.Append(_PopupPvpLounge._DtoPvpMyInfo.PrevDT + " " + _PopupPvpLounge._DtoPvpMyInfo.PrevRank).Append(I2.Loc.LocalizationManager.GetTermTranslation("TERM/TERM_RANK_NO")).Append("\n");

            string word = _PopupPvpLounge._DtoPvpMyInfo.PrevBonusType;
            // The split must give at least four parts: a marker, a ruby count, a marker and gold
            // units. Fewer parts throw IndexOutOfRangeException, and a non-number throws
            // FormatException. For example, R, 5, G, 3 lists 5 rubies and 3 × 100000 = 300000
            // gold.
            string[] words = Utils.GetStringSplit(word);

            if (words[0].Equals("R"))
            {
                sb.Append(I2.Loc.LocalizationManager.GetTermTranslation("TITLE/TITLE_RUBY")).Append(" ");
                sb.Append(int.Parse(words[1])).Append(I2.Loc.LocalizationManager.GetTermTranslation("TERM/TERM_RUBY_CNT")).Append(" ").Append("\n");
            }

            if (words[2].Equals("G"))
            {
                long goldCnt = long.Parse(words[3]) * 100000;
                sb.Append(I2.Loc.LocalizationManager.GetTermTranslation("TITLE/TITLE_GOLD")).Append(" ");
                sb.Append(goldCnt).Append(" ").Append("\n");

                sb.Append("\n");
            }

            // An empty PrevBonusDT means the reward is not yet claimed, and the button becomes the
            // claim button; any other value means claimed.
            if (_PopupPvpLounge._DtoPvpMyInfo.PrevBonusDT.Length == 0)
            {
                sb.Append(I2.Loc.LocalizationManager.GetTermTranslation("POPUP/POPUP_PVP_MSG_TYPE_1"));
                // Clearing the Localize term keeps I2 from replacing the text set on the next line
                // with the term's own translation.
                _TxtBtnOk.GetComponent<I2.Loc.Localize>().Term = string.Empty;
                _TxtBtnOk.text = I2.Loc.LocalizationManager.GetTermTranslation("TITLE/TITLE_BTN_GET");
            }
            else
            {
                sb.Append(I2.Loc.LocalizationManager.GetTermTranslation("POPUP/POPUP_PVP_MSG_TYPE_2"));
                _TxtBtnOk.text = I2.Loc.LocalizationManager.GetTermTranslation("TITLE/TITLE_BTN_OK");
            }
        }

        _TxtMessage.GetComponent<I2.Loc.Localize>().Term = string.Empty;
        _TxtMessage.text = sb.ToString();
    }

    public void OnApiPvpBonusGetResult(object param)
    {
        string strPm = (string)param;

        
        // Only the reply "1" counts as success; any other reply changes nothing.
        if (strPm.Equals("1"))
        {
            _PopupPvpLounge._DtoPvpMyInfo.PrevBonusDT = "OK";//기간을 ok로 업데이트 해주면 보상받기 버튼이 보이지 않는다

            string word = _PopupPvpLounge._DtoPvpMyInfo.PrevBonusType;
            string[] words = Utils.GetStringSplit(word);

            // The reward is parsed from the same string Init used, so the credited amounts match
            // the ones shown.
            if (words[0].Equals("R"))
            {
                int rubyCnt = int.Parse(words[1]);
                ManagerGame.instance.AddRuby(rubyCnt);
            }

            if (words[2].Equals("G"))
            {
                long goldCnt = long.Parse(words[3]) * 100000;
                ManagerGame.instance.AddGold(goldCnt);
            }

            _PopupPvpLounge._IconAlarm.SetActive(false);
            // Redrawing now takes the claimed branch, because PrevBonusDT is no longer empty.
            Init();
        }
        else
        {

        }
    }

    //////////////////// FUNCTIONS /////////////////////

    public void OpenPopup()
    {
        gameObject.SetActive(true);

        Init();
    }

    public void ClosePopup()
    {
        gameObject.SetActive(false);
    }

    ///////////////////////////////////////////////////////

    public void OnBtnBonusOk()
    {
        // Claims only when a reward exists and is still unclaimed; otherwise the same button just
        // closes the popup.
        if (_PopupPvpLounge._DtoPvpMyInfo.PrevBonusDT.Length == 0 && _PopupPvpLounge._DtoPvpMyInfo.PrevBonusType.Length != 0)
        {
            ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[0]);

            ServerApiMN.instance.OnApiPvpBonusGet();

        }
        else
        {
            ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[0]);

            ClosePopup();
        }
    }

    public void OnBtnClose()
    {
        ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[0]);

        ClosePopup();
    }
}
