using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TagItemList : MonoBehaviour
{
    [Header("- UI -")]
    public Image Icon;
    public Image Cover;
    public GameObject[] _RareLvStar;

    //== UI ==
    public GameObject _GroupRuby;
    public Text _TxtRuby;
    private DtoItemBook _ItemBook;

    public void Init(string itemId)
    {
        for (int i = 0; i < _RareLvStar.Length; i++)
        {
            _RareLvStar[i].SetActive(false);
        }

        Sprite icon = SceneMainMN.instance._LibItem.GetItemIcon(itemId);

        Icon.sprite = icon;

        _ItemBook = ManagerGame.instance.GetItemBook(itemId);

        GetComponent<Button>().enabled = false;
        _GroupRuby.SetActive(false);

        if (_ItemBook.RareLv > 0)
        {
            if (_ItemBook.BonusCnt > 0)
            {
                _GroupRuby.SetActive(true);

                _TxtRuby.text = _ItemBook.BonusCnt.ToString();
                GetComponent<Button>().enabled = true;
            }

            Icon.color = Color.white;

            Cover.sprite = SceneMainMN.instance._LibItem._ArrrIconCover[_ItemBook.RareLv - 1];

            for (int i = 0; i < _ItemBook.RareLv; i++)
            {
                _RareLvStar[i].SetActive(true);
                _RareLvStar[i].GetComponent<Image>().color = SceneMainMN.instance._LibItem.GetItemNumberColor(itemId);
            }
        }
        else
        {
            Icon.color = Color.black;
        }
    }

    public void OnBtnClick()
    {
        if (_ItemBook.BonusCnt > 0)
        {
            ManagerGame.instance.AddRuby(_ItemBook.BonusCnt);
            _ItemBook.BonusCnt = 0;

            ManagerGame.instance.SetItemBook(_ItemBook);
            ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[0]);

            Init(_ItemBook.ItemId);
        }
    }
}
