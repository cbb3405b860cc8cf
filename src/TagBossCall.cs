/*
 * Shows one boss's level and summon cooldown, and starts the boss fight once the cooldown is over.
 * Init reads the level and remaining seconds from ManagerGame. A positive cooldown starts a
 * coroutine that shows the time as mm:ss and re-enables the button at zero. The button handler
 * checks the cooldown again, resets it to the maximum and loads the boss stage through the loading
 * scene.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;
using UnityEngine.UI;

public class TagBossCall : MonoBehaviour
{
    [Header("- CONFIG -")]
    public int _BossNo = 1;
    public int _Lv = 1;
    public int _CooltimeSec;

    [Header("- UI -")]
    public Text _TxtBossLv;
    public Text _TxtCooltime;
    public Button _BtnBossCall;

    private Coroutine _LoopCooltime;

    //// UI Immediately update
    public void Init()
    {
        _Lv = ManagerGame.instance.GetBossLevel(_BossNo);
        _CooltimeSec = ManagerGame.instance.GetSecBossCooltime(_BossNo);
        _TxtBossLv.text = "Lv." + _Lv;
        _TxtCooltime.gameObject.SetActive(false);

        
        // Level 0 hides the call button, but the cooldown handling below still runs.
        if(_Lv == 0)
        {
            _BtnBossCall.gameObject.SetActive(false);
        }
        else
        {
            _BtnBossCall.gameObject.SetActive(true);
        }
        

        if (_CooltimeSec > 0)
        {
            StartLoopCooltime();
            _BtnBossCall.enabled = false;
        }
        else
        {
            _BtnBossCall.enabled = true;
            _TxtCooltime.gameObject.SetActive(true);
            _TxtCooltime.text = LocalizationManager.GetTermTranslation("TITLE/TITLE_MAIN_START_WAR");
        }

    }

    private void StartLoopCooltime()
    {
        // Stopping any earlier loop first keeps a single countdown running if Init is called
        // again.
        StopLoopCooltime();
        _LoopCooltime = StartCoroutine(LoopCooltime());
    }

    public void StopLoopCooltime()
    {
        if (_LoopCooltime != null)
        {
            StopCoroutine(_LoopCooltime);
        }
        _LoopCooltime = null;
    }

    private IEnumerator LoopCooltime()
    {
        _TxtCooltime.gameObject.SetActive(true);

        // Remaining seconds are read again from ManagerGame after each one-second wait rather than
        // counted down here, so the display follows that value; for example, 125 shows as 02:05.
        while (_CooltimeSec > 0)
        {
            int minute = _CooltimeSec / 60;
            int sec = _CooltimeSec % 60;

            string cooltime = string.Format("{0:00}:{1:00}", minute, sec);
            _TxtCooltime.text = cooltime;
            yield return new WaitForSeconds(1.0f);
            _CooltimeSec = ManagerGame.instance.GetSecBossCooltime(_BossNo);

        }
        _BtnBossCall.enabled = true;
        _TxtCooltime.text = LocalizationManager.GetTermTranslation("TITLE/TITLE_MAIN_START_WAR");
    }

    /// <summary>
    /// Boss call
    /// </summary>
    public void OnBtnBossCall()
    {
        int cooltimeBossCall = ManagerGame.instance.GetSecBossCooltime(_BossNo);
        if (cooltimeBossCall > 0)
        {
            Debug.Log("소환 쿨타임이 남아있습니다.");
            return;
        }

        // The cooldown is reset before the scene change, so this tag finds it running when it is
        // shown again.
        ManagerGame.instance.SetSecBossCooltime(_BossNo, ManagerGame.instance.MAX_SEC_BOSS_COOLTIME);
        ManagerGame.instance.SetBossWarBossNo(_BossNo);
        ManagerGame.instance.SetNextSceneName(ManagerGame.SCENE_STAGE_BOSS);
        ManagerGame.instance.SceneLoad(ManagerGame.SCENE_LOADING);
    }

}
