/*
 * Holds inspector references to a dialog's message text, its yes, intro and no buttons and a
 * separate GameObject, and adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogYesNoQuit : MonoBehaviour
{

    //텍스트
    public Text _TxtMessage;


    //버튼
    public Button _BtnYes;
    public Button _BtnIntro;

    public Button _BtnNo;
    
    public GameObject _BtnReview;



}
