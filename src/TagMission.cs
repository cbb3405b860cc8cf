using UnityEngine;
using UnityEngine.UI;

public class TagMission : MonoBehaviour
{
    //==
    [Header("- CONFIG -")]
    public DtoMission _MissionInfo;

    //== UI ==
    [Header("- UI -")]
    public Text _TxtLevel;
    public Text _TxtCount;
    public Text _TxtBonusCnt;
    public Button _BtnGet;
    public GameObject _ImgCover;

    //==
    void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        _MissionInfo.Level = ManagerGame.instance.GetMissionLevel(_MissionInfo.MissionId);
        _MissionInfo.NowCnt = ManagerGame.instance.GetMissionNowCnt(_MissionInfo.MissionId);
        _MissionInfo.BonusCnt = ManagerGame.instance.GetMissionBonusCnt(_MissionInfo.MissionId);

        if (_MissionInfo.MissionId.Equals(ManagerGame.MISSION_KILL_MONSTER_500))
        {
            _MissionInfo.MaxCnt = ManagerGame.instance.MAX_MS_KILL_MONSTER_500;
        }
        else if (_MissionInfo.MissionId.Equals(ManagerGame.MISSION_KILL_MONSTER_1000))
        {
            _MissionInfo.MaxCnt = ManagerGame.instance.MAX_MS_KILL_MONSTER_1000;
        }
        else if (_MissionInfo.MissionId.Equals(ManagerGame.MISSION_KILL_MONSTER_2000))
        {
            _MissionInfo.MaxCnt = ManagerGame.instance.MAX_MS_KILL_MONSTER_2000;
        }
        else if (_MissionInfo.MissionId.Equals(ManagerGame.MISSION_ITEM_100))
        {
            _MissionInfo.MaxCnt = ManagerGame.instance.MAX_MS_ITEM_100;
        }
        else if (_MissionInfo.MissionId.Equals(ManagerGame.MISSION_ITEM_500))
        {
            _MissionInfo.MaxCnt = ManagerGame.instance.MAX_MS_ITEM_500;
        }
        else if (_MissionInfo.MissionId.Equals(ManagerGame.MISSION_ITEM_1000))
        {
            _MissionInfo.MaxCnt = ManagerGame.instance.MAX_MS_ITEM_1000;
        }
        else if (_MissionInfo.MissionId.Equals(ManagerGame.MISSION_CLEAR_CHAPTER))
        {
            _MissionInfo.MaxCnt = ManagerGame.instance.MAX_MS_CLEAR_CHAPTER;
        }
        else if (_MissionInfo.MissionId.Equals(ManagerGame.MISSION_CLEAR_ACT))
        {
            _MissionInfo.MaxCnt = ManagerGame.instance.MAX_MS_CLEAR_ACT;
        }

        _TxtLevel.text = "Lv." + _MissionInfo.Level;
        _TxtCount.text = _MissionInfo.NowCnt + "/" + _MissionInfo.MaxCnt;

        _TxtBonusCnt.text = _MissionInfo.RubyCnt.ToString();

        _MissionInfo.BonusCnt = ManagerGame.instance.GetMissionBonusCnt(_MissionInfo.MissionId);

        if (_MissionInfo.BonusCnt > 0)
        {
            _BtnGet.enabled = true;
            _ImgCover.SetActive(false);
        }
        else
        {
            _BtnGet.enabled = false;
            _ImgCover.SetActive(true);
        }
    }

    public void OnBtnGet()
    {
        if (_MissionInfo.BonusCnt > 0)
        {
            if (_MissionInfo.BonusCnt == 1)
            {
                bool isOk = ManagerGame.instance.UseMissionBonusCnt(_MissionInfo.MissionId, _MissionInfo.MaxCnt);
                if (isOk == false)
                {
                    return;
                }

                ManagerGame.instance.AddRuby(_MissionInfo.RubyCnt);
                ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[0]);
                Init();
            }
            else//2개이상 모두완료
            {
                int totalRuby = _MissionInfo.BonusCnt * _MissionInfo.RubyCnt;

                ManagerGame.instance.SetMissionBonusCnt(_MissionInfo.MissionId, 0);

                //MissionLevel += BonusCnt
                ManagerGame.instance.AddMissionLevel(_MissionInfo.MissionId, _MissionInfo.BonusCnt);

                long nowCnt = ManagerGame.instance.GetMissionNowCnt(_MissionInfo.MissionId);
                nowCnt -= _MissionInfo.MaxCnt * _MissionInfo.BonusCnt;
                if (nowCnt < 0)
                {
                    nowCnt = 0;
                }

                ManagerGame.instance.SetMissionNowCnt(_MissionInfo.MissionId, nowCnt);

                ManagerGame.instance.AddRuby(totalRuby);

                System.Text.StringBuilder strb = new System.Text.StringBuilder();
                strb.Append(I2.Loc.LocalizationManager.GetTermTranslation("TITLE/TITLE_RUBY"));
                strb.Append(" ");
                strb.Append(totalRuby);
                strb.Append(I2.Loc.LocalizationManager.GetTermTranslation("TERM/TERM_RUBY_CNT"));
                strb.Append(" ");
                ManageDialog.instance.DialogOk(strb.ToString());

                ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[0]);

                Init();
            }
        }
    }

}
