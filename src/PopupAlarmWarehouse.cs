/*
 * Shows a short-lived alert with gold, ruby and metal amounts. OpenPopup stores the three amounts
 * in the public fields, activates the object and calls Init. Init writes the amounts into the
 * texts, chooses between the doubled-reward group and a one-time shop hint, and schedules
 * ClosePopup after _TimeAutoClose seconds.
 */
using UnityEngine;
using UnityEngine.UI;

//===============================================================
// PopupAlarmWarehouse
//===============================================================
public class PopupAlarmWarehouse : MonoBehaviour {
    // INAPPITEM : manager variable
    // ----------------------------------------
    public long _GetGold   = 0;
    public int  _GetRuby   = 0;
    public long _GetMetal  = 0;

    // UI : manager variable
    // ----------------------------------------
    [Header("- UI -")]
    public Text _TxtGold  = null;
    public Text _TxtRuby  = null;
    public Text _TxtMetal = null;
    public Text _TxtGold2  = null;
    public Text _TxtRuby2  = null;
    public Text _TxtMetal2 = null;
    public GameObject _GroupPackage2x = null;
    public GameObject _GroupShopInfo  = null;

    // config
    // ----------------------------------------
    [Header("- CONFIG -")]
    public float _TimeAutoClose = 5f;

    //===============================================================
    public void Init() {
        // text
        // ----------------------------------------
        _TxtGold.text  = "+ " + _GetGold.ToString();
        _TxtRuby.text  = "+ " + _GetRuby.ToString();
        _TxtMetal.text = "+ " + _GetMetal.ToString();

        // group
        // ----------------------------------------
        _GroupPackage2x.SetActive(false);
        _GroupShopInfo.SetActive(false);
        // INAPPITEM : PACKAGE-1
        if (ManagerGame.instance.GetInappActiveSkill(ManagerInApp.ANDROID_INAPP_SKU_INAPP_PACKAGE_1) == 1) {
            _GroupPackage2x.SetActive(true);

            _TxtGold2.text  = "+ " + _GetGold.ToString();
            _TxtRuby2.text  = "+ " + _GetRuby.ToString();
            _TxtMetal2.text = "+ " + _GetMetal.ToString();
        } else {
            // Alarm config slot 1 acts as a seen flag: the shop hint shows on the first alert
            // without the package, then the flag is set true so later alerts skip it.
            if (!ManagerGame.instance.GetAlarmConfig(1)) {
                _GroupShopInfo.SetActive(true);
                ManagerGame.instance.SetAlarmConfig(1, true);
            }
        }
        
        // ----------------------------------------
        CancelInvoke("ClosePopup");
        Invoke("ClosePopup", _TimeAutoClose);
    }

    //===============================================================
    // OPEN/CLOSE
    //===============================================================
    public void OpenPopup(long gold, int ruby, long metal) {
        _GetGold  = gold;
        _GetRuby  = ruby;
        _GetMetal = metal;

        gameObject.SetActive(true);
        Init();
    }
    public void ClosePopup() {
        gameObject.SetActive(false);
    }

    //===============================================================
}
