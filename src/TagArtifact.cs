/*
 * Shows one artifact's level against the maximum and its localized buff text, computed as the
 * library's base value times the current level.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class TagArtifact : MonoBehaviour {
    [Header("- Config -")]
    public DtoArtifact _ArtifactInfo;

    [Header("- UI -")]
    public Text _TxtLv;
    public Text _TxtBuff;

    public void Init() {
        int nowLevel = ManagerGame.instance.GetArtifactLevel(_ArtifactInfo.ArtifactId);
        this._TxtLv.text = "LV " + nowLevel +"/" + ManagerGame.instance.MAX_ARTIFACT_LEVEL;

        DtoArtifact artifact = SceneMainMN.instance._LibArtifact.GetArtifactInfo(_ArtifactInfo.ArtifactId);
        this._ArtifactInfo.BaseValue = artifact.BaseValue;
        this._TxtBuff.text = string.Empty;
        // The library value overwrites the inspector copy first; BaseValue 2 at level 5 fills 10
        // into the term's {0}.
        int increaseValue = this._ArtifactInfo.BaseValue * nowLevel;
        string strKey = "BUFF/" + _ArtifactInfo.ArtifactId + "_BUFF";

        string result = string.Format(LocalizationManager.GetTermTranslation(strKey), increaseValue);
        this._TxtBuff.text = result;
    }
}
