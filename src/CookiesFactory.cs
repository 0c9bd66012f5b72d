/*
 * Builds cookie objects for the catching game. initData fills the list of prefab names, and
 * SetScreenInfo stores the edges and depth measured by the caller. CreateCookie loads a random
 * prefab under the given parent and places it just above the top edge. Both setup calls must come
 * before CreateCookie.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using TabTale;
using UnityEngine;
using Random = UnityEngine.Random;

public class CookiesFactory
{
    private List<string> cookiesPrefabsNames;
    private float screenLeft = 0f;
    private float screenRight = 0f;
    private float screenTop = 0f;
    private float screenBottom = 0f;
    private float Depth;

    public void initData()
    {
        cookiesPrefabsNames = new List<string>();
        cookiesPrefabsNames.Add("park_prop_dog_cookies_001");
        cookiesPrefabsNames.Add("park_prop_dog_cookies_002");
        cookiesPrefabsNames.Add("park_prop_dog_cookies_003");
        cookiesPrefabsNames.Add("park_prop_dog_cookies_004");
    }

    public void SetScreenInfo(float screenleft, float screenright, float screentop, float screenbottom, float depth)
    {
        screenLeft = screenleft;
        screenRight = screenright;
        screenTop = screentop;
        screenBottom = screenbottom;
        Depth = depth;
    }

    public Cookies CreateCookie(GameObject parent)
    {
        string prefabname;
        
        // The integer Random.Range excludes its upper bound, so each of the four names can be
        // picked.
        prefabname = cookiesPrefabsNames[Random.Range(0, cookiesPrefabsNames.Count)];

        GameObject newcookie = CCTool.AddChild(parent, Resources.Load(prefabname) as GameObject);

        newcookie.transform.localScale = new Vector3(1, 2, 1) * 5;
        newcookie.transform.localEulerAngles = new Vector3(-90f, 0, 0);
        newcookie.transform.position = new Vector3(Random.Range(screenLeft, screenRight), screenTop + 0.3f, Depth);
        MeshCollider meshCollider = newcookie.AddComponent<MeshCollider>();
        // Unity only lets a MeshCollider be a trigger when it is convex.
        meshCollider.convex = true;
        meshCollider.isTrigger = true;
        Cookies cookies = newcookie.AddComponent<Cookies>();
        // The bottom edge becomes the line below which the cookie destroys itself.
        cookies.Init(screenBottom);
        return cookies;
    }
}
