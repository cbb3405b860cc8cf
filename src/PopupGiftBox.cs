/*
 * Shows the server gift box inbox. OpenPopup calls Init, which opens a progress popup, requests
 * the list from the server and clears old entries. The reply arrives through an event at
 * OnApiGiftBoxListResult, which parses the JSON into _LstGiftBox and rebuilds the entries in
 * ChangeList. Claiming follows the same path: OnApiGiftUse stores the tag and sends its sequence
 * number, and OnApiGiftboxUseResult closes the progress popup and marks that tag as claimed.
 * Closing asks the server for a gift box check.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;



public class PopupGiftBox : MonoBehaviour
{   
    //Manager Variable
    public GameObject _Txt30daysInfo;
    [Header("- PF -")]
    public GameObject _TagGiftBox;
    public GameObject _GroupTag;
    /// <summary>
    /// Rebuilt from each list response; ChangeList reads it to size the container and fill the
    /// entries.
    /// </summary>
    public List<DtoGiftBox> _LstGiftBox;
    /// <summary>
    /// The tag whose claim is in flight; a use result is applied to whichever tag was stored last.
    /// </summary>
    public TagGiftBox _TagGiftBoxInfo;
    #region API EVENT
    
    /// <summary>
    /// Subscribed in Awake, so both results are heard as soon as the object exists and before any
    /// request is sent.
    /// </summary>
    void Awake() {
        EventManager.StartListeningPm1(EventManager.KEY_GIFTBOX_LIST_API_RESULT, OnApiGiftBoxListResult);
        EventManager.StartListeningPm1(EventManager.KEY_GIFTBOX_USE_API_RESULT, OnApiGiftboxUseResult);
    }

    void OnDestroy() {
        try {
            EventManager.StopListeningPm1(EventManager.KEY_GIFTBOX_LIST_API_RESULT, OnApiGiftBoxListResult);
            EventManager.StopListeningPm1(EventManager.KEY_GIFTBOX_USE_API_RESULT, OnApiGiftboxUseResult);

        } catch(Exception){}
    }
    #endregion


    public void Init() {
        // OnApiGiftBoxListResult closes the progress popup opened here, so a list response must
        // arrive to clear it.
        SceneMainMN.instance._UI.OnOpenPopupProgress();
        ServerApiMN.instance.OnApiGiftboxList();

        //Group Tag 밑에 자식리스트 다 삭제    
        var childCount = _GroupTag.transform.childCount;

        if (childCount > 0)
        {
            // Walks from the last index down; Unity's Destroy takes effect at the end of the
            // frame, so the child count does not change during the loop.
            for (var num = childCount-1; num >= 0; num--)
            { 
                Destroy(_GroupTag.transform.GetChild(num).gameObject);
            }
        }
    }
    
    //프리팹 사용하여 해당 매써드로 변경
    void ChangeList()
    {
        if (_LstGiftBox.Count>0)
        {
            // One copy of _Txt30daysInfo heads the list, and only when at least one gift exists.
            GameObject tmp30days = (GameObject)Instantiate(_Txt30daysInfo
                , Vector3.zero, Quaternion.identity);
            tmp30days.SetActive(true);
            tmp30days.transform.SetParent(_GroupTag.transform);
            tmp30days.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            int giftCount = _LstGiftBox.Count;
            RectTransform tRtf = _GroupTag.GetComponent<RectTransform>();
            Vector2 dsize = tRtf.sizeDelta;
            // Container height is 150 per gift plus 60 for the header line; 3 gifts give 510.
            dsize.y = (150 * giftCount)+60;
            tRtf.sizeDelta = dsize;
            
            for (int i = 0; i < giftCount; i++)
            {
                // Each entry gets its DtoGiftBox through an Init message; its local position,
                // scale and rotation are reset after parenting.
                GameObject gb = Instantiate(_TagGiftBox);
                gb.transform.SetParent(_GroupTag.transform);
                gb.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                gb.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                gb.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
                gb.SendMessage("Init",_LstGiftBox[i]);
            }
        }else{
            Debug.Log("NO DATA");
        }
        
    }
    //===============================================================
    // OPEN / CLOSE : EXP POPUP
    //===============================================================
    public void OpenPopup() {
        gameObject.SetActive(true);
        Init();
    }
    public void ClosePopup() {
        gameObject.SetActive(false);
    }
    //===============================================================
    // EVENT : BTN CLOSE
    //===============================================================
    public void OnBtnClose() {
        ClosePopup();
        ServerApiMN.instance.OnApiGiftboxCheck();
    }
    //===============================================================
    // API Result
    //===============================================================
    public void OnApiGiftBoxListResult(object param) {
        SceneMainMN.instance._UI.OnClosePopupProgress();
        // response result
        string responseString = (string)param;
        // response data
        JsonData jsonData = JsonMapper.ToObject(responseString);
        _LstGiftBox = new List<DtoGiftBox>();
        //giftboxList NULL CASE
        if (!jsonData["GiftBoxList"].ToString().Equals("NO_DATA")) {
            int giftCount = jsonData["GiftBoxList"].Count;
            //giftboxList EVENT CASE
            for(int i = 0; i < giftCount; i++) {

                // Fields are read as text, and int.Parse is used for the numeric ones; a missing
                // or non-numeric field throws and stops the rebuild.
                int seqNo = int.Parse(jsonData["GiftBoxList"][i]["SeqNoGiftBox"].ToString());
                int eventType = int.Parse(jsonData["GiftBoxList"][i]["EventType"].ToString());
                string bonusType = jsonData["GiftBoxList"][i]["BonusType"].ToString();
                string titleCode = jsonData["GiftBoxList"][i]["TitleCode"].ToString();
                int isGet = int.Parse(jsonData["GiftBoxList"][i]["IsGet"].ToString());
                _LstGiftBox.Add(new DtoGiftBox(seqNo ,titleCode, eventType, bonusType, isGet));
            }
        }
        ChangeList();
    }

    /// <summary>
    /// A TagGiftBox calls this with itself; only one claim is tracked at a time.
    /// </summary>
    public void OnApiGiftUse (TagGiftBox tag) {
        _TagGiftBoxInfo = tag;
        SceneMainMN.instance._UI.OnOpenPopupProgress();
        ServerApiMN.instance.OnApiGiftboxUse(tag._GiftBoxInfo.SeqNo);
    }

    public void OnApiGiftboxUseResult (object param) {
        SceneMainMN.instance._UI.OnClosePopupProgress();
        // response result
        string responseString = (string)param;
        // response data
        JsonData jsonData = JsonMapper.ToObject(responseString);
        // Any use result marks the stored tag through OnGiftGet.
        _TagGiftBoxInfo.OnGiftGet();
    }
}
