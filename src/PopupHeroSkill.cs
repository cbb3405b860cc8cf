/*
 * Fills the hero skill panel. For heroes 1 to 3 it writes a fixed label followed by that hero's
 * remaining skill points, then gives each SubPopupSkillInfo its 1-based index. _ArrHeroSkillPoint
 * must hold at least three texts.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//===============================================================
// PopupHeroSkill
//===============================================================
public class PopupHeroSkill : MonoBehaviour {
    // UI : manager variable
    // ----------------------------------------
    [Header("- UI -")]
    public Text[]              _ArrHeroSkillPoint = null;
    public SubPopupSkillInfo[] _ArrSkillInfo      = null;
    
    //===============================================================
    public void Init() {
        // The loop is 1-based to match GetHeroSkillPoint, and i - 1 picks the matching text.
        for (int i = 1; i <= 3; i++) {
            _ArrHeroSkillPoint[i - 1].text = "사용 가능한 포인트 " + ManagerGame.instance.GetHeroSkillPoint(i);
        }

        for (int i = 0; i < _ArrSkillInfo.Length; i++) {
            _ArrSkillInfo[i].Init(i + 1);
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
    /// <summary>
    /// Unlike the other popups, closing here plays no click sound.
    /// </summary>
    public void OnBtnClose() {
        ClosePopup();
    }
}
