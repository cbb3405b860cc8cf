/*
 * Shows the player-versus-player ranking popup. OpenPopup stores the JSON text, activates the
 * object and calls Init. Init parses that text with LitJson and then either shows the no-list
 * cover or rebuilds the rows under the contents object. Each row is instantiated from the tag
 * prefab and filled through TagPvpRank.Init with a DtoPvpRank. Init reads _JsonData, so OpenPopup
 * stores it before calling Init.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;

public class PopupPvpRank : MonoBehaviour
{
    [Header("- PF_TAG -")]
    public GameObject _PF_TAG;

    [Header("- CONTENTS -")]
    public GameObject _Contents;

    public GameObject _CoverNoList;

    private string _JsonData = string.Empty;



    public void Init()
    {
        JsonData jsonData = JsonMapper.ToObject(_JsonData);

        bool hasList = false;

        // The cover shows when the first entry's RankList reads without throwing, or the list is
        // empty. Any other exception, such as a missing key, leads to the row-building branch.
        try
        {
            string dummy = jsonData["PvpRank50"][0]["RankList"].ToString();
        }
        catch (Exception e)
        {
            hasList = jsonData["PvpRank50"].Count > 0;
            
        }

        if (!hasList)
        {
            _CoverNoList.SetActive(true);
        }
        else
        {
            _CoverNoList.SetActive(false);

            // 컨텐츠 커져있었다면
            if (_Contents.transform.childCount > 0)
            {
                for (int i = _Contents.transform.childCount - 1; i >= 0; i--) // for문 뒤에 i--를 해주지 않으면 에러가 난다
                {
                    Destroy(_Contents.transform.GetChild(i).gameObject);
                }
            }


            int RankListCnt = jsonData["PvpRank50"].Count;


            // 컨텐츠 사이즈 키운다
            int rectSize = RankListCnt * 50;

            // The height is 50 per entry, so 20 players give 1000; a width delta of 0 keeps the
            // anchored width.
            RectTransform rt = _Contents.GetComponent<RectTransform>();

            rt.sizeDelta = new Vector2(0, rectSize);

            // 리스트 추가
            int Rank = 0;

            // Rank rises by one whenever NowBP differs from the previous entry's value, and equal
            // points keep the same rank. For example, points 900, 900, 850 give ranks 1, 1, 2.
            int OldBP = -1000;

            for (int i = 0; i < RankListCnt; i++)
            {
                var rankInfo = new DtoPvpRank();

                int nowBp = int.Parse(jsonData["PvpRank50"][i]["NowBP"].ToString());

                if (nowBp > OldBP)
                {
                    OldBP = nowBp;

                    Rank = Rank + 1;
                }
                else
                {
                    if (nowBp != OldBP)
                    {
                        OldBP = nowBp;

                        Rank = Rank + 1;
                    }
                }

                rankInfo.RankNum = Rank.ToString();
                rankInfo.Nickname = jsonData["PvpRank50"][i]["Nickname"].ToString();
                rankInfo.BattlePoint = jsonData["PvpRank50"][i]["NowBP"].ToString();

                GameObject rankTag = Instantiate(_PF_TAG);
                // SetParent keeps the world transform by default, so the scale and local position
                // are reset afterwards.
                rankTag.transform.SetParent(_Contents.transform);
                rankTag.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                rankTag.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                rankTag.GetComponent<TagPvpRank>().Init(rankInfo);
            }
        }
        


    }


    /// <summary>
    /// button click
    /// </summary>
    public void OpenPopup(string jsonData)
    {
        _JsonData = jsonData;

        gameObject.SetActive(true);
        Init();
    }

    /// <summary>
    /// button click
    /// </summary>
    public void ClosePopup()
    {
        gameObject.SetActive(false);
    }


    public void OnBtnClose()
    {
        // Plays the first sound effect before hiding the popup.
        ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[0]);
        ClosePopup();
    }
}
