using UnityEngine;
using UnityEngine.UI;

public class TagShop : MonoBehaviour
{
    //== CONFIG ==
    [Header("- Config -")]
    public string _ShopItemId = string.Empty;

    //== UI ==
    [Header("- UI -")]
    public Button _BtnBuy;
    public Text _TxtCost;

    //==
    void Init()
    {
    }

    void OnEnable()
    {
        Init();
    }
}
