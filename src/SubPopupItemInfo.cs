/*
 * Shows the detail popup for one inventory slot and carries out the actions on it. OpenPopup
 * stores the tag slot and its data, shows the popup, then calls Init, which fills the icon, name,
 * levels, stars and up to five attributes. Init also chooses which action buttons appear from the
 * inventory type, the parts of the item id and the parent hero's type. Each handler hands its work
 * to a sub-popup or to the parent PopupHeroInfo's weapon panel, or opens a dialog. Init and the
 * handlers read _InvenSlot, and they need a PopupHeroInfo ancestor.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class SubPopupItemInfo : MonoBehaviour
{
	[Header ("- UI -")]
	public GameObject _BG;

	public Image _Icon;

	public Text _TxtItemName;

	public Text _TxtEnchantLv;

	public Text _TxtItemLv;

	public Text _TxtTitleAttr1;

	public Text _TxtTitleAttr1Point;

	public Text _TxtTitleAttr2;

	public Text _TxtTitleAttr2Point;

	public Text _TxtTitleAttr3;

	public Text _TxtTitleAttr3Point;

	public Text _TxtTitleAttr4;

	public Text _TxtTitleAttr4Point;

	public Text _TxtTitleAttr5;

	public Text _TxtTitleAttr5Point;

	public Button _BtnUse;

	public Button _BtnEquip;

	public Button _BtnRelease;

	public Button _BtnEnchant;

	public Button _BtnEvolution;

	public Button _BtnDismantle;

	public Button _BtnAttrChange;

	public Button _BtnHelp;

	public GameObject[] _RareLvStar;

	public GameObject[] _ArrGroupStar;

	public Text _TxtHelpEvolution;

	[Header ("- POPUP -")]
	public SubPopupItemEnchant _SubPopupItemEnchant;

	public SubPopupItemEvolution _SubPopupItemEvolution;

	public SubPopupItemAttrChange _SubPopupItemAttrChange;

	[Header ("- Config -")]
	public DtoInvenSlot _InvenSlot;

	/// <summary>
	/// UI tag of the shown slot; re-initialised after equipping and handed over when dismantling.
	/// </summary>
	public TagInvenSlot _TagSlot;

	/// <summary>
	/// Rebuilds the display from _InvenSlot; toggled elements are hidden first and then shown as
	/// needed, so reopening for another item does not keep the last item's buttons.
	/// </summary>
	public void Init ()
	{
		Sprite spAfter = SceneMainMN.instance._LibItem.GetItemIcon (_InvenSlot.ItemInfo.ItemId);
		// If no icon is found, the previous sprite stays in place.
		if (spAfter != null) {
			_Icon.sprite = spAfter;
		}

		for (int i = 0; i < _RareLvStar.Length; i++) {
			_RareLvStar [i].SetActive (false);
		}

		_TxtItemName.text = I2.Loc.LocalizationManager.GetTermTranslation ("ITEM/" + _InvenSlot.ItemInfo.ItemId);
		_TxtItemLv.text = "Lv." + _InvenSlot.ItemInfo.ItemLv;

		if (_InvenSlot.EnchantLv > 0) {
			_TxtEnchantLv.gameObject.SetActive (true);
			_TxtEnchantLv.text = "+" + _InvenSlot.EnchantLv;
		} else {
			_TxtEnchantLv.gameObject.SetActive (false);
		}

		_BtnAttrChange.gameObject.SetActive (false);
		_ArrGroupStar [0].SetActive (false);
		_ArrGroupStar [1].SetActive (false);
		_ArrGroupStar [2].SetActive (false);
		// Rare level picks the star group: below 6 uses group 0 and lights one star per level, so
		// RareLv 3 lights stars 0 to 2 in the item's colour; 6 uses group 1 and 7 uses group 2;
		// higher levels show no group.
		if (_InvenSlot.RareLv < 6) {
			_ArrGroupStar [0].SetActive (true);

			for (int i = 0; i < _InvenSlot.RareLv; i++) {
				_RareLvStar [i].SetActive (true);
				_RareLvStar [i].GetComponent<Image> ().color = SceneMainMN.instance._LibItem.GetItemNumberColor (_InvenSlot.ItemInfo.ItemId);
			}
		} else if(_InvenSlot.RareLv == 6){
			_ArrGroupStar [1].SetActive (true);

			// The attribute change button appears only at rare level 6 or 7, and only when the
			// first part of the item id is "D".
			string[] idParts = Utils.GetStringSplit (_InvenSlot.ItemInfo.ItemId);

			if (idParts[0].Equals("D")) {
				_BtnAttrChange.gameObject.SetActive (true);
			}
		} else if(_InvenSlot.RareLv == 7){
			_ArrGroupStar [2].SetActive (true);

			string[] idParts = Utils.GetStringSplit (_InvenSlot.ItemInfo.ItemId);

			if (idParts[0].Equals("D")) {
				_BtnAttrChange.gameObject.SetActive (true);
			}
		}


		// The first attribute title is always set, but its value text is written only when the
		// value is positive.
		string makeItemAttrTxt = I2.Loc.LocalizationManager.GetTermTranslation ("ITEM_ATTR/" + _InvenSlot.ItemInfo.AttrId1);
		_TxtTitleAttr1.text = makeItemAttrTxt;
		if (_InvenSlot.ItemInfo.AttrValue1 > 0) {
			_TxtTitleAttr1Point.text = GetChangeItemAttrFloat (_InvenSlot.ItemInfo.AttrId1, _InvenSlot.ItemInfo.AttrValue1);
		}

		_TxtTitleAttr2.gameObject.SetActive (false);
		_TxtTitleAttr3.gameObject.SetActive (false);
		_TxtTitleAttr4.gameObject.SetActive (false);
		_TxtTitleAttr5.gameObject.SetActive (false);

		_TxtTitleAttr2Point.gameObject.SetActive (false);
		_TxtTitleAttr3Point.gameObject.SetActive (false);
		_TxtTitleAttr4Point.gameObject.SetActive (false);
		_TxtTitleAttr5Point.gameObject.SetActive (false);

		// Attributes 2 to 5 were hidden above and come back only when their value is positive.
		if (_InvenSlot.ItemInfo.AttrValue2 > 0) {
			_TxtTitleAttr2.gameObject.SetActive (true);
			_TxtTitleAttr2Point.gameObject.SetActive (true);

			makeItemAttrTxt = I2.Loc.LocalizationManager.GetTermTranslation ("ITEM_ATTR/" + _InvenSlot.ItemInfo.AttrId2);
			_TxtTitleAttr2.text = makeItemAttrTxt;
			_TxtTitleAttr2Point.text = GetChangeItemAttrFloat (_InvenSlot.ItemInfo.AttrId2, _InvenSlot.ItemInfo.AttrValue2);
		}

		if (_InvenSlot.ItemInfo.AttrValue3 > 0) {
			_TxtTitleAttr3.gameObject.SetActive (true);
			_TxtTitleAttr3Point.gameObject.SetActive (true);

			makeItemAttrTxt = I2.Loc.LocalizationManager.GetTermTranslation ("ITEM_ATTR/" + _InvenSlot.ItemInfo.AttrId3);
			_TxtTitleAttr3.text = makeItemAttrTxt;
			_TxtTitleAttr3Point.text = GetChangeItemAttrFloat (_InvenSlot.ItemInfo.AttrId3, _InvenSlot.ItemInfo.AttrValue3);
		}

		if (_InvenSlot.ItemInfo.AttrValue4 > 0) {
			_TxtTitleAttr4.gameObject.SetActive (true);
			_TxtTitleAttr4Point.gameObject.SetActive (true);

			makeItemAttrTxt = I2.Loc.LocalizationManager.GetTermTranslation ("ITEM_ATTR/" + _InvenSlot.ItemInfo.AttrId4);
			_TxtTitleAttr4.text = makeItemAttrTxt;
			_TxtTitleAttr4Point.text = GetChangeItemAttrFloat (_InvenSlot.ItemInfo.AttrId4, _InvenSlot.ItemInfo.AttrValue4);
		}

		if (_InvenSlot.ItemInfo.AttrValue5 > 0) {
			_TxtTitleAttr5.gameObject.SetActive (true);
			_TxtTitleAttr5Point.gameObject.SetActive (true);

			makeItemAttrTxt = I2.Loc.LocalizationManager.GetTermTranslation ("ITEM_ATTR/" + _InvenSlot.ItemInfo.AttrId5);
			_TxtTitleAttr5.text = makeItemAttrTxt;
			_TxtTitleAttr5Point.text = GetChangeItemAttrFloat (_InvenSlot.ItemInfo.AttrId5, _InvenSlot.ItemInfo.AttrValue5);
		}

		_BtnUse.gameObject.SetActive (false);
		_BtnEquip.gameObject.SetActive (false);
		_BtnEnchant.gameObject.SetActive (false);
		_BtnRelease.gameObject.SetActive (false);
		_BtnDismantle.gameObject.SetActive (false);
		_BtnEvolution.gameObject.SetActive (false);

		_TxtHelpEvolution.gameObject.SetActive (false);
		_BtnHelp.gameObject.SetActive (false);

		// splits[0] and splits[1] of the item id decide the buttons, together with the hero type
		// held by the parent's weapon panel.
		string[] splits = Utils.GetStringSplit (_InvenSlot.ItemInfo.ItemId);
		int heroType = GetComponentInParent<PopupHeroInfo> ()._PopupHeroWeapon._HeroType;
		// In inventory type 1, "D" items, or items whose second part fits the hero (1 "M", 2 "S",
		// 3 "A"), get equip, enchant and dismantle; other "D" or "W" items get only enchant and
		// dismantle.
		if (_InvenSlot.InvenType == 1) {
			if (splits[0].Equals("D") || (heroType == 1 && splits[1].Equals("M")) || (heroType == 2 && splits[1].Equals("S")) || (heroType == 3 && splits[1].Equals("A"))) {
				_BtnEquip.gameObject.SetActive (true);
				_BtnEnchant.gameObject.SetActive (true);
				_BtnDismantle.gameObject.SetActive (true);
			} else
				if (splits[0].Equals("D") || splits[0].Equals("W")) {
				_BtnEnchant.gameObject.SetActive (true);
				_BtnDismantle.gameObject.SetActive (true);
			}
			// Evolution and its help show for rare level 5 or 6, whatever the item kind.
			if (_InvenSlot.RareLv == 5 || _InvenSlot.RareLv == 6) {
				_BtnEvolution.gameObject.SetActive (true);
				_TxtHelpEvolution.gameObject.SetActive (true);
				_BtnHelp.gameObject.SetActive (true);
			}

			//룬만 사용할수 있다(장비에는 없음)
			if (splits[0].Equals("E") || splits[0].Equals("S")) {
				_BtnUse.gameObject.SetActive (true);
			}

		} else
		if (_InvenSlot.InvenType == 2) {
			_BtnEnchant.gameObject.SetActive (true);
			_BtnRelease.gameObject.SetActive (true);
		}

		// This runs last, so enchant is hidden at or above the max level for this rare level, even
		// when a branch above showed it.
		DtoItemEnchant itemEnchantRes = SceneMainMN.instance._LibItem.GetItemEnchantRes (_InvenSlot.RareLv);
		if (_InvenSlot.EnchantLv >= itemEnchantRes.MaxLv) {
			_BtnEnchant.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Formats an attribute value for display: "ATTR_007" gets one decimal and every other id none,
	/// both with group separators under the current culture, e.g. 1234.56 becomes "1,234.6" or
	/// "1,235".
	/// </summary>
	public string GetChangeItemAttrFloat (string attrId, float value)
	{
		string strValue = string.Empty;
		if (attrId.Equals ("ATTR_007")) {
			strValue = value.ToString ("N1");
		} else {
			strValue = value.ToString ("N0");
		}
		return strValue;
	}

	/// <summary>
	/// The slot must be stored before Init, because Init reads _InvenSlot.
	/// </summary>
	public void OpenPopup (TagInvenSlot tagSlot)
	{
		_TagSlot = tagSlot;
		_InvenSlot = tagSlot._InvenSlot;

		_BG.SetActive (true);
		gameObject.SetActive (true);
		Init ();
	}

	public void ClosePopup ()
	{
		// Asks the parent to refresh the hero's attribute info before the popup hides.
		GetComponentInParent<PopupHeroInfo> ().ChangeHeroAttrInfo ();

		_BG.SetActive (false);
		gameObject.SetActive (false);
	}

	public void OnBtnClose ()
	{
		EventManager.TriggerEvent (EventManager.KEY_SOUND_BTN_CLICK);
		ClosePopup ();
	}

	public void OnBtnUse ()
	{
		EventManager.TriggerEvent (EventManager.KEY_SOUND_BTN_CLICK);

	}

	public void OnBtnEquip ()
	{
		EventManager.TriggerEvent (EventManager.KEY_SOUND_BTN_CLICK);

		// 장비에서 사용중인 인벤슬롯 타입
		int makeInvenType = _InvenSlot.InvenType;
		// 장비에서 사용중인 슬롯번호
		int makeSlotNo = _InvenSlot.SlotNo;

		// The type and slot number were read before the equip change, and _TagSlot is
		// re-initialised with those values.
		transform.GetComponentInParent<PopupHeroInfo> ()._PopupHeroWeapon.ChangeHeroEquip (_InvenSlot);
		_TagSlot.Init (makeInvenType, makeSlotNo);

		ManagerGame.instance.AudioPlayOneShot (ManagerGame.instance._SoundEffects [0]);
		ClosePopup ();
	}

	public void OnBtnRelease ()
	{
		transform.GetComponentInParent<PopupHeroInfo> ()._PopupHeroWeapon.ReleaseHeroEquip (_InvenSlot);

		EventManager.TriggerEvent (EventManager.KEY_SOUND_BTN_CLICK);
		ClosePopup ();
	}

	public void OnBtnEnchant ()
	{
		EventManager.TriggerEvent (EventManager.KEY_SOUND_BTN_CLICK);

		_SubPopupItemEnchant.OpenPopup (_InvenSlot);
	}

	public void OnBtnDismantle ()
	{
		EventManager.TriggerEvent (EventManager.KEY_SOUND_BTN_CLICK);

		// The confirm text shows the metal count, but an enchanted item or one at rare level 6
		// gets a general message instead; the Yes button runs OnCompleteDismantle.
		int makeCnt = SceneMainMN.instance._LibItem.GetDismantleMetalCnt (_InvenSlot.RareLv, _InvenSlot.RareLv);
		string chkTxt = string.Format (I2.Loc.LocalizationManager.GetTermTranslation ("DIALOG/DLG_MSG_ITEM_DISMANTLE_INFO_1"), makeCnt);
		if (_InvenSlot.EnchantLv > 0 || _InvenSlot.RareLv == 6) {
			chkTxt = I2.Loc.LocalizationManager.GetTermTranslation ("DIALOG/DLG_MSG_ITEM_DISMANTLE_INFO_2");
		}

		UnityEngine.UI.Button.ButtonClickedEvent onClick = new UnityEngine.UI.Button.ButtonClickedEvent ();
		onClick.AddListener (delegate {
			OnCompleteDismantle ();
		});
		ManageDialog.instance.DialogYesNo (chkTxt, onClick);
	}

	/// <summary>
	/// Refunds the enchant costs, reports them, then has the parent remove the item and recount the
	/// inventory.
	/// </summary>
	public void OnCompleteDismantle ()
	{
		DtoItemEnchant itemEnchantRes = SceneMainMN.instance._LibItem.GetItemEnchantRes (_InvenSlot.RareLv);
		// 골드
		int makeRuby = 0;
		long makeGold = 0;
		long makeMetalCnt = 0;
		// Sums cost kinds 1, 2 and 3 for each enchant step from 0 to EnchantLv-1, so EnchantLv 2
		// adds the costs of steps 0 and 1 as gold, metal and ruby.
		if (_InvenSlot.EnchantLv > 0) {
			for (int i = 0; i < _InvenSlot.EnchantLv; i++) {
				makeGold += itemEnchantRes.Cost (1, i);
				makeMetalCnt += itemEnchantRes.Cost (2, i);
				// 인챈트를 했으면 금괴와 루비지급
				makeRuby += (int)itemEnchantRes.Cost (3, i);
			}

			ManagerGame.instance.AddGold (makeGold);
			ManagerGame.instance.AddMetalCnt (makeMetalCnt);
			ManagerGame.instance.AddRuby (makeRuby);

			StringBuilder sbTemp = new StringBuilder ();
			sbTemp.Append (I2.Loc.LocalizationManager.GetTermTranslation ("TITLE/TITLE_GOLD"));
			sbTemp.Append (" ");
			sbTemp.Append (makeGold.ToString ());

			sbTemp.Append (", ");
			sbTemp.Append (I2.Loc.LocalizationManager.GetTermTranslation ("TITLE/TITLE_METAL"));
			sbTemp.Append (" ");
			sbTemp.Append (makeMetalCnt.ToString ());

			// Rubies are listed in the message only when the sum is positive.
			if (makeRuby > 0) {
				sbTemp.Append (", ");
				sbTemp.Append (I2.Loc.LocalizationManager.GetTermTranslation ("TITLE/TITLE_RUBY"));
				sbTemp.Append (" ");
				sbTemp.Append (makeRuby.ToString ());
			}

			string chkTxt = string.Format (I2.Loc.LocalizationManager.GetTermTranslation ("DIALOG/DLG_MSG_ITEM_DISMANTLE_COMPLETE_2"), sbTemp.ToString ());
			ManageDialog.instance.DialogOk (chkTxt);
		} else {
			// An item that was never enchanted reports only the metal count from the item library.
			int makeAddMetalCnt = SceneMainMN.instance._LibItem.GetDismantleMetalCnt (_InvenSlot.RareLv, _InvenSlot.RareLv);

			string chkTxt = string.Format (I2.Loc.LocalizationManager.GetTermTranslation ("DIALOG/DLG_MSG_ITEM_DISMANTLE_COMPLETE_1"), makeAddMetalCnt);
			ManageDialog.instance.DialogOk (chkTxt);
		}

		// Removal and count refresh come before ClosePopup, so the parent refreshes its attributes
		// with the item already gone.
		transform.GetComponentInParent<PopupHeroInfo> ()._PopupHeroWeapon.OnDismantleItem (_TagSlot);
		transform.GetComponentInParent<PopupHeroInfo> ()._PopupHeroWeapon.UiUpdateInvenCnt ();
		ClosePopup ();
	}

	public void OnBtnEvolution ()
	{
		EventManager.TriggerEvent (EventManager.KEY_SOUND_BTN_CLICK);

		// Evolution needs an exact enchant level: 80 at rare level 5 and 150 at rare level 6; any
		// other level shows a dialog and stops.
		if (_InvenSlot.RareLv == 5 && _InvenSlot.EnchantLv != 80) {
			string strText = I2.Loc.LocalizationManager.GetTermTranslation ("DIALOG/DLG_MSG_ITEM_5_STAR_EVOLUTION_MAX_LV");
			ManageDialog.instance.DialogOk (strText);
			return;
		}

		if (_InvenSlot.RareLv == 6 && _InvenSlot.EnchantLv != 150) {
			string strText = I2.Loc.LocalizationManager.GetTermTranslation ("DIALOG/DLG_MSG_ITEM_6_STAR_EVOLUTION_MAX_LV");
			ManageDialog.instance.DialogOk (strText);
			return;
		}

		int maxInvenCnt = ManagerGame.instance.GetMaxInvenCnt ();
		int evoSlotNo = -1;

		// Scans inventory slots 1 to max, skipping its own slot, for the first other slot with the
		// same item id, rare level and required enchant level; that slot number goes to the
		// evolution popup.
		if (_InvenSlot.RareLv == 5) {
			for (int i = 1; i <= maxInvenCnt; i++) {
				if (_InvenSlot.SlotNo == i) {
					continue;
				}
				DtoInvenSlot tSlot = ManagerGame.instance.GetInvenItemSlot (i);

				if (tSlot.ItemInfo.ItemId.Equals (_InvenSlot.ItemInfo.ItemId) && tSlot.RareLv == 5 && tSlot.EnchantLv == 80) {
					evoSlotNo = i;
					break;
				}
			}
		} else if (_InvenSlot.RareLv == 6) {
			for (int i = 1; i <= maxInvenCnt; i++) {
				if (_InvenSlot.SlotNo == i) {
					continue;
				}
				DtoInvenSlot tSlot = ManagerGame.instance.GetInvenItemSlot (i);

				if (tSlot.ItemInfo.ItemId.Equals (_InvenSlot.ItemInfo.ItemId) && tSlot.RareLv == 6 && tSlot.EnchantLv == 150) {
					evoSlotNo = i;
					break;
				}
			}
		}

		// With no matching slot found, evoSlotNo stays -1 and a dialog for that rare level is
		// shown instead.
		if (_InvenSlot.RareLv == 5 && evoSlotNo == -1) {
			string strText = I2.Loc.LocalizationManager.GetTermTranslation ("POPUP/POPUP_ITEM_EVOLUTION_ITEM_CHECK");
			ManageDialog.instance.DialogOk (strText);
			return;
		}

		if (_InvenSlot.RareLv == 6 && evoSlotNo == -1) {
			string strText = I2.Loc.LocalizationManager.GetTermTranslation ("POPUP/POPUP_ITEM_EVOLUTION_ITEM_6_CHECK");
			ManageDialog.instance.DialogOk (strText);
			return;
		}

		EventManager.TriggerEvent (EventManager.KEY_SOUND_BTN_CLICK);
		_SubPopupItemEvolution.OpenPopup (_InvenSlot, evoSlotNo);
	}

	public void OnBtnAttrIdChange ()
	{
		EventManager.TriggerEvent (EventManager.KEY_SOUND_BTN_CLICK);

		string[] splits = Utils.GetStringSplit (_InvenSlot.ItemInfo.ItemId);
		// The third part of the item id is parsed as a number: up to 3 passes slot 1 with
		// attribute 2's id and value, above 3 passes slot 2 with attribute 1's; int.Parse throws
		// if that part is not numeric.
		int makeSlot = 1;

		string makeChangeAttrId = string.Empty;
		string makeChangeAttrValue = string.Empty;

		// Acc001 -> '1' Att 장식내에서 공격력 오른쪽 두번째 위치
		// Acc002 -> '2' HP 장신구 내에서 HP 왼쪽 첫번째 위치
		if (int.Parse (splits [2]) <= 3) {
			makeSlot = 1;
			makeChangeAttrId = _InvenSlot.ItemInfo.AttrId2;
			makeChangeAttrValue = _InvenSlot.ItemInfo.AttrValue2.ToString ();
		} else {
			makeSlot = 2;
			makeChangeAttrId = _InvenSlot.ItemInfo.AttrId1;
			makeChangeAttrValue = _InvenSlot.ItemInfo.AttrValue1.ToString ();
		}

		_SubPopupItemAttrChange.OpenPopup (makeSlot, makeChangeAttrId, makeChangeAttrValue);
	}

	public void OnBtnHelp ()
	{
		EventManager.TriggerEvent (EventManager.KEY_SOUND_BTN_CLICK);

		// Opens help page 2.
		SceneMainMN.instance._UI.OnOpenPopupHelp (2);
	}
}
