/*
 * Runs the settings pop-up: sound and music toggles, coupon entry, nickname change, cloud backup
 * and restore, help, support mail and store review. Init copies the stored sound and music values
 * into the icons and labels, re-enables the save and load buttons, and shows the current nickname
 * as the input placeholder. Coupon and nickname input pass the same checks before anything is
 * sent: 3 to 20 characters, with none of a fixed set of symbols. A nickname request keeps the new
 * name in a field until the server's reply comes back through the event registered in Awake;
 * success saves the name and then starts a backup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupSetting : MonoBehaviour
{
    [Header("- UI COUPON -")]
    public InputField _InputCouponNo;
    public InputField _InputNickname;

    [Header("- UI SOUND -")]
    public Image _IconSound;
    public Sprite[] _IconSounds;

    public Text _TxtSound;
    public Image _IconBgm;
    public Sprite[] _IconBgms;
    public Text _TxtBgm;

    [Header("- UI Save Load -")]
    public Button _BtnSave;
    public Button _BtnLoad;

    /// <summary>
    /// Holds the nickname between the change request and its reply. It is cleared after either
    /// result, so a second request sent before the reply replaces the first.
    /// </summary>
    private string _Nickname;
    ///////////////////// UNITY FUNCIONS /////////////////////
    public void Awake()
    {
        EventManager.StartListeningPm1(EventManager.KEY_NICKNAME_DUPLE_API_RESULT, OnApiNicknameDupleResult);
    }
   

    private void OnDestroy()
    {
        try
        {
            EventManager.StopListeningPm1(EventManager.KEY_NICKNAME_DUPLE_API_RESULT, OnApiNicknameDupleResult);
        }
        catch (Exception) {}
    }

    /////////////////////// FUNCTIONS ///////////////////////

    public void Init()
    {
        int sound = ManagerGame.instance.GetConfigSound();
        ChangeSound(sound);

        int bgm = ManagerGame.instance.GetConfigBGM();
        ChangeBGM(bgm);

        // Deactivating the GameObject stops a running coroutine, so a backup or load started just
        // before closing can leave its button disabled; re-enabling here undoes that.
        _BtnSave.enabled = true;
        _BtnLoad.enabled = true;

        _Nickname = ManagerGame.instance.GetPlayerNickname();

        // With an empty nickname, the placeholder keeps the text it already has.
        if (_Nickname.Length > 0)
        {
            _InputNickname.placeholder.GetComponent<Text>().text = _Nickname;
        }
    }

    /////////////////////////////////////////////////////////

    private void ChangeSound(int sound)
    {
        // 1 means on and shows sprite 0; any other value means off and shows sprite 1. The value
        // is written back to the config even when it was just read from it.
        if (sound == 1)
        {
            _IconSound.sprite = _IconSounds[0];
            _TxtSound.text = "On";
        }
        else
        {
            _IconSound.sprite = _IconSounds[1];
            _TxtSound.text = "Off";
        }
        ManagerGame.instance.SetConfigSound(sound);
    }

    private void ChangeBGM(int value)
    {
        if (value == 1)
        {
            _IconBgm.sprite = _IconBgms[0];
            _TxtBgm.text = "On";
        }
        else
        {
            _IconBgm.sprite = _IconBgms[1];
            _TxtBgm.text = "Off";
        }
        ManagerGame.instance.SetConfigBGM(value);
    }

    /////////////////////////////////////////////////////////

    public void OpenPopup()
    {
        gameObject.SetActive(true);

        Init();
    }

    public void ClosePopup()
    {
        gameObject.SetActive(false);
    }

    /////////////////////////////////////////////////////////

    public void OnBtnClose()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);
        ClosePopup();
    }

    public void OnBtnSoundOnOff()
    {
        // Toggles between 1 and 0; a stored value other than 1 turns sound on.
        int sound = ManagerGame.instance.GetConfigSound();

        if (sound == 1)
        {
            sound = 0;
        }
        else
        {
            sound = 1;
        }

        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        ChangeSound(sound);
    }

    public void OnBtnBgmOnOff()
    {
        int bgm = ManagerGame.instance.GetConfigBGM();

        if (bgm == 1)
        {
            bgm = 0;
        }
        else
        {
            bgm = 1;
        }

        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        ChangeBGM(bgm);
    }

    public void OnBtnCouponOk()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        // The length bounds are inclusive, so 3 to 20 characters pass. "AB" is rejected with the
        // first message, and so is a 21-character code.
        if (_InputCouponNo.text.Length < 3 || _InputCouponNo.text.Length > 20)
        {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_COUPON_001"));
            return;
        }

        // Any one of these twelve symbols rejects the code with the second message.
        if (_InputCouponNo.text.Contains("!") || _InputCouponNo.text.Contains("@") || _InputCouponNo.text.Contains("#") 
            || _InputCouponNo.text.Contains("$") || _InputCouponNo.text.Contains("%") || _InputCouponNo.text.Contains("^") || _InputCouponNo.text.Contains("&") 
            || _InputCouponNo.text.Contains("*") || _InputCouponNo.text.Contains("(") || _InputCouponNo.text.Contains(")") || _InputCouponNo.text.Contains("+") 
            || _InputCouponNo.text.Contains(";"))
        {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_COUPON_002"));
            return;
        }
        ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[0]);

        ServerApiMN.instance.SendCouponAPi(_InputCouponNo.text);

        // The field is cleared right after sending, before any reply arrives.
        _InputCouponNo.text = string.Empty;
    }
    public void OnBtnEmail()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        AndroidSocialGate.SendMail("Q&A", "Q&A", "Q&A", ManagerGame.QA_EMAIL, null);
    }
    public void OnBtnDataBackup()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        // Login is requested, and then the login flag on ManagerGame decides at once whether to go
        // on; when the flag is false, only the Google Play notice is shown.
        SceneMainMN.instance._GPGS.Login();
        if (ManagerGame.instance._IsGPGsLoginSuccess == false)
        {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_GOOGLE_PLAY_INFO"));
            return;
        }

        // The save button ignores clicks for one second, so a double tap does not send two
        // backups.
        StartCoroutine(LoopButtonEnable(_BtnSave));

        ServerApiMN.instance.SaveBaseInfo();
    }
    public void OnBtnDataLoad()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        SceneMainMN.instance._GPGS.Login();
        if (ManagerGame.instance._IsGPGsLoginSuccess == false)
        {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_GOOGLE_PLAY_INFO"));
            return;
        }

        StartCoroutine(LoopButtonEnable(_BtnLoad));

        ServerApiMN.instance.DataLoad();
    }

    /// <summary>
    /// Disables only the Button component, so clicks are ignored while the image stays as it is;
    /// the wait uses scaled time.
    /// </summary>
    IEnumerator LoopButtonEnable(Button btn)
    {
        btn.enabled = false;

        yield return new WaitForSeconds(1.0f);

        btn.enabled = true;
    }


    public void OnBtnPopupHelp()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        // The settings pop-up closes before the help pop-up opens, so the two are not shown
        // together.
        ClosePopup();

        SceneMainMN.instance._UI.OnOpenPopupHelp(1);
    }

    public void OnBtnReview()
    {
        ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[0]);

        String termMsg = I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_GAME_REIVEW");

        Button.ButtonClickedEvent yesEvent = new Button.ButtonClickedEvent();
        yesEvent.AddListener(() => { ReviewDialogConfirmOk(); });
        ManageDialog.instance.DialogYesNo(termMsg, yesEvent);
    }
     
    public void ReviewDialogConfirmOk()
    {
        Application.OpenURL(ManagerGame.instance.STORE_RINK);
    }

    public void OnBtnNicknameChange()
    {

        SceneMainMN.instance._GPGS.Login();
        if (ManagerGame.instance._IsGPGsLoginSuccess == false)
        {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_GOOGLE_PLAY_INFO"));
            return;
        }

        // Same length and symbol rules as the coupon, with nickname messages. The login check
        // comes first, so a signed-out player sees only the Google Play notice.
        if (_InputNickname.text.Length < 3 || _InputNickname.text.Length > 20)
        {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("POPUP/POPUP_NICK_INFO_2"));
            return;
        }

        if (_InputNickname.text.Contains("!") || _InputNickname.text.Contains("@") || _InputNickname.text.Contains("#") 
            || _InputNickname.text.Contains("$") || _InputNickname.text.Contains("%") || _InputNickname.text.Contains("^") || _InputNickname.text.Contains("&") 
            || _InputNickname.text.Contains("*") || _InputNickname.text.Contains("(") || _InputNickname.text.Contains(")") || _InputNickname.text.Contains("+")
            || _InputNickname.text.Contains(";"))
        {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("POPUP/POPUP_NICK_INFO_3"));
            return;
        }

        // The name is kept for the reply handler, and the input is cleared at once.
        _Nickname = _InputNickname.text;
        ServerApiMN.instance.ReqNicknameChange(_Nickname);

        _InputNickname.text = string.Empty;
    }

    public void OnApiNicknameDupleResult(object param)
    {
        // The reply must be numeric text, or int.Parse throws. Only 1 accepts the name; anything
        // else shows the name-in-use message.
        int reVal = int.Parse(param.ToString());

        if (reVal == 1)
        {
            _InputNickname.placeholder.GetComponent<Text>().text = _Nickname;

            ManagerGame.instance.SetPlayerNickname(_Nickname);

            _Nickname = string.Empty;

            // After success, the new name is saved to the cloud through the same path as the
            // backup button, including its login check and one-second lock.
            OnBtnDataBackup();
        }
        else
        {
            _Nickname = string.Empty;
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_NICK_USED"));
        }
    }

    //////////////////////////////////////////////////////////
}
