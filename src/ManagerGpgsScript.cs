/*
 * Google Play Games wrapper. Login signs in through Social and sets
 * ManagerGame._IsGPGsLoginSuccess; UpdateGPGsScore posts a leaderboard score. The leaderboard ids
 * are also the keys of ManagerGame's GPGS counters.
 */
using UnityEngine;

//===============================================================
// ManagerGpgsScript
//===============================================================
public class ManagerGpgsScript : MonoBehaviour {
    // LEADERBOARD ID
    // ----------------------------------------
    public static string L_GOLD_RANK_1 = "L_GOLD_RANK_1";
    public static string L_ITEM_COUNT_RANK_1 = "L_ITEM_COUNT_RANK_1";
    public static string L_MONSTER_HUNT_RANK_1 = "L_MONSTER_HUNT_RANK_1";

    //===============================================================
    // LOGIN
    //===============================================================
    public void Login() {
        if (Social.localUser.authenticated) {
            ManagerGame.instance._IsGPGsLoginSuccess = true;
            return;
        }

        Social.localUser.Authenticate((bool success) => {
            ManagerGame.instance._IsGPGsLoginSuccess = success;
            Debug.Log("GPGS Login : " + success);
        });
    }

    //===============================================================
    // LEADERBOARD
    //===============================================================
    public void UpdateGPGsScore(string id, long score) {
        Social.ReportScore(score, id, (bool success) => {
            Debug.Log("GPGS ReportScore " + id + " : " + score + " " + success);
        });
    }
}
