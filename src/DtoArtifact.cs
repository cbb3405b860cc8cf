/*
 * Artifact row of CSV/ARTIFACT_DB (ArtifactId, ItemAttrId, BaseValue) plus the player's level Lv.
 * LibArtifact hands out copies made with the copy constructor, and callers set Lv on the copy.
 */
[System.Serializable]
public class DtoArtifact
{
    public string ArtifactId;
    public string ItemAttrId;
    public int BaseValue;       // 레벨당 버프 값
    public int Lv;              // 보유 레벨

    public DtoArtifact()
    {
    }

    public DtoArtifact(DtoArtifact src)
    {
        this.ArtifactId = src.ArtifactId;
        this.ItemAttrId = src.ItemAttrId;
        this.BaseValue = src.BaseValue;
        this.Lv = src.Lv;
    }
}
