/*
 * Dialog manager used from every scene, kept across scenes like ManagerGame. DialogOk and
 * DialogYesNo make a dialog from their prefab under this object, write the message and wire the
 * buttons: OK and No close it, Yes runs the given event and then closes it.
 */
using UnityEngine;
using UnityEngine.UI;

//===============================================================
// ManageDialog
//===============================================================
public class ManageDialog : MonoBehaviour {
    public static ManageDialog instance = null;

    // PREFAB : DialogOk / DialogYesNoQuit 가 붙은 프리팹
    // ----------------------------------------
    [Header("- PREFAB -")]
    public GameObject _PF_DIALOG_OK;
    public GameObject _PF_DIALOG_YES_NO;

    //===============================================================
    void Awake() {
        // 다른 매니저 들어왔으면 나는 없앤다.
        if (instance != null) {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    //===============================================================
    // DIALOG
    //===============================================================
    public void DialogOk(string msg) {
        GameObject goDialog = MakeDialog(_PF_DIALOG_OK);
        DialogOk dialog = goDialog.GetComponent<DialogOk>();

        dialog._TxtMessage.text = msg;
        dialog._BtnOk.onClick.AddListener(() => CloseDialog(goDialog));
    }

    public void DialogYesNo(string msg, Button.ButtonClickedEvent yes) {
        GameObject goDialog = MakeDialog(_PF_DIALOG_YES_NO);
        DialogYesNoQuit dialog = goDialog.GetComponent<DialogYesNoQuit>();

        dialog._TxtMessage.text = msg;
        dialog._BtnYes.onClick.AddListener(() => {
            yes.Invoke();
            CloseDialog(goDialog);
        });
        dialog._BtnNo.onClick.AddListener(() => CloseDialog(goDialog));
    }

    //===============================================================
    GameObject MakeDialog(GameObject prefab) {
        GameObject goDialog = Instantiate(prefab, transform);
        goDialog.SetActive(true);
        return goDialog;
    }

    void CloseDialog(GameObject goDialog) {
        Destroy(goDialog);
    }
}
