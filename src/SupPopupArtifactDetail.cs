/*
 * Fills a detail popup for one item: OpenPopup stores the id, activates the object and calls Init,
 * which reads icon, name, level and bonus from shared libraries and game state. OnBtnClose plays a
 * click sound, re-inits the parent list, then hides.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class SupPopupArtifactDetail : MonoBehaviour
{
    [Header("- Config -")]
    public  string _ArtifactId;
 
    [Header("- UI -")]
    public  Image   _Icon;
    public  Text    _TxtName;
    public  Text    _TxtLv;
    public  Text    _TxtInfo;
    
    public  void    Init()
    {
        _Icon.sprite    = SceneMainMN.instance._LibArtifact.GetIconArtifact(_ArtifactId);
        _TxtName.text   = I2.Loc.LocalizationManager.GetTermTranslation("BUFF/"+ _ArtifactId + "_NAME");
        
        int artifactLevel = ManagerGame.instance.GetArtifactLevel(_ArtifactId);
        _TxtLv.text = "LV " + artifactLevel + "/" + ManagerGame.instance.MAX_ARTIFACT_LEVEL;

        DtoArtifact artifactInfo    = SceneMainMN.instance._LibArtifact.GetArtifactInfo(_ArtifactId);

        // Bonus scales linearly with level, e.g. base 5 at level 3 gives 15; level 0 gives 0.
        int     buffValue   = artifactInfo.BaseValue * artifactLevel;
        // The translated term is a format string whose {0} receives the bonus.
        string  info        = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("BUFF/" + _ArtifactId + "_BUFF"), buffValue);

        _TxtInfo.text       = info;
    }

    public  void    OpenPopup(string artifactId)
    {
        // Set before Init, which reads it.
        _ArtifactId = artifactId;

        gameObject.SetActive(true);

        Init();
    }

    public  void    ClosePopup()
    {
        gameObject.SetActive(false);
    }

    public  void    OnBtnClose()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        // Needs a PopupArtifact on this object or an ancestor.
        GetComponentInParent<PopupArtifact>().Init();

        ClosePopup();
    }
}
