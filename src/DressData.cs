/*
 * Keeps the item count for each dress category in one lazily created shared instance. Its static
 * helpers build icon paths and item names by joining a category name with a three-digit index,
 * where index 0 means no item.
 */
using System.Collections.Generic;

public class DressData {

    private static DressData _this = null;
    public static DressData Instance
    {
        get
        {
            if (_this == null)
            {
                _this = new DressData();
            }
            return _this;
        }
    }
    private Dictionary<DressType, int> m_DressCount;
    public DressData()
    {
        Init();
    }

    public static string GetDressIconPath(DressType category, int index)
    {
        string path;
        string dress_name = CCEnum.Get(category, 0);
        if (index != 0)
            path = string.Format("{0}/{0}_{1:D3}", dress_name, index);
        else
            path = "dressup_uiatlas_none";

        return path;
    }
    public static string GetDressItemName(DressType category, int index)
    {
        string result;
        if (index == 0)
        {
            result = string.Format("{0}_none", CCEnum.Get(category, 0));
        }
        else
        {
            result = string.Format("{0}_{1:D3}", CCEnum.Get(category, 0), index);
        }

        return result;
    }

    void Init()
    {
        // Top has 13 items, and every other listed category has 12.
        m_DressCount = new Dictionary<DressType, int>();
        m_DressCount.Add(DressType.Top, 13);
        m_DressCount.Add(DressType.Bottom, 12);
        m_DressCount.Add(DressType.Choker, 12);
        m_DressCount.Add(DressType.Glass, 12);
        m_DressCount.Add(DressType.Headdress, 12);
        m_DressCount.Add(DressType.Shoes, 12);
        m_DressCount.Add(DressType.Tattoo, 12);
        m_DressCount.Add(DressType.Dress, 12);
    }

    public int GetCount(DressType category)
    {
        // A category missing from the table reports 0 items.
        if (m_DressCount.ContainsKey(category))
        {
            return m_DressCount[category];
        }
        return 0;
    }

    public static bool EnableColor(DressType category)
    {
        // Bottom and Tattoo are the only categories for which this returns false.
        if (category == DressType.Bottom || category == DressType.Tattoo)
            return false;
        return true;
    }


}
