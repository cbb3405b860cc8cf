/*
 * Drives this scene's battle HUD. It redraws the gold total every physics step and gets hero and
 * enemy data through EventManager to fill the hero profile bars and a temporary enemy panel.
 * Subscriptions are made in Awake and removed in OnDestroy. The enemy panel hides itself after a
 * timer that each new enemy update restarts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ============================================================
/// - Scene : SceneTest03
/// - Object : UI
/// ============================================================
/// </summary>
public class SceneTest03UI : MonoBehaviour
{
    // ================================================================================

    #region INSPECTOR ( COMMON )

    [Header("- Common -")]
    public Text _TxtGold;
    public Text _TxtChest;

    #endregion

    #region INSPECTOR ( HERO PROFILE )

    [Header("- Hero Profile -")]
    public Text[] _ArrTxtHeroLevel;
    public Slider[] _ArrSliderHp;
    public Text[] _ArrTxtHeroHp;
    public Slider[] _ArrSliderMp;
    public Text[] _ArrTxtHeroMp;

    #endregion

    #region INSPECTOR ( ENEMY PROFILE )

    [Header("- Enemy Profile -")]
    public GameObject _GroupEnemyProfile;
    public Image _ImgEnemyPic;
    public Text _TxtEnemyLevel;
    public Text _TxtEnemyName;
    public Slider _SliderEnemyHp;
    public Text _TxtEnemyHp;
    /// <summary>
    /// Handle of the running hide timer, kept so a new enemy update can cancel it before starting
    /// another.
    /// </summary>
    private Coroutine _LoopEnemyProfileDisplay;
    /// <summary>
    /// Seconds the enemy panel stays visible after the latest update.
    /// </summary>
    public float _EnemyProfileDisplayTime = 5.0f;

    #endregion

    // ================================================================================

    #region INIT

    private void Awake()
    {
        EventManager.StartListeningPm1(EventManager.KEY_ENEMY_PROFILE_DISPLAY, this.UiUpdateEnemyProfile);
        EventManager.StartListeningPm1(EventManager.KEY_HERO_PROFILE_UPDATE, this.UiUpdateHeroProfile);
    }

    private void OnDestroy()
    {
        try
        {
            // Removes the same delegates registered in Awake; any exception thrown here is
            // swallowed so destruction carries on.
            EventManager.StopListeningPm1(EventManager.KEY_ENEMY_PROFILE_DISPLAY, this.UiUpdateEnemyProfile);
            EventManager.StopListeningPm1(EventManager.KEY_HERO_PROFILE_UPDATE, this.UiUpdateHeroProfile);
        }
        catch (System.Exception) { }
    }

    private void FixedUpdate()
    {
        UiUpdateGold();
    }

    #endregion

    // ================================================================================

    #region BUTTON

    public void UiUpdateGold()
    {
        // Reads the gold from SceneTest03MN on each call. FixedUpdate calls this every physics
        // step, so gold changes need no event.
        this._TxtGold.text = Utils.GetDisplayNumberComma(SceneTest03MN.instance._Gold);
    }

    public void UiUpdateHeroProfile(object param)
    {
        DtoHero tempDtoHero = (DtoHero)param;
        // Example: a hero with _PlayerType 2 writes to element 1 of each array; a _PlayerType of
        // 0, or one above the array length, would throw an index error.
        this._ArrTxtHeroLevel[tempDtoHero._PlayerType - 1].text = "LV." + tempDtoHero._Level;
        this._ArrTxtHeroHp[tempDtoHero._PlayerType - 1].text = tempDtoHero._HP + "/" + tempDtoHero._MaxHP;
        // The slider range is reset on every update, so a level change that alters MaxHP rescales
        // the bar before the value is applied.
        this._ArrSliderHp[tempDtoHero._PlayerType - 1].minValue = 0;
        this._ArrSliderHp[tempDtoHero._PlayerType - 1].maxValue = tempDtoHero._MaxHP;
        this._ArrSliderHp[tempDtoHero._PlayerType - 1].value = tempDtoHero._HP;
        this._ArrTxtHeroMp[tempDtoHero._PlayerType - 1].text = tempDtoHero._MP + "/" + tempDtoHero._MaxMP;
        this._ArrSliderMp[tempDtoHero._PlayerType - 1].minValue = 0;
        this._ArrSliderMp[tempDtoHero._PlayerType - 1].maxValue = tempDtoHero._MaxMP;
        this._ArrSliderMp[tempDtoHero._PlayerType - 1].value = tempDtoHero._MP;
    }

    public void UiUpdateEnemyProfile(object param)
    {
        this._GroupEnemyProfile.SetActive(true);
        EnemyBase tempEnemyInfo = (EnemyBase)param;
        this._TxtEnemyLevel.text = "LV." + tempEnemyInfo._EnemyInfo._EnemyLv;

        // Enemy HP can fall below zero after a hit. It is clamped for display only, e.g. HP -15
        // with MaxHP 200 shows 0/200 and an empty bar.
        long oHP = tempEnemyInfo._EnemyInfo._HP;
        if (oHP < 0)
        {
            oHP = 0;
        }

        this._TxtEnemyHp.text = oHP + "/" + tempEnemyInfo._EnemyInfo._MaxHP;
        this._SliderEnemyHp.minValue = 0;
        this._SliderEnemyHp.maxValue = tempEnemyInfo._EnemyInfo._MaxHP;
        this._SliderEnemyHp.value = oHP;

        // Restarting the timer keeps the panel open until _EnemyProfileDisplayTime seconds after
        // the last update.
        this.StartLoopEnemyProfileDisplay();
    }

    private void StartLoopEnemyProfileDisplay()
    {
        this.StopLoopEnemyProfileDisplay();
        this._LoopEnemyProfileDisplay = this.StartCoroutine(this.LoopEnemyProfileDisplay());
    }

    private void StopLoopEnemyProfileDisplay()
    {
        if (this._LoopEnemyProfileDisplay != null)
            this.StopCoroutine(this._LoopEnemyProfileDisplay);

        this._LoopEnemyProfileDisplay = null;
    }

    IEnumerator LoopEnemyProfileDisplay()
    {
        yield return new WaitForSeconds(this._EnemyProfileDisplayTime);
        this._GroupEnemyProfile.SetActive(false);
    }

    public void OnBtnSkillPlayer1(int skillNo)
    {
        // TestPlayer03.AttackSkill listens on this key and turns skillNo into a skill animation
        // trigger.
        EventManager.TriggerEventPm1(EventManager.KEY_PLAYER_1_SKILL_01, skillNo);
    }

    #endregion
}
