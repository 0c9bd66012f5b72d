/*
 * Immutable pairing of a prefab name with its icon name, both set once in the constructor.
 */
using UnityEngine;

class HomeIconData
{
    private string mIconName;
    private string mPrefabsName;

    public HomeIconData(string prefabs, string icon)
    {
        mIconName = icon;
        mPrefabsName = prefabs;
    }


    public string IconName
    {
        get { return mIconName; }
    }

    public string PrefabsName
    {
        get { return mPrefabsName; }
    }
}
