/*
 * Shows the weekly raid leaderboard from a JSON string passed to OpenPopup. Init rebuilds the
 * top-rank list from PveRank50 and fills the player's nickname, total damage and rank from
 * PveUserInfo. It also copies these into _DtoPvpMyInfo, which PopupPveBonus reads and updates. The
 * alarm icon marks an unclaimed reward, and the ticket label is refreshed every frame from
 * ManagerGame.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class PopupPveDragon : MonoBehaviour
{
	private string _JsonData = string.Empty;
	private string _JsonDataPve = string.Empty;

	[Header("- CONFIG -")]
	public DtoPvpMyInfo 	_DtoPvpMyInfo;

	[Header("- UI PVE -")]
	public Text _TxtMyRank;
	public Text _TxtMyTotDamage;
	public Text _TxtTicketCnt;
	public Text _TxtNickname;
	public GameObject _IconPveAlarm;

	[Header("- TOP RANK CONTENT PVE -")]
	public GameObject 		_PF_TagPveRank;
	public GameObject 		_GroupPveTopRankTag;
	public GameObject 		_CoverPveNoList;

	[Header("- POPUP -")]
	public PopupPveBonus 	_PopupPveBonus;


	// -------------------------------------------------
	// - INITIALIZE PROCESSING
	// -------------------------------------------------
	void Awake()
	{

	}


	void OnDestroy()
	{

	}


	void Update()
	{
		// Rewritten each frame so the count follows ticket changes made elsewhere while the popup
		// is open.
		_TxtTicketCnt.text = "(" + ManagerGame.instance.GetPveDragonTicketCnt().ToString() + ")";
	}


	// -------------------------------------------------
	// - INIT PROCESSING
	// -------------------------------------------------
	public void Init()
	{
		// ---------------------
		// TOP RANK PVE
		// ---------------------
		JsonData jsonDragonBossPve = JsonMapper.ToObject (_JsonData);

		bool isNoList = true;
		try{
			string dummy = jsonDragonBossPve["PveRank50"][0]["RankList"].ToString ();
		}
		catch(System.Exception){
			isNoList = jsonDragonBossPve["PveRank50"].Count == 0;
		}

		if (isNoList) {
			_GroupPveTopRankTag.SetActive (false);
			_CoverPveNoList.SetActive (true);
		} else {
			_GroupPveTopRankTag.SetActive (true);
			_CoverPveNoList.SetActive (false);

			if (_GroupPveTopRankTag.transform.childCount > 0) {
				// Removes the rows left from an earlier open so reopening does not duplicate them.
				for (int k = _GroupPveTopRankTag.transform.childCount - 1; k >= 0; k--) {
					Destroy (_GroupPveTopRankTag.transform.GetChild (k).gameObject);
				}
			}

			int listCnt = jsonDragonBossPve ["PveRank50"].Count;
			// The content height is 50 units per entry, so 10 entries give a 500-tall grid that
			// fits every row.
			int gridSize = listCnt * 50;
			RectTransform contentGridSize = _GroupPveTopRankTag.GetComponent<RectTransform> ();
			contentGridSize.sizeDelta = new Vector2 (0, gridSize);

			// Tied TotDamage values share a rank, and the next different value skips past them,
			// with plusRankCnt counting the extra ties. For 900, 900, 800: the first gets rank 1
			// (900 beats the -1000 start), the second ties and only raises plusRankCnt to 1, and
			// 800 gets 1 + 1 + 1 = 3.
			int rank = 0;
			int lastScore = - 1000 ;
			int plusRankCnt = 0;
			for (int j = 0; j < listCnt; j++) 
			{
				DtoPvpRank paramRankInfo = new DtoPvpRank ();

				int compareScore = int.Parse(jsonDragonBossPve ["PveRank50"] [j] ["TotDamage"].ToString ());
				if( compareScore > lastScore ) {
					lastScore = compareScore;
					rank ++;
					rank += plusRankCnt;
					plusRankCnt = 0;
				}
				else if (compareScore == lastScore) {
					plusRankCnt ++;
				}
				else {
					lastScore = compareScore;
					rank ++;
					rank += plusRankCnt;
					plusRankCnt = 0;
				}

				paramRankInfo.RankNum = rank.ToString();
				paramRankInfo.Nickname = jsonDragonBossPve ["PveRank50"] [j] ["Nickname"].ToString ();
				paramRankInfo.BattlePoint = jsonDragonBossPve ["PveRank50"] [j] ["TotDamage"].ToString ();

				GameObject go = Instantiate (_PF_TagPveRank);
				// SetParent keeps the world transform by default, so scale and local position are
				// reset afterwards to fit the grid.
				go.transform.SetParent (_GroupPveTopRankTag.transform);
				go.transform.localScale = new Vector3 (1f, 1f, 1f);
				go.transform.localPosition = new Vector3 (0, 0, 0);
				go.GetComponent<TagPvpRank> ().Init (paramRankInfo);
			}
		}


		// 최소정보 업데이트 (상단바)
		string nickname = jsonDragonBossPve["PveUserInfo"][0]["Nickname"].ToString();
		_DtoPvpMyInfo.Nickname = nickname;
		_TxtNickname.text = nickname;

		string nowBp = jsonDragonBossPve["PveUserInfo"][0]["TotDamage"].ToString();
		_DtoPvpMyInfo.NowBP = int.Parse(nowBp);
		_TxtMyTotDamage.text = nowBp;

		string nowRank = jsonDragonBossPve["PveUserInfo"][0]["NowRank"].ToString();
		_DtoPvpMyInfo.NowRank = int.Parse(nowRank);
		_TxtMyRank.text = nowRank;

		_DtoPvpMyInfo.PrevDT = jsonDragonBossPve["PveUserInfo"][0]["PrevDT"].ToString();
		_DtoPvpMyInfo.PrevRank = int.Parse(jsonDragonBossPve["PveUserInfo"][0]["PrevRank"].ToString());
		_DtoPvpMyInfo.PrevBonusType = jsonDragonBossPve["PveUserInfo"][0]["PrevBonusType"].ToString();
		_DtoPvpMyInfo.PrevBonusDT = jsonDragonBossPve["PveUserInfo"][0]["PrevBonusDT"].ToString();

		string ticketCnt = jsonDragonBossPve["PvPUserInfo"][0]["TicketCnt"].ToString();
		_DtoPvpMyInfo.TicketCnt = int.Parse(ticketCnt);
		_TxtTicketCnt.text = "(" + ManagerGame.instance.GetPveDragonTicketCnt().ToString() + ")";

		_IconPveAlarm.SetActive( false );
		// The alarm shows only when a reward exists and PrevBonusDT is still empty, matching the
		// claimable case in PopupPveBonus.
		if (_DtoPvpMyInfo.PrevBonusType.Length > 0 && _DtoPvpMyInfo.PrevBonusDT.Length == 0) {
			_IconPveAlarm.SetActive( true );
		}
	}


	// -------------------------------------------------
	// - POPUP PROCESSING 
	// -------------------------------------------------
	public void OpenPopup(string jsonData)
	{
		Debug.Log("OpenPopup");

		this.gameObject.SetActive (true);
		_JsonData = jsonData;

		Init ();
	}


	public void ClosePopup()
	{
		this.gameObject.SetActive (false);
	}


	// -------------------------------------------------
	// - BUTTON PROCESSING
	// -------------------------------------------------
	public void OnBtnClose()
	{
		EventManager.TriggerEvent (EventManager.KEY_SOUND_BTN_CLICK);

		ClosePopup ();
	}


	public void OnBtnBonusGet()
	{
		// The bonus popup builds its text from this object's _DtoPvpMyInfo when it opens.
		_PopupPveBonus.OpenPopup ();
	}


	public void OnBtnPvpBattle()
	{
		int ticket = ManagerGame.instance.GetPveDragonTicketCnt();
		if (ticket <= 0)
		{
			ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("PVP/POPUP_PVP_BATTLE_TICKET_EMPTY"));
			return;
		}
		ManagerGame.instance.SetPveDragonTicketCnt(ticket - 1);

		ManagerGame.instance.SetNextSceneName(ManagerGame.SCENE_PVE_DRAGON);
		ManagerGame.instance.SceneLoad(ManagerGame.SCENE_LOADING);
	}
}
