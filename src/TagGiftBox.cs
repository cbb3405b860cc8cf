using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using LitJson;
using I2.Loc;

/// <summary>
/// 선물 상자 클래스 
/// </summary>
public class TagGiftBox : MonoBehaviour
{
    [Header("- UI -")]
    public Text _TxtGiftTitle;      // 상단 텍스트 - 선물 제목 
    public Text _TxtGiftCost;       // 상단 텍스트 - 선물 비용 
    public Image[] _ArrIcon;        // 중간 이미지 - 보석, 골드 아이콘     
    public Button _BtnGet;          // 선물 받기 버튼
    public Button _BtnGetAdView;    // 선물 받기 버튼 - AD
    public GameObject _Cover;       // 선물 받기 버튼 커버
    public GameObject _CoverAdView; // 선물 받기 버튼 - AD 커버

    [Header("- Config -")]
    public DtoGiftBox _GiftBoxInfo; // 선물 확인 
    private bool _IsGetClick;       // 더블 클릭 체크
    private bool _IsAdView;
    
    private string placementId = "rewardedVideo";
    private string _GameId = string.Empty;

    //// UI Immediately update

    /// <summary>
    /// 초기 설정 
    /// </summary>
    public void Init(DtoGiftBox dto)
    {
        /// Unity ADS Video check 
        InitVideoView();

        _GiftBoxInfo = dto;
        string[] giftBonusSplit = Utils.GetStringSplit(_GiftBoxInfo.GiftBonus);
        _ArrIcon[0].gameObject.SetActive(false);
        _ArrIcon[1].gameObject.SetActive(false);
        if (giftBonusSplit[0].Equals("R")) {
            _ArrIcon[0].gameObject.SetActive(true);
            int getRuby = int.Parse(giftBonusSplit[1]);
            if (ManagerGame.instance.GetVipLevel() > 0)
            {
                getRuby *= 2;
            }
            _TxtGiftCost.text = getRuby.ToString();
        }
        else if (giftBonusSplit[0].Equals("G")) {
            _ArrIcon[1].gameObject.SetActive(true);            
            long getGold = long.Parse(giftBonusSplit[1]);
            if (ManagerGame.instance.GetVipLevel() > 0)
            {
                getGold *= 2;
            }
            _TxtGiftCost.text = getGold.ToString();
        }
        _TxtGiftTitle.text = LocalizationManager.GetTermTranslation("EVENT/" + _GiftBoxInfo.TitleCode);
               
        
        if (_GiftBoxInfo.IsGet == 1)
        {
            _BtnGet.enabled = true;
            _BtnGetAdView.enabled = true;
            _Cover.SetActive(false);
            _CoverAdView.SetActive(false);
        }
        else
        {
            _BtnGet.enabled = false;
            _BtnGetAdView.enabled = false;
            _Cover.SetActive(true);
            _CoverAdView.SetActive(true);
        }
        /// VIP Check
        if (ManagerGame.instance.GetVipLevel() > 0)
        {
            _CoverAdView.SetActive(false);
            _CoverAdView.SetActive(true);
        }
        
    }

    /// <summary>
    ///  선물 받기 버튼 (API)
    /// </summary>
    public void OnBtnGiftGet()
    {
        _BtnGet.enabled = false;
        _BtnGetAdView.enabled = false;
        StartCoroutine(LoopBtnEnable(_BtnGet));
        StartCoroutine(LoopBtnEnable(_BtnGetAdView));

        //// API - Gift Box data use
        GetComponentInParent<PopupGiftBox>().OnApiGiftUse(this);

    }
    
    private IEnumerator LoopBtnEnable(Button btn)
    {
        yield return new WaitForSeconds(0.2f);
        btn.enabled = true;
    }




    /// <summary>
    /// 선물 광고 보고 받기
    /// </summary>
    public void OnBtnAdView()
    {
        _IsAdView = true;
        _BtnGet.enabled = false;
        _BtnGetAdView.enabled = false;

        if (ManagerGame.instance.GetVipLevel() == 0)
        {
            // Use Unity Ads
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show(placementId, options);
        }
        else
        {
            OnBtnGiftGet();
        }
    }

    /// <summary>
    /// 선물 획득시 처리
    /// </summary>
    public void OnGiftGet()
    {
        if (_GiftBoxInfo.IsGet == 1)
        {
            string[] spValue = Utils.GetStringSplit(_GiftBoxInfo.GiftBonus);
            if (spValue[0].Equals("R"))
            {
                ManagerGame.instance.AddRuby(int.Parse(spValue[1]));
                if (_IsAdView || ManagerGame.instance.GetVipLevel() > 0)
                {
                    ManagerGame.instance.AddRuby(int.Parse(spValue[1]));
                }
            }
            else if (spValue[0].Equals("G"))
            {
                ManagerGame.instance.AddGold(long.Parse(spValue[1]));
                if (_IsAdView || ManagerGame.instance.GetVipLevel() > 0)
                {
                    ManagerGame.instance.AddGold(long.Parse(spValue[1]));
                }
            }
        }
        _GiftBoxInfo.IsGet = 2;        
        _Cover.SetActive(true);
        _CoverAdView.SetActive(true);
        _BtnGet.enabled = false;
        _BtnGetAdView.enabled = false;
    }

    #region Play Ad Maneger - Unity

    private void InitVideoView()
    {
        _GameId = ManagerGame.instance._UnityAdsIdAndroid;
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(_GameId, true);
        }
    }

    /// <summary>
    /// 광고 보기 결과에 따른 처리
    /// </summary>
    /// <param name="result"></param>
    void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            // Reward the user for watching the ad to completion.
            OnBtnGiftGet();


            InitVideoView();
        }
        else if (result == ShowResult.Skipped)
        {
            // Do not reward the player if the ad is skipped.
        }
        else if (result == ShowResult.Failed)
        {
            // Do not reward the player if the ad failed to load, due to no connection or other errors.
        }
        if (result != ShowResult.Finished)
        {
            // The gift stays claimable, and a later plain claim is not doubled.
            _IsAdView = false;
            _BtnGet.enabled = true;
            _BtnGetAdView.enabled = true;
        }
    }

    #endregion

}
