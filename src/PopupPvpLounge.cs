/*
 * Shows the player's duel lounge from one JSON reply: the top-rank list, the player's own standing
 * and a start-match button. OpenPopup stores the JSON, forces the duel tab and calls Init. Init
 * shows one content group and, for the duel tab, parses the JSON into rank tags and into the
 * serialized DtoPvpMyInfo. That object is shared: PopupPvpBonus reads its previous-season fields
 * and writes back PrevBonusDT after a claim. Starting a match calls the server and waits for the
 * matching event registered in Awake; the reply either shows a notice or moves to the battle
 * through the loading scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class PopupPvpLounge : MonoBehaviour
{
    [Header("- CONFIG -")]
    public DtoPvpMyInfo _DtoPvpMyInfo;

    [Header("- Cotent Group -")]
    public GameObject _GroupPvp;
    public GameObject _GroupPve;

    [Header("- UI PVP -")]
    public Text _TxtMyRank;
    public Text _TxtMyBp;
    public Text _TxtTicketCnt;
    public Text _TxtNickname;
    public GameObject _IconAlarm;

    [Header("- TOP RANK CONTENT PVP -")]
    public GameObject _PF_TagPvpRank;
    public GameObject _GroupTopRankTag;
    public GameObject _CoverNoList;

    [Header("- UI PVE -")]
    public Text _TxtPveMyRank;
    public Text _TxtPveMyTotDamage;
    public Text _TxtPveTicketCnt;
    public Text _TxtPveNickname;
    public GameObject _IconPveAlarm;

    [Header("- TOP RANK CONTENT PVE -")]
    public GameObject _PF_TagPveRank;
    public GameObject _GroupPveTopRankTag;
    public GameObject _CoverPveNoList;

    [Header("- POPUP -")]
    public PopupPvpBonus _PopupPvpBonus;

    /// <summary>
    /// 1 selects the duel tab; any other value selects the other tab, whose Init only shows its
    /// group.
    /// </summary>
    public int _MenuTabType = 1;

    private string _JsonData = string.Empty;

    private string _JsonDataPve = string.Empty;

    ///////////////////// UNITY FUNCIONS /////////////////////
    void Awake()
	{
        EventManager.StartListeningPm1(EventManager.KEY_PVP_MATCHING_API_RESULT, OnApiPvpMatchInfoResult);
    }

    private void OnDestroy()
    {
        EventManager.StopListeningPm1(EventManager.KEY_PVP_MATCHING_API_RESULT, OnApiPvpMatchInfoResult);
    }

    /////////////////////// FUNCTIONS ///////////////////////

    public void Init()
    {
        // Both groups are hidden first, so exactly one is visible after the branch.
        _GroupPvp.SetActive(false);
        _GroupPve.SetActive(false);

        if (_MenuTabType == 1)
        {
            InitPvp();
        }
        else
        {
            InitPve();
        }
    }

    /////////////////////////////////////////////////////////

    private void InitPvp()
    {
        _GroupPvp.SetActive(true);

        JsonData jsonData = JsonMapper.ToObject(_JsonData);

        bool hasList = false;
        // The list is drawn only when reading RankList from the first PvpRank50 entry throws and
        // the list has entries. When that read succeeds, or the list is empty, the no-list cover is
        // shown and the existing tags are left as they were.
        try
        {
            string test = jsonData["PvpRank50"][0]["RankList"].ToString();
        }
        catch (Exception)
        {
            hasList = jsonData["PvpRank50"].Count > 0;
        }

        if (hasList == false)
        {
            _GroupTopRankTag.SetActive(false);
            _CoverNoList.SetActive(true);
        }
        else
        {
            _GroupTopRankTag.SetActive(true);
            _CoverNoList.SetActive(false);

            if (_GroupTopRankTag.transform.childCount > 0)
            {
                // Old tags are destroyed so that reopening or switching tabs does not stack a
                // second list; Destroy takes effect at the end of the frame.
                for (int i = _GroupTopRankTag.transform.childCount - 1; i >= 0; i--)
                {
                    Destroy(_GroupTopRankTag.transform.GetChild(i).gameObject);
                }
            }

            int rankCount = jsonData["PvpRank50"].Count;
            // Each row gets 50 units of height, so 50 entries make the container 2500 tall; the
            // zero x keeps the width given by the anchors.
            int height = rankCount * 50;

            RectTransform rt = _GroupTopRankTag.GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(0, height);

            // rankUpDown is the rank shown. befBp is the previous row's BP, starting at -1000 so a
            // first row above that opens a new rank. exBbUpDown counts how many rows tied with the
            // previous one.
            int rankUpDown = 0;
            int befBp = -1000;
            int exBbUpDown = 0;

            for (int i = 0; i < rankCount; i++)
            {
                DtoPvpRank rankInfo = new DtoPvpRank();

                int nowBp = int.Parse(jsonData["PvpRank50"][i]["NowBP"].ToString());

                // Equal BP share a rank, and the skipped places are added at the next change. For
                // BP 300, 300, 250 the ranks are 1, 1, 3: the first 300 opens rank 1, the tie adds
                // 1 to the count, and 250 gives 1 + 1 + 1 = 3.
                if (nowBp > befBp)//bp가 증가되었다면
                {
                    befBp = nowBp;
                    rankUpDown++;
                    rankUpDown += exBbUpDown;
                    exBbUpDown = 0;
                }
                else if (nowBp == befBp)//bp가 동일하다면
                {
                    exBbUpDown++;
                }
                else
                {
                    befBp = nowBp;
                    rankUpDown++;
                    rankUpDown += exBbUpDown;
                    exBbUpDown = 0;
                }

                rankInfo.RankNum = rankUpDown.ToString();
                rankInfo.Nickname = jsonData["PvpRank50"][i]["Nickname"].ToString();
                rankInfo.BattlePoint = jsonData["PvpRank50"][i]["NowBP"].ToString();

                GameObject rankTag = Instantiate(_PF_TagPvpRank);
                rankTag.transform.SetParent(_GroupTopRankTag.transform);
                rankTag.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                // SetParent keeps the world position and scale, so both are reset to place the tag
                // at the parent's origin at unit scale.
                rankTag.transform.localPosition = new Vector3(0, 0, 0);

                rankTag.GetComponent<TagPvpRank>().Init(rankInfo);
            }
        }

        // Every PvPUserInfo field is required; a missing key or non-numeric text in an int.Parse
        // throws and stops the rest of Init.
        string nickname = jsonData["PvPUserInfo"][0]["Nickname"].ToString();
        _DtoPvpMyInfo.Nickname = nickname;
        _TxtNickname.text = nickname;

        string myBp = jsonData["PvPUserInfo"][0]["NowBP"].ToString();
        _DtoPvpMyInfo.NowBP = int.Parse(myBp);
        _TxtMyBp.text = myBp;

        string myRank = jsonData["PvPUserInfo"][0]["NowRank"].ToString();
        _DtoPvpMyInfo.NowRank = int.Parse(myRank);
        _TxtMyRank.text = myRank;

        string ticketCnt = jsonData["PvPUserInfo"][0]["TicketCnt"].ToString();
        _DtoPvpMyInfo.TicketCnt = int.Parse(ticketCnt);
        _TxtTicketCnt.text = "(" + ticketCnt + ")";

        _DtoPvpMyInfo.NowTotWinCnt = int.Parse(jsonData["PvPUserInfo"][0]["NowTotWinCnt"].ToString());
        _DtoPvpMyInfo.NowWinningCnt = int.Parse(jsonData["PvPUserInfo"][0]["NowWinningCnt"].ToString());
        _DtoPvpMyInfo.NowTotDefeatCnt = int.Parse(jsonData["PvPUserInfo"][0]["NowTotDefeatCnt"].ToString());

        _DtoPvpMyInfo.PrevDT = jsonData["PvPUserInfo"][0]["PrevDT"].ToString();

        _DtoPvpMyInfo.PrevBP = int.Parse(jsonData["PvPUserInfo"][0]["PrevBP"].ToString());
        _DtoPvpMyInfo.PrevRank = int.Parse(jsonData["PvPUserInfo"][0]["PrevRank"].ToString());
        _DtoPvpMyInfo.PrevBonusType = jsonData["PvPUserInfo"][0]["PrevBonusType"].ToString();
        _DtoPvpMyInfo.PrevBonusDT = jsonData["PvPUserInfo"][0]["PrevBonusDT"].ToString();

        _DtoPvpMyInfo.PrevTotWinCnt = int.Parse(jsonData["PvPUserInfo"][0]["PrevTotWinCnt"].ToString());
        _DtoPvpMyInfo.PrevWinningCnt = int.Parse(jsonData["PvPUserInfo"][0]["PrevWinningCnt"].ToString());
        _DtoPvpMyInfo.PrevTotDefeatCnt = int.Parse(jsonData["PvPUserInfo"][0]["PrevTotDefeatCnt"].ToString());

        // The alarm shows only for a reward that exists and is not yet claimed, the same test
        // PopupPvpBonus uses for its claim button.
        _IconAlarm.SetActive(false);

        if (_DtoPvpMyInfo.PrevBonusType.Length > 0 && _DtoPvpMyInfo.PrevBonusDT.Length == 0)
        {
            _IconAlarm.SetActive(true);
        }

    }

    private void InitPve()
    {
        _GroupPve.SetActive(true);
    }

    /////////////////////////////////////////////////////////

    public void OpenPopup(string jsonData)
    {
        gameObject.SetActive(true);

        _JsonData = jsonData;
        _MenuTabType = 1;

        Init();
    }

    public void ClosePopup()
    {
        gameObject.SetActive(false);
    }

    ///////////////////////////////////////////////////////

    public void OnBtnClose()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);
        ClosePopup();
    }

    public void OnBtnBonusGet()
    {
        _PopupPvpBonus.OpenPopup();
    }

    public void OnBtnPvpBattle()
    {
        // Only a count of exactly zero blocks the match request.
        if (_DtoPvpMyInfo.TicketCnt == 0)
        {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("PVP/POPUP_PVP_BATTLE_TICKET_EMPTY"));
            return;
        }
        else
        {
            ServerApiMN.instance.OnApiPvpMatching();
        }
    }

    public void OnApiPvpMatchInfoResult(object param)
    {
        string strPm = (string)param;

        Debug.Log("jsonData:" + strPm);
        JsonData jsonData = JsonMapper.ToObject(strPm);

        // A reply containing the literal text [null] is treated as no match: a notice is shown and
        // the scene does not change.
        if (strPm.IndexOf("[null]") > -1)
        {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("PVP/POPUP_PVP_READY_INFO"));
            return;
        }

        // The raw reply is handed to ManagerGame, and the loading scene is loaded with the battle
        // scene set as the next target.
        ManagerGame.instance.SetPvpMatchInfo(strPm);

        ManagerGame.instance.SetNextSceneName(ManagerGame.SCENE_PVP_BATTLE);
        ManagerGame.instance.SceneLoad(ManagerGame.SCENE_LOADING);
    }

    public void OnBtnTabMenu(int menu)
    {
        // Switching tabs rebuilds from the stored JSON without a new request.
        _MenuTabType = menu;
        Init();
    }

    //////////////////////////////////////////////////////////
}
