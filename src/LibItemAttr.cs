/*
 * Loads a random roll range for each item attribute id from a CSV in Awake, then rolls a value
 * within the range on request, keeping one decimal for ATTR_007 and whole numbers for every other
 * id.
 */
using UnityEngine;
using System.Collections.Generic;

public class LibItemAttr : MonoBehaviour
{
    private Dictionary<string, DtoItemAttr> _Data = new Dictionary<string, DtoItemAttr>();

    private void Awake()
    {
        List<Dictionary<string, object>> list = CSVReader.Read("CSV/ITEM_ATTR");

        for (int i = 0; i < list.Count; i++)
        {
            DtoItemAttr dto = new DtoItemAttr();
            dto.AttrId = list[i]["ItemAttrId"].ToString();
            // Invariant culture makes decimal points parse the same regardless of device locale.
            dto.MinValue = float.Parse(list[i]["MinValue"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            dto.MaxValue = float.Parse(list[i]["MaxValue"].ToString(), System.Globalization.CultureInfo.InvariantCulture);

            // A repeated ItemAttrId makes Dictionary.Add throw.
            _Data.Add(dto.AttrId, dto);
        }
    }

    public DtoItemAttr GetItemAttrInfo(string itemId)
    {
        // Unknown ids return null; known ids return a new DtoItemAttr built from the stored entry.
        if (_Data.ContainsKey(itemId))
            return new DtoItemAttr(_Data[itemId]);

        return null;
    }

    public float GetItemAttrAddPoint(string itemAttrId)
    {
        float value = 0;
        DtoItemAttr dto = GetItemAttrInfo(itemAttrId);

        // An unknown id leaves dto null, so this line throws.
        value = Random.Range(dto.MinValue, dto.MaxValue);

        if (itemAttrId.Equals("ATTR_007"))
        {
            // Formatting with N1 keeps one decimal, so 3.27 becomes 3.3; the other branch
            // truncates, so 4.9 becomes 4.
            value = float.Parse(value.ToString("N1"));
        }
        else
        {
            value = (int)value;
        }

        return value;
    }
}
