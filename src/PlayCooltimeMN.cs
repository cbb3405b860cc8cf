/*
 * Counts down game timers once per real-time second. WaitForSecondsRealtime ignores
 * Time.timeScale, so pausing the game does not halt the count. Each tick lowers the two ad view
 * timers (ids 1 and 2) and the cooldowns of bosses 1 to 10 whose level is above zero, stopping at
 * zero. It also regenerates PvE dragon tickets. Start launches the loop, and
 * StartLoopCooltimeCheck stops any running copy first so only one loop ticks.
 */
using UnityEngine; 
using System.Collections;

public class PlayCooltimeMN : MonoBehaviour
{
    Coroutine _LoopCooltimeCheck = null;


	void Start ()
    {
        StartLoopCooltimeCheck();
	} 

    void StartLoopCooltimeCheck() 
    {
		StopLoopCooltimeCheck ();
		// Keeping the handle lets StopLoopCooltimeCheck stop exactly this coroutine.
		_LoopCooltimeCheck = StartCoroutine (LoopCooltimeCheck ());	 
	}

    void StopLoopCooltimeCheck() 
    {
        if (_LoopCooltimeCheck != null) 
        {
			StopCoroutine (_LoopCooltimeCheck);
        }
		_LoopCooltimeCheck = null;
	}

    IEnumerator LoopCooltimeCheck() 
    {
        while (true) {
            int SecRuby = ManagerGame.instance.GetUnityAdViewTime(1);
            if (SecRuby > 0) {
                SecRuby -= 1;
                ManagerGame.instance.SetUnityAdViewTime(1, SecRuby);
            }

            int SecMetal = ManagerGame.instance.GetUnityAdViewTime(2);
            if (SecMetal > 0) {
                SecMetal -= 1;
                ManagerGame.instance.SetUnityAdViewTime(2, SecMetal);
            }

            for(int iCnt = 1; iCnt <= 10; ++iCnt){
                int BossLevel = ManagerGame.instance.GetBossLevel(iCnt);
                if (BossLevel > 0) {
                    int SecBossCooltime = ManagerGame.instance.GetSecBossCooltime(iCnt);
                    if (SecBossCooltime > 0) {
                        SecBossCooltime -= 1;
                        if(SecBossCooltime < 0){
                            SecBossCooltime = 0;
                        }
                        ManagerGame.instance.SetSecBossCooltime(iCnt, SecBossCooltime);
                    }
                }
            }

			// Tickets regenerate only below the maximum. The cooldown counts down to zero, then
			// the next tick adds one ticket and resets the cooldown to the maximum. Example: with
			// the cooldown at 1 and one ticket short of the maximum, the first tick sets the
			// cooldown to 0 and the second adds the ticket, after which nothing changes.
			int nTicketCnt = ManagerGame.instance.GetPveDragonTicketCnt ();
			if (nTicketCnt < ManagerGame.instance._MAX_PVE_DRAGON_TICKET_CNT) {
				int nDragonCooltime = ManagerGame.instance.GetPveDragonCooltime ();
				if (nDragonCooltime > 0) {
					nDragonCooltime -= 1;
					ManagerGame.instance.SetPveDragonCooltime (nDragonCooltime);
				} else {
					nTicketCnt += 1;
					ManagerGame.instance.SetPveDragonTicketCnt (nTicketCnt);
					ManagerGame.instance.SetPveDragonCooltime (ManagerGame.instance._MAX_PVE_DRAGON_COOLTIME);
				}
			}

    		yield return new WaitForSecondsRealtime (1.0f);
        } 
    }
}
