/*
 * Holds inspector references to a dialog's message Text and its OK Button, with no behaviour of
 * its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogOk : MonoBehaviour
{
    
    //텍스트
    public Text _TxtMessage;
    

    //버튼
    public Button _BtnOk;


}
