/*
 * Shows last week's raid reward and lets the player claim it. The text is built from the
 * _DtoPvpMyInfo owned by the parent PopupPveDragon: an empty PrevBonusType means no reward, an
 * empty PrevBonusDT means unclaimed, and anything else means already claimed. OnBtnBonusOk asks
 * the server to grant an unclaimed reward. The reply comes back through an EventManager listener,
 * which adds the gems and gold locally, marks the reward claimed, hides the parent's alarm icon
 * and redraws the text.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;
using DG.Tweening;
using System.Text;
using LitJson;
using System.Linq;

public class PopupPveBonus : MonoBehaviour
{
	[Header("- UI -")]
	public Text _TxtMessage;
	public Text _TxtBtnOk;

	private PopupPveDragon 	_PopupPveDragon;
	private string _JsonData = string.Empty;


	// -------------------------------------------------
	// - INITIALIZE PROCESSING
	// -------------------------------------------------
	void Awake()
	{
		// Registered once for the object's lifetime and removed in OnDestroy, so the result
		// handler runs whether or not the popup is showing.
		EventManager.StartListeningPm1(EventManager.KEY_PVE_BONUS_GET_API_RESULT, OnApiPveBonusGetResult);
	}


	void OnDestroy()
	{
		try {
			EventManager.StopListeningPm1(EventManager.KEY_PVE_BONUS_GET_API_RESULT, OnApiPveBonusGetResult);
		}
		catch (System.Exception) {
		}
	}


	// -------------------------------------------------
	// - INIT PROCESSING
	// -------------------------------------------------
	void Init()
	{
		// _PopupPveDragon is only set here, so OpenPopup must run before OnBtnBonusOk or the API
		// result handler use it.
		_PopupPveDragon = this.GetComponentInParent<PopupPveDragon>();

		StringBuilder sb = new StringBuilder ();

		sb.Append( LocalizationManager.GetTermTranslation("POPUP/POPUP_PVP_BONUS_TITLE") );//빙하 지하감옥 토벌 보상
		sb.Append( "\n" );
		sb.Append( "\n" );

		if (_PopupPveDragon._DtoPvpMyInfo.PrevBonusType.Length == 0)
		{
			sb.Append( "\n" );
			sb.Append( LocalizationManager.GetTermTranslation("POPUP/POPUP_PVP_MSG_TYPE_3") );//보상이 없습니다.\n\n지하감옥 토벌대 참여로\n다음주에는 보상을 획득해 보세요!
		}
		else
		{
			sb.Append( string.Concat(_PopupPveDragon._DtoPvpMyInfo.PrevDT, " ", _PopupPveDragon._DtoPvpMyInfo.PrevRank , LocalizationManager.GetTermTranslation("TERM/TERM_RANK_NO")) );//통 1위
			sb.Append( "\n" );
			string bonusType = _PopupPveDragon._DtoPvpMyInfo.PrevBonusType;
			// The split parts are read by position: part 0 is "R" with the gem count in part 1,
			// and part 2 is "G" with the gold count in part 3. PrevBonusType must therefore yield
			// at least four parts.
			string[] splitch = Utils.GetStringSplit(bonusType);

			//루비가 있으면
			if(splitch[0].Equals("R"))
			{
				sb.Append( LocalizationManager.GetTermTranslation("TITLE/TITLE_RUBY") );//루비
				sb.Append( " " );
				sb.Append( int.Parse(splitch[1]) );
				sb.Append( LocalizationManager.GetTermTranslation("TERM/TERM_RUBY_CNT") );//개	
				sb.Append( " " );
				sb.Append( "\n" );
			}

			//골드가 있으면
			if(splitch[2].Equals("G"))
			{
				// Gold is stored in units of 100000, so a part of "3" shows as 300000 gold.
				// Parsing as long keeps the product in 64 bits.
				long goldCnt = long.Parse(splitch[3]) * 100000 ; //10만곱
				sb.Append( LocalizationManager.GetTermTranslation("TITLE/TITLE_GOLD") );//골드
				sb.Append( " " );
				sb.Append( goldCnt );
				sb.Append( " " );
				sb.Append( "\n" );
				sb.Append( "\n" );
			}

			if (_PopupPveDragon._DtoPvpMyInfo.PrevBonusDT.Length == 0) 
			{
				sb.Append( LocalizationManager.GetTermTranslation("POPUP/POPUP_PVP_MSG_TYPE_1") );//지하감옥 토벌 보상을 획득 하시겠습니까?
				// Clearing the Localize term stops I2 from replacing this label with the term's
				// translation.
				_TxtBtnOk.GetComponent<Localize>().Term = string.Empty;
				_TxtBtnOk.text = LocalizationManager.GetTermTranslation("TITLE/TITLE_BTN_GET");
			} 
			else 
			{
				sb.Append( LocalizationManager.GetTermTranslation("POPUP/POPUP_PVP_MSG_TYPE_2") );//보상을 이미 획득하셨습니다.\n\n다음주에 보상을 획득해 보세요!
				_TxtBtnOk.text = LocalizationManager.GetTermTranslation("TITLE/TITLE_BTN_OK");
			}
		}
		_TxtMessage.GetComponent<Localize> ().Term = string.Empty;
		_TxtMessage.text = sb.ToString ();
	}


	// -------------------------------------------------
	// - API PROCESSING 
	// -------------------------------------------------
	public void OnApiPveBonusGetResult(object param)  
	{
		string jsonData = (string)param;
		// Only the reply "1" counts as success. Any other reply leaves the reward unclaimed and
		// the text unchanged.
		if (jsonData.Equals ("1")) 
		{
			// A non-empty PrevBonusDT marks the reward claimed in the shared dto, which turns
			// OnBtnBonusOk into a plain close and keeps the parent's alarm off.
			_PopupPveDragon._DtoPvpMyInfo.PrevBonusDT = "OK";
			string bonusType = _PopupPveDragon._DtoPvpMyInfo.PrevBonusType;
			string[] splitch = Utils.GetStringSplit(bonusType);

			//루비가 있으면
			if(splitch[0].Equals("R"))
			{
				int rubyCnt = int.Parse(splitch[1]);
				ManagerGame.instance.AddRuby(rubyCnt);
			}

			//골드가 있으면
			if(splitch[2].Equals("G"))
			{
				long goldCnt = long.Parse(splitch[3]) * 100000; //10만곱
				ManagerGame.instance.AddGold(goldCnt);
			}

			_PopupPveDragon._IconPveAlarm.SetActive( false );

			// Redraws so the popup now shows the already-claimed message.
			Init ();
		} 
		else 
		{
		}
	}


	// -------------------------------------------------
	// - POPUP PROCESSING 
	// -------------------------------------------------
	public void OpenPopup()
	{
		this.gameObject.SetActive (true);
		Init ();
	}


	public void ClosePopup()
	{
		this.gameObject.SetActive (false);
	}


	// -------------------------------------------------
	// - BUTTON PROCESSING
	// -------------------------------------------------
	public void OnBtnBonusOk()
	{
		// The request is sent only for a reward that exists and is unclaimed. The popup stays open
		// until the result handler redraws it.
		if (_PopupPveDragon._DtoPvpMyInfo.PrevBonusDT.Length == 0 && _PopupPveDragon._DtoPvpMyInfo.PrevBonusType.Length != 0) 
		{
			ManagerGame.instance.AudioPlayOneShot (ManagerGame.instance._SoundEffects[0]);
			ServerApiMN.instance.OnApiPveBonusGet();
		}
		else
		{
			ManagerGame.instance.AudioPlayOneShot (ManagerGame.instance._SoundEffects[0]);
			ClosePopup();
		}
	}


	public void OnBtnClose()
	{
		ManagerGame.instance.AudioPlayOneShot (ManagerGame.instance._SoundEffects[0]);
		ClosePopup ();
	}
}
