/*
 * Shows one hero with two tabs, weapons and skills. OpenPopup stores the hero type, and Init
 * resets to the weapon tab, hides the skill sub-popup, refreshes the face buttons and opens the
 * weapon view for that hero. OnBtnTab hides both sub-views and opens the chosen one, and it
 * ignores a press on the tab already shown. Closing raises KEY_VILLAGE_HERO_INFO_UPDATE before
 * hiding.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//===============================================================
// PopupHeroInfo
//===============================================================
public class PopupHeroInfo : MonoBehaviour {
    // POPUP : manager variable
    // ----------------------------------------
    [Header("- Sub Popup -")]
    public PopupHeroWeapon         _PopupHeroWeapon = null;
    public SubPopupSkill _SubPopupSkill  = null;
    public PopupItemDestroyOption _PopupItemDestroyOption = null;

    // CUSTOM : manager variable
    // ----------------------------------------
    [Header("- HERO FACE -")]
    public TagHeroFace[] _ArrHeroFace = null;

    // config
    // ----------------------------------------
    [Header("- CONFIG -")]
    public int _HeroType  = 1;
    public int _PopupType = 1;  // 1 = TAB1 (HERO WEAPON) / 2 = TAB2 (HERO SKILL)

    //===============================================================
    public void Init() {
        // Every open starts on the weapon tab, whatever tab was chosen last.
        _PopupType = 1;
        _SubPopupSkill.gameObject.SetActive(false);
        InitHeroFace();
        OpenHeroWeapon();
    }

    //===============================================================
    public void OpenHeroWeapon() {
        // OpenPopup comes before ChangeHero, so the weapon view is already active when the hero is
        // set.
        _PopupHeroWeapon.OpenPopup();
        _PopupHeroWeapon.ChangeHero(_HeroType);
    }
    public void OpenHeroSkill() {
        _SubPopupSkill.OpenPopup(_HeroType);
    }

    //===============================================================
    // OPEN/CLOSE
    //===============================================================
    public void OpenPopup(int heroType) {
        _HeroType = heroType;
        gameObject.SetActive(true);
        Init();
    }
    public void ClosePopup() {
        gameObject.SetActive(false);
    }
    public void OnBtnClose() {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);
        EventManager.TriggerEvent(EventManager.KEY_VILLAGE_HERO_INFO_UPDATE);
        ClosePopup();
    }

    //===============================================================
    public void OnBtnTab(int type) {
        // Pressing the current tab returns early, with no sound and no reopen.
        if (_PopupType == type) {
            return;
        }
        _PopupType = type;

        _PopupHeroWeapon.gameObject.SetActive(false);
        _SubPopupSkill.gameObject.SetActive(false);
        
        if (_PopupType == 1) {
            OpenHeroWeapon();
        } else {
            // Any type other than 1 opens the skill tab.
            OpenHeroSkill();
        }

        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);
    }

    //===============================================================
    public void InitHeroFace() {
        int max = _ArrHeroFace.Length;
        for (int i = 0; i < max; i++) {
            // Heroes 1 to 3 are always shown. From hero 4 on, a face is hidden when
            // GetHeroAddCheck returns 2 and shown otherwise; with five faces and hero 5 returning
            // 2, faces 1 to 4 show.
            if ((i + 1) <= 3) {
                _ArrHeroFace[i].gameObject.SetActive(true);
                _ArrHeroFace[i].Init(i + 1);
            } else {
                if (ManagerGame.instance.GetHeroAddCheck(i + 1) == 2) {
                    _ArrHeroFace[i].gameObject.SetActive(false);
                } else {
                    _ArrHeroFace[i].gameObject.SetActive(true);
                    _ArrHeroFace[i].Init(i + 1);
                }
            }
        }
    }

    //===============================================================
    // EVENT : ITEM DESTROY OPTION BTN
    //===============================================================
    public void OnBtnOpenPopupItemDestroyOption () {
        _PopupItemDestroyOption.OpenPopup();
    }
    /// <summary>
    /// Forwards to the weapon view so it redraws the hero attributes.
    /// </summary>
    public void ChangeHeroAttrInfo () {
        _PopupHeroWeapon.UpdateHeroAttr();
    }
    //===============================================================
}
