/*
 * Displays one ranking row like TagPveRank: Init copies the rank number, nickname and battle point
 * strings into the three texts without setting _PvpRank.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TagPvpRank : MonoBehaviour
{
    [Header("- CONFIG -")]
    public DtoPvpRank _PvpRank;
    
    [Header("- UI -")]
    public Text _TxtRankNum;
    public Text _TxtNickname;
    public Text _TxtBattlePoint;

    public void Init(DtoPvpRank pvpRank)
    {
        _TxtRankNum.text = pvpRank.RankNum;
        _TxtNickname.text = pvpRank.Nickname;
        _TxtBattlePoint.text = pvpRank.BattlePoint;
    }
}
