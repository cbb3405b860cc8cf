/*
 * Builds a popup with two face lists: up to three chosen heroes and the remaining waiting heroes.
 * Init reads the saved lineup from ManagerGame, rebuilds both lists from the hero library, and
 * refreshes the counter and extra-hero notices. The Check methods move a hero's face between lists
 * by making a new face and destroying the old one. OnBtnClose saves the chosen heroes in child
 * order and then refreshes the main scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupHeroStartWar : MonoBehaviour 
{
    [Header("- UI -")]
    public Text         _TxtHeroStartWarCnt;

    [Header("- GROUP LIST -")]
    public GameObject   _GroupListHeroWait;
    public GameObject   _GroupListHeroStartWar;

    [Header("- ADD HERO INFO -")]
    public GameObject[] _ArrAddHeroInfo;
    //--------------------------------------------------
    [Header("- PREFAB -")]
    public GameObject   _PF_FACE;
    //==================================================
    // < SYSTEM >
    //==================================================
    public void Init()
    {
        List<int> arrOn = new List<int>();
        int nChild = _GroupListHeroStartWar.transform.childCount;
        // Children are removed from last to first so that the indices still to be visited stay
        // valid.
        for ( int i = nChild - 1; i >= 0; i-- )
        {
            Destroy( _GroupListHeroStartWar.transform.GetChild( i ).gameObject );
        }

        for ( int i = 1; i <= 3; i++ )
        {
            int heroType = ManagerGame.instance.GetHeroStartWar( i );

            // A stored 0 means the slot is empty, so slot i falls back to hero type i: an empty
            // save gives heroes 1, 2 and 3.
            if ( heroType == 0 )
                   heroType = i;

            AddHeroStartWar( heroType );
            arrOn.Add( heroType );
        }

        nChild = _GroupListHeroWait.transform.childCount;
        for ( int i = nChild - 1; i >= 0; i-- )
        {
            Destroy( _GroupListHeroWait.transform.GetChild( i ).gameObject );
        }

        // Hero types are 1-based positions in _ArrHeroList, so index i is hero type i+1.
        nChild = SceneMainMN.instance._LibHero._ArrHeroList.Length;
        for ( int i = 0; i < nChild; i++ )
        {
            bool     check = false;
            for ( int j = 0; j < arrOn.Count; j++ )
            {
                // Removing the matched entry means one chosen entry can match only one hero. For
                // example, with five heroes and 1, 4, 2 chosen, the wait list gets 3 and 5.
                if ( i+1 == arrOn[j] )
                {
                    check = true;
                    arrOn.RemoveAt( j );
                    break;
                }
            }

            if ( !check )
            {
                AddHeroWait( i+1 );
            }
        }

        // The faces of an earlier opening are destroyed only at the end of the frame, so the
        // count waits for them to go, as in CheckAddHeroWait.
        Invoke( "UiUpdateStartWarCnt", 0.1f );

        UiUpdateAddHeroInfo();
    }
    //--------------------------------------------------
    public void UiUpdateAddHeroInfo()
    {
        // A notice is only ever hidden here, never shown again. It stays as set up in the scene
        // until its check returns 1.
        if (ManagerGame.instance.GetHeroAddCheck( 4 ) == 1)
        {
            _ArrAddHeroInfo[0].SetActive( false );
        }
        if (ManagerGame.instance.GetHeroAddCheck( 5 ) == 1)
        {
            _ArrAddHeroInfo[1].SetActive( false );
        }
    }
    //--------------------------------------------------
    private void AddHeroWait( int heroType )
    {
        GameObject obj = Instantiate( _PF_FACE, Vector3.zero, Quaternion.identity );
        obj.transform.SetParent( _GroupListHeroWait.transform );
        obj.transform.localPosition = new Vector3( 1.0f, 1.0f, 1.0f );
        obj.transform.localScale    = new Vector3( 1.0f, 1.0f, 1.0f );

        TagHeroFace tag = obj.GetComponent<TagHeroFace>();
        // The list type is set before Init: 2 marks a waiting face and 3 marks a chosen face.
        tag._ListType = 2;
        tag.Init( heroType );
    }
    //--------------------------------------------------
    private void AddHeroStartWar( int heroType )
    {
        GameObject obj = Instantiate( _PF_FACE, Vector3.zero, Quaternion.identity );
        obj.transform.SetParent( _GroupListHeroStartWar.transform );
        obj.transform.localPosition = new Vector3( 1.0f, 1.0f, 1.0f );
        obj.transform.localScale    = new Vector3( 1.0f, 1.0f, 1.0f );

        TagHeroFace tag = obj.GetComponent<TagHeroFace>();
        tag._ListType = 3;
        tag.Init( heroType );

        UiUpdateStartWarCnt();
    }
    //--------------------------------------------------
    public void CheckAddHeroStartWar( TagHeroFace tag )
    {
        int nChild = _GroupListHeroStartWar.transform.childCount;
        // This caps the chosen list at three. When it is full, the call logs a message and leaves
        // the tapped face in place.
        if ( nChild == 3 )
        {
            Debug.Log( "출전 영웅 3명이 모두 선택되었습니다." );
            return;
        }

        AddHeroStartWar( tag._HeroInfo._PlayerType );
        Destroy( tag.gameObject );
    }
    //--------------------------------------------------
    public void CheckAddHeroWait( TagHeroFace tag )
    {
        AddHeroWait( tag._HeroInfo._PlayerType );
        Destroy( tag.gameObject );

        // Destroy takes effect at the end of the frame, so counting children now would still
        // include the removed face. The delayed call counts after it is gone.
        Invoke( "UiUpdateStartWarCnt", 0.1f );
    }
    //--------------------------------------------------
    public void UiUpdateStartWarCnt( )
    {
        int nChild = _GroupListHeroStartWar.transform.childCount;

        _TxtHeroStartWarCnt.text = ( nChild ) + "/3";
    }
    //==================================================
    // < UI_CLICK >
    //==================================================
    public void OpenPopup()
    {
        gameObject.SetActive( true );

        Init();
    }
    //--------------------------------------------------
    public void ClosePopup()
    {
        gameObject.SetActive(false);
    }
    //--------------------------------------------------
    public void OnBtnClose()
    {
        EventManager.TriggerEvent( EventManager.KEY_SOUND_BTN_CLICK );

        int nChild = _GroupListHeroStartWar.transform.childCount;
        // With fewer than three chosen heroes, the method returns before saving anything and the
        // popup stays open.
        if ( nChild < 3 )
        {
            Debug.Log( "상단의 영웅목록에서 출전할 영웅 3명을 선택해 주세요." );
            return;
        }

        for ( int i = 0; i < nChild; i++ )
        {
            TagHeroFace tag = _GroupListHeroStartWar.transform.GetChild( i ).gameObject.GetComponent<TagHeroFace>(); 
            // Save slots are 1-based and follow the order of the children under the chosen list.
            ManagerGame.instance.SetHeroStartWar( i+1, tag._HeroInfo._PlayerType );
        }

        // Both refreshes run after every slot is saved, so they read the new lineup.
        SceneMainMN.instance._UI.InitStartWarList();

        SceneMainMN.instance.InitHeroStartWar();

        ClosePopup();
    }
    //==================================================
}
