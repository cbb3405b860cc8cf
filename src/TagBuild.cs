/*
 * Displays and upgrades one building chosen by _Type. Types 1 to 3 read per-level data from
 * LibBuild, and any higher type takes the warehouse branch. Init fills in the level, info text and
 * cost, stores the cost and level cap in fields, and covers the button at the cap. OnBtnAction
 * spends gold or ruby using those stored fields, raises the level by one and calls Init again, so
 * Init must have run first for the charged cost to be current.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;

public class TagBuild : MonoBehaviour
{
    [Header("- CONFIG -")]
    public int _Type = 1;
    /// <summary>
    /// _CostGold, _CostRuby and _MaxLv are overwritten by Init and read by OnBtnAction.
    /// </summary>
    public long _CostGold;
    public int _CostRuby;
    public int _MaxLv;

    [Header("- UI -")]
    public Text _TxtLv;
    public Text _TxtInfo;
    public Text _TxtCost;
    public Button _BtnAction;
    public GameObject _BtnCover;

    #region Initialized

    public void Init()
    {
        int buildTypeLv = ManagerGame.instance.GetBuildTypeLevel(_Type);
        _TxtLv.text = "Lv." + buildTypeLv;
        string txtInfo = string.Empty;
        long nextCost = 0;
        if(_Type < 4)
        {
            DtoBuild dtoBuild = LibBuild.instance.GetBuildInfo(_Type, buildTypeLv);
            if(_Type == 1)
            {
                txtInfo = string.Format(LocalizationManager.GetTermTranslation("POPUP/POPUP_BUILD_MINE_INFO"), Utils.GetDisplayNumberComma(dtoBuild.GET_VALUE));
                _CostGold = dtoBuild.COST;
                _MaxLv = ManagerGame.instance.MAX_LV_BUILD_MINE;
            }
            else if (_Type == 2)
            {
                txtInfo = string.Format(LocalizationManager.GetTermTranslation("POPUP/POPUP_BUILD_FORGE_INFO"), Utils.GetDisplayNumberComma(dtoBuild.GET_VALUE));
                _CostGold = dtoBuild.COST;
                _MaxLv = ManagerGame.instance.MAX_LV_BUILD_FORGE;
            }
            else if (_Type == 3)
            {
                // At the alchemy cap, a shorter info text without the next-step values is used.
                if(buildTypeLv >= ManagerGame.instance.MAX_LV_BUILD_ALCHEMY)
                {
                    txtInfo = string.Format(LocalizationManager.GetTermTranslation("POPUP/POPUP_BUILD_ALCHEMY_INFO_2"), dtoBuild.GET_VALUE);
                }
                else
                {
                    txtInfo = string.Format(LocalizationManager.GetTermTranslation("POPUP/POPUP_BUILD_ALCHEMY_INFO"), dtoBuild.GET_VALUE, dtoBuild.ADD_VALUE, dtoBuild.ADD_PERCENT);
                }
                _CostRuby = (int)dtoBuild.COST;
                _MaxLv = ManagerGame.instance.MAX_LV_BUILD_ALCHEMY;
            }
            // A building not yet built shows and charges the level-1 row, while the info text
            // above was still built from the level-0 row.
            if (buildTypeLv == 0)
            {
                dtoBuild = LibBuild.instance.GetBuildInfo(_Type, 1);
                if (_Type == 3) _CostRuby = (int)dtoBuild.COST; else _CostGold = dtoBuild.COST; // level 0 is charged the level-1 cost it shows
            }
            // nextCost is only displayed; for types 1 and 2 it matches _CostGold, and for type 3
            // it matches _CostRuby.
            nextCost = dtoBuild.COST;
        }
        else
        {
            // The warehouse text pairs each stored amount with the capacity of the current level;
            // gold and metal get comma formatting, ruby is shown as a plain number.
            DtoBuildWarehouse dtoBw = LibBuild.instance.GetBuildWarehouseInfo(buildTypeLv);
            long stock_gold = ManagerGame.instance.GetWarehouseRes(1);
            long stock_metal = ManagerGame.instance.GetWarehouseRes(2);
            long stock_ruby = ManagerGame.instance.GetWarehouseRes(3);
            txtInfo = string.Format(LocalizationManager.GetTermTranslation("POPUP/POPUP_BUILD_WAREHOUSE_INFO"), Utils.GetDisplayNumberComma(stock_gold), Utils.GetDisplayNumberComma(dtoBw.SAVE_GOLD), Utils.GetDisplayNumberComma(stock_metal), Utils.GetDisplayNumberComma(dtoBw.SAVE_METAL), stock_ruby, dtoBw.SAVE_RUBY);
            nextCost = dtoBw.COST;
            _CostRuby = (int)nextCost;
            _MaxLv = ManagerGame.instance.MAX_LV_BUILD_WAREHOUSE;
        }

        _TxtInfo.text = txtInfo;
        _TxtCost.text = Utils.GetDisplayCurrency(nextCost);
        _BtnAction.enabled = true;
        _BtnCover.SetActive(false);

        // At or above the cap, the button is disabled and covered; a _Type above 4 never matches
        // here.
        if((_Type == 1 && buildTypeLv >= ManagerGame.instance.MAX_LV_BUILD_MINE)
            || (_Type == 2 && buildTypeLv >= ManagerGame.instance.MAX_LV_BUILD_FORGE)
            || (_Type == 3 && buildTypeLv >= ManagerGame.instance.MAX_LV_BUILD_ALCHEMY)
            || (_Type == 4 && buildTypeLv >= ManagerGame.instance.MAX_LV_BUILD_WAREHOUSE))
        {
            _BtnAction.enabled = false;
            _BtnCover.SetActive(true);
        }

    }


    #endregion


    #region Button Action

    public void OnBtnAction()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        int buildTypeLv = ManagerGame.instance.GetBuildTypeLevel(_Type);
        // The cap is checked again against ManagerGame, because the level may have changed since
        // the last Init.
        if ((_Type == 1 && buildTypeLv >= ManagerGame.instance.MAX_LV_BUILD_MINE)
            || (_Type == 2 && buildTypeLv >= ManagerGame.instance.MAX_LV_BUILD_FORGE)
            || (_Type == 3 && buildTypeLv >= ManagerGame.instance.MAX_LV_BUILD_ALCHEMY)
            || (_Type == 4 && buildTypeLv >= ManagerGame.instance.MAX_LV_BUILD_WAREHOUSE))
        {
            ManageDialog.instance.DialogOk(LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_MAX_LEVEL"));
            return;
        }

        // Only the check matching _Type runs; a failed spend shows the shortage dialog and leaves
        // the level unchanged.
        if (_Type == 1 && !ManagerGame.instance.UseGold(_CostGold))
        {
            ManageDialog.instance.DialogOk(LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_NOT_ENOUGH_GOLD"));
            return;
        }

        if (_Type == 2 && !ManagerGame.instance.UseGold(_CostGold))
        {
            ManageDialog.instance.DialogOk(LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_NOT_ENOUGH_GOLD"));
            return;
        }

        if (_Type == 3 && !ManagerGame.instance.UseRuby(_CostRuby))
        {
            ManageDialog.instance.DialogOk(LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_NOT_ENOUGH_RUBY"));
            return;
        }

        if (_Type == 4 && !ManagerGame.instance.UseRuby(_CostRuby))
        {
            ManageDialog.instance.DialogOk(LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_NOT_ENOUGH_RUBY"));
            return;
        }

        // The stored cap is passed along with the increment of 1; Init then reloads the next
        // level's cost and text.
        ManagerGame.instance.AddBuildTypeLevel(_Type, _MaxLv, 1);
        Init();

    }


    #endregion


}
