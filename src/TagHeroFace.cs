/*
 * Shows a hero's portrait, level and lock state, and handles taps according to the list the tag
 * sits in. Init takes the hero type, indexes the hero library by type minus one, and shows the
 * locks when ManagerGame reports add state 2. A tap opens hero info in list 1. In list 2 it either
 * offers a ruby purchase for a locked hero or passes this tag to the parent PopupHeroStartWar. In
 * list 3 it hands off to that popup's wait check.
 */
using UnityEngine;
using UnityEngine.UI;

public class TagHeroFace : MonoBehaviour
{
    [Header("- CONFIG -")]
    public int _ListType = 1;
    public DtoHero _HeroInfo;

    [Header("- UI -")]
    public Image _Icon;
    public Text _TxtLv;    

    [Header("- Lock -")]
    public GameObject _IconLock;
    public GameObject _InfoLock;
    

    #region Initialized

    public void Init(int heroType)
    {
        _HeroInfo._PlayerType = heroType;
        // heroType is 1-based, so type 1 uses the library's first entry.
        _Icon.sprite = SceneMainMN.instance._LibHero._ArrHeroList[heroType - 1]._IconHero;
        _TxtLv.text = "Lv." + ManagerGame.instance.GetHeroLevel(heroType);

        _IconLock.SetActive(false);
        _InfoLock.SetActive(false);
        // Add state 2 is the locked state that can be bought; OnCompleteAddHero sets it to 1.
        if (ManagerGame.instance.GetHeroAddCheck(heroType) == 2)
        {
            _IconLock.SetActive(true);
            _InfoLock.SetActive(true);
        }

    }


    #endregion

    #region UI Button Event

    public void OnBtnClick()
    {
        if(_ListType == 1)
        {
            SceneMainMN.instance._UI.OnBtnHeroInfo(_HeroInfo._PlayerType);
        }
        else if(_ListType == 2)
        {
            if(ManagerGame.instance.GetHeroAddCheck(_HeroInfo._PlayerType) == 2) {
                // Only types 4 and 5 have a ruby price. The balance is checked here before asking,
                // and the charge happens in OnCompleteAddHero after Yes.
                if(_HeroInfo._PlayerType == 4 && ManagerGame.instance.GetRuby() < ManagerGame.instance.ADD_HERO_1_COST)
                {
                    ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_NOT_ENOUGH_RUBY"));
                    return;
                }
                if (_HeroInfo._PlayerType == 5 && ManagerGame.instance.GetRuby() < ManagerGame.instance.ADD_HERO_2_COST)
                {
                    ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_NOT_ENOUGH_RUBY"));
                    return;
                }
                string msg = string.Empty;
                if (_HeroInfo._PlayerType == 4)
                {
                    msg = I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_ADD_HERO_1");
                }
                else if (_HeroInfo._PlayerType == 5)
                {
                    msg = I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_ADD_HERO_2");
                }

                // The Yes event is built here so the purchase runs only when the player confirms.
                Button.ButtonClickedEvent yes = new Button.ButtonClickedEvent();
                yes.AddListener(() => OnCompleteAddHero());
                ManageDialog.instance.DialogYesNo(msg, yes);
            }
            else
            {
                /// .. player start war
                GetComponentInParent<PopupHeroStartWar>().CheckAddHeroStartWar(this);
            }
        }
        else if (_ListType == 3)
        {
            if (ManagerGame.instance.GetHeroAddCheck(4) == 2 && ManagerGame.instance.GetHeroAddCheck(4) == 5)
            {
                Debug.Log("Dialog 2");
                return;
            }
            GetComponentInParent<PopupHeroStartWar>().CheckAddHeroWait(this);
        }
        
    }

    public void OnCompleteAddHero()
    {
        if (_HeroInfo._PlayerType == 4)
        {
            ManagerGame.instance.UseRuby(ManagerGame.instance.ADD_HERO_1_COST);
        }
        else if(_HeroInfo._PlayerType == 5)
        {
            ManagerGame.instance.UseRuby(ManagerGame.instance.ADD_HERO_2_COST);
        }

        // After charging, the hero is unlocked, this tag and the main UI hero faces are refreshed,
        // and the parent popup updates its add-hero info.
        ManagerGame.instance.SetHeroAddCheck(_HeroInfo._PlayerType, 1);
        Init(_HeroInfo._PlayerType);
        SceneMainMN.instance._UI.InitHeroFace();

        GetComponentInParent<PopupHeroStartWar>().UiUpdateAddHeroInfo();

    }

    #endregion

}
