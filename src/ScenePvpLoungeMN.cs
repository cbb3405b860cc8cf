/*
 * Runs the PvP lounge scene. Awake collects the skill, item, hero and artifact libraries from
 * child objects and takes the UI component from the same object. Start resets the time scale,
 * rebuilds the three starting heroes and requests matching from the server API. Two public result
 * methods take server replies: one fills the player's PvP record and lounge texts, the other opens
 * the top rank popup.
 */
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScenePvpLoungeMN : MonoBehaviour
{
    public static ScenePvpLoungeMN instance = null;

    [Header("- MY PVP INFO -")]
    public DtoPvpMyInfo _DtoPvpMyInfo;
    
    [Header("- HERO LIST -")]
    public GameObject _GroupHeroStartWar;
    /// <summary>
    /// Spawn points for the three starting heroes, indexed by slot minus one.
    /// </summary>
    public GameObject[] _PosHeroStartWar;
    
    [HideInInspector]
    public LibSkill _LibSkill;
    [HideInInspector]
    public LibItemDB _LibItem;
    [HideInInspector]
    public LibHero _LibHero;
    [HideInInspector]
    public LibArtifact _LibArtifact;
    [HideInInspector]
    public ScenePvpLoungeUI _UI;
    private void Awake()
    {
        instance = this;

        _UI = GetComponent<ScenePvpLoungeUI>();

        _LibSkill = GetComponentInChildren<LibSkill>();
        _LibItem = GetComponentInChildren<LibItemDB>();
        _LibHero = GetComponentInChildren<LibHero>();
        _LibArtifact = GetComponentInChildren<LibArtifact>();
    }

    private void Start()
    {
        // Time scale persists across scene loads, so this undoes any pause or slow-down left by
        // the previous scene.
        Time.timeScale = 1;

        // Init Hero For StartWar
        InitHeroStartWar();

        ServerApiMN.instance.OnApiPvpMatching();
    }

    public void InitHeroStartWar()
    {
        // Remove All
        int childCnt = _GroupHeroStartWar.transform.childCount;
        if (childCnt > 0)
        {
            // Children are destroyed from the last index down; Destroy takes effect at frame end,
            // so the old heroes still exist during this frame.
            for (int i = childCnt - 1; i >= 0; i--)
            {
                Destroy(_GroupHeroStartWar.transform.GetChild(i).gameObject);
            }
        }

        // Create Hero
        List<int> heroNoList = new List<int>();
        for (int i = 1; i <= 3; i++)
        {
            // Slots run from 1 to 3 and hero numbers are 1-based, hence heroNo - 1 into the hero
            // list.
            int heroNo = ManagerGame.instance.GetHeroStartWar(i);
            GameObject hero = Instantiate(_LibHero._ArrHeroList[heroNo - 1]._HeroMain);
            hero.transform.SetParent(_GroupHeroStartWar.transform);
            hero.transform.localPosition = _PosHeroStartWar[i-1].transform.position;
            heroNoList.Add(heroNo);
        }
    }

    public void OnApiPvpLoungeResult(string result)
    {
        Debug.Log(result);

        // Every field is read from the first entry of the PvPUserInfo array; a missing key, or a
        // non-numeric value passed to int.Parse, throws and leaves the record partly updated.
        JsonData jsonData = JsonMapper.ToObject(result);

        string Nickname = jsonData["PvPUserInfo"][0]["Nickname"].ToString();
        _DtoPvpMyInfo.Nickname = Nickname;
        _UI._TxtNickname.text = Nickname;

        string NowBP = jsonData["PvPUserInfo"][0]["NowBP"].ToString();
        _DtoPvpMyInfo.NowBP = int.Parse(NowBP);
        _UI._TxtBattlePoint.text = NowBP;

        string NowRank = jsonData["PvPUserInfo"][0]["NowRank"].ToString();
        _DtoPvpMyInfo.NowRank = int.Parse(NowRank);
        _UI._TxtMyRank.text = NowRank;

        string TicketCnt = jsonData["PvPUserInfo"][0]["TicketCnt"].ToString();
        _DtoPvpMyInfo.TicketCnt = int.Parse(TicketCnt);
        _UI._TxtBattleTicket.text = TicketCnt;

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

        _UI._IconBonusAlarm.SetActive(false);
        // The alarm shows only when a previous bonus type is set and its bonus date string is
        // empty; it is hidden first so an earlier alarm does not stay on.
        if (_DtoPvpMyInfo.PrevBonusType.Length > 0 && _DtoPvpMyInfo.PrevBonusDT.Length == 0)
        {
            _UI._IconBonusAlarm.SetActive(true);
        }
    }

    public void OnApiPvpLoungeTopRankResult(string result)
    {
        // The raw JSON string is passed to the popup unparsed.
        _UI.OnOpenPopupTopRank(result);
    }
}
