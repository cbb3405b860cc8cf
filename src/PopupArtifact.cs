/*
 * Lets the player pay rubies to raise one randomly chosen artifact by a level. Init re-enables the
 * call button and sends an Init message to each child of _Content so it refreshes.
 * OnBtnArtifactCall collects artifacts below the level cap from the artifact library, charges
 * _ArtifactBuyCost, adds a level, and plays a sound and effect. A coroutine then opens the detail
 * sub-popup one second later. After a draw the call button stays disabled until Init runs again on
 * the next open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//===============================================================
// PopupArtifact
//===============================================================
public class PopupArtifact : MonoBehaviour {
    // CONTAINER : manager variable
    // ----------------------------------------
    [Header("- CONTENT -")]
    public GameObject _Content = null;

    // POPUP : manager variable
    // ----------------------------------------
    [Header("- POPUP -")]
    public SupPopupArtifactDetail _SupPopupArtifactDetail = null;

    // UI : manager variable
    // ----------------------------------------
    [Header("- UI -")]
    public Button _BtnCall = null;

    // Prefab : manager variable
    // ----------------------------------------
    [Header("- Prefab -")]
    public GameObject _PF_EFFECT = null;

    // config
    // ----------------------------------------
    [Header("- CONFIG -")]
    public int _ArtifactBuyCost = 200;

    //===============================================================
    public void Init() {
        _BtnCall.enabled = true;
        
        // update content
        // ----------------------------------------
        int max = _Content.transform.childCount;
        for (int i = 0; i < max; i++) {
            _Content.transform.GetChild(i).gameObject.SendMessage("Init");
        }
    }

    //===============================================================
    // OPEN/CLOSE
    //===============================================================
    public void OpenPopup() {
        gameObject.SetActive(true);
        Init();
    }
    public void ClosePopup() {
        gameObject.SetActive(false);
    }
    public void OnBtnClose() {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);
        ClosePopup();
    }

    //===============================================================
    // EVENT : ARTIFACT CALL BTN
    //===============================================================
    public void OnBtnArtifactCall() {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        // Candidate ids are only artifacts whose current level is under MAX_ARTIFACT_LEVEL, so a
        // draw never lands on a capped one.
        List<string> lst = new List<string>();
        foreach (KeyValuePair<string, DtoArtifact> itm in SceneMainMN.instance._LibArtifact._Data) {
            int lv = ManagerGame.instance.GetArtifactLevel(itm.Key);
            // in-game variable setting
            // ----------------------------------------
            int t_ArtifactMaxLevel = ManagerGame.instance.MAX_ARTIFACT_LEVEL;

            // check max level
            // ----------------------------------------
            if (lv < t_ArtifactMaxLevel) {
                lst.Add(itm.Key);
            }
        }

        // check list
        // ----------------------------------------
        int max2 = lst.Count;
        if (max2 > 0) {
            // The ruby check comes before any change; on false the dialog shows and no level is
            // added.
            if (ManagerGame.instance.UseRuby(_ArtifactBuyCost) == false) {
                ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_NOT_ENOUGH_RUBY", true));
                return;
            }

            // Disabled so a second draw cannot start while the effect plays and the detail popup
            // is pending.
            _BtnCall.enabled = false;
            
            // random pick
            // ----------------------------------------
            int random = Random.Range(0, max2);
            string artifactId = lst[random];

            ManagerGame.instance.AddArtifactLevel(artifactId, 1);

            // e/p
            // ----------------------------------------
            ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[0]);
            Instantiate(_PF_EFFECT);

            // open popup detail
            // ----------------------------------------
            StartCoroutine(OpenPopupDetail(artifactId));
        } else {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_ARTIFACT_MAX_LEVEL", true));
        }
    }
    /// <summary>
    /// The one-second wait lets the effect play first; because the coroutine runs on this
    /// component, it stops if the popup is deactivated before the wait ends.
    /// </summary>
    IEnumerator OpenPopupDetail (string artifactId) {
        yield return new WaitForSeconds(1f);

        _SupPopupArtifactDetail.OpenPopup(artifactId);
    }
}
