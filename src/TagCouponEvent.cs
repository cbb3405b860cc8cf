/*
 * Fetches and shows an exchange coupon for another game's event, keyed by that game's package
 * name. On enable it reads any saved coupon from ManagerGame and sets the button label for either
 * request or store mode. With no coupon, the button posts hashed device identifiers and a derived
 * key to the server API in a coroutine. A returned coupon is saved and the tag re-initialised,
 * while error codes become dialogs. With a coupon, the button opens the store page for the package
 * instead.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class TagCouponEvent : MonoBehaviour
{
    [Header("- CONFIG -")]
    public string _EventGamePackage = string.Empty;
    public string _CouponNo = string.Empty;

    [Header("- UI -")]
    public Text _TxtCouponNo;
    public Text _TxtBtnAction;

    private void OnEnable()
    {
        // This runs on every enable, so a coupon saved while the tag was hidden is shown when it
        // reappears.
        Init();
    }

    private void Init() {
        _CouponNo = ManagerGame.instance.GetGameExchangeCoupon(_EventGamePackage);
        if(_CouponNo.Length == 0)
        {
            _TxtCouponNo.text = string.Empty;
            // The Localize component's term is emptied and the label is set by hand, with the term
            // chosen by whether a coupon exists.
            _TxtBtnAction.GetComponent<I2.Loc.Localize>().Term = string.Empty;
            _TxtBtnAction.text = I2.Loc.LocalizationManager.GetTermTranslation("EVENT/EVT_GAME_1_BTN_ACTION_1");
        }
        else
        {
            _TxtCouponNo.text = _CouponNo;
            _TxtBtnAction.GetComponent<I2.Loc.Localize>().Term = string.Empty;
            _TxtBtnAction.text = I2.Loc.LocalizationManager.GetTermTranslation("EVENT/EVT_GAME_1_BTN_ACTION_2");
        }
    }

    public void OnBtnAction()
    {
        // An empty coupon means none has been issued yet, so the server request is made; otherwise
        // the store page for _EventGamePackage opens.
        if (_CouponNo.Length == 0)
        {
            OnApiEventCouponGet();
            return;
        }
        else
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + _EventGamePackage);
        }
    }

    #region API Server Get

    ///------------------------------------ Server API Get Coupon

    /// <summary>
    /// 이벤트 쿠폰 배달
    /// </summary>
    public void OnApiEventCouponGet()
    {
        // GetAndroidID is called first to fill _AID and _GID; if either is still empty, a dialog
        // is shown and no request is sent.
        ServerApiMN.instance.GetAndroidID();
        if (ServerApiMN.instance._AID == (ObscuredString)string.Empty || ServerApiMN.instance._GID == (ObscuredString)string.Empty)
        {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_GOOGLE_PLAY_INFO"));
            return;
        }


        // The key is the MD5 of a fixed prefix joined with the MD5 of the AID, so it differs per
        // device; it is sent together with the hashed AID and GID.
        string key = ServerApiMN.getMD5("YOUR_COUPON_KEY_SALT_" + ServerApiMN.getMD5((string)ServerApiMN.instance._AID));

        // The endpoint is the server base URL followed by the coupon API path.
        System.Text.StringBuilder urlApiGift = new System.Text.StringBuilder("");
        urlApiGift.Append(ServerApiMN.instance._ServerApiUrl);
        urlApiGift.Append(ServerApiMN.instance._ApiEvtCouponGet);
        string url = urlApiGift.ToString();

        WWWForm form = new WWWForm();
        form.AddField("AID", ServerApiMN.getMD5((string)ServerApiMN.instance._AID));
        form.AddField("GID", ServerApiMN.getMD5((string)ServerApiMN.instance._GID));
        form.AddField("Package", _EventGamePackage);
        form.AddField("Key", key);
        form.AddField("Type", "coupon_gen");

        StartCoroutine(UploadFormEventCouponGet(url, form));

    }

    /// <summary>
    /// 이벤트 쿠폰 배달 보내고 받기
    /// </summary>
    private IEnumerator UploadFormEventCouponGet(string url, WWWForm form)
    {
        // Without a network, only a dialog is shown; otherwise a progress popup opens and the
        // request is sent after a one-second wait.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            SceneMainMN.instance._UI.OnOpenPopupProgress();

            yield return new WaitForSeconds(1.0f);

            var www = UnityEngine.Networking.UnityWebRequest.Post(url, form);
            yield return www.SendWebRequest();

            // A transport or HTTP error shows the error text in a dialog.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_API_SERVER_CHECK_1") + " " + www.error);
                SceneMainMN.instance._UI.OnClosePopupProgress();
            }
            else
            {
                // The body is parsed as JSON, and Result and Message are read from the first
                // ResultInfo entry.
                LitJson.JsonData jsonResult = LitJson.JsonMapper.ToObject(www.downloadHandler.text.Trim());
                string resultKey = jsonResult["ResultInfo"][0]["Result"].ToString();
                string resultMsg = jsonResult["ResultInfo"][0]["Message"].ToString();

                // On OK, Message is the coupon number; it is saved per package, and Init refreshes
                // the label.
                if (resultKey.Equals("OK"))
                {
                    _CouponNo = resultMsg;
                    ManagerGame.instance.SetGameExchangeCoupon(_EventGamePackage, _CouponNo);
                    Init();
                }
                else if (resultMsg.IndexOf("101") > -1) {
                    ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("EVENT/EVT_GAME_ERR_MSG_1"));
                    string[] splitValue = Utils.GetStringSplit(resultMsg);
                    if (splitValue.Length > 1)
                    {
                        _CouponNo = splitValue[1];
                        ManagerGame.instance.SetGameExchangeCoupon(_EventGamePackage, _CouponNo);
                        Init();
                    }
                }
                else if (resultMsg.Equals("001"))
                {
                    ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_API_SERVER_CHECK_3") + " " + resultMsg);
                }
                else if (resultMsg.Equals("002"))
                {
                    ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_API_SERVER_CHECK_3") + " " + resultMsg);
                }
                else if (resultMsg.Equals("9999"))
                {
                    ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_API_SERVER_CHECK_1") + " " + resultMsg);
                }
                else
                {
                    ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_API_SERVER_CHECK_4") + " " + resultMsg);
                }
            }
        }
        else
        {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_INTERNET_CHECK"));
        }
        // This runs after every branch, including the no-network one.
        SceneMainMN.instance._UI.OnClosePopupProgress();

    }

    #endregion

}
