/*
 * Pairs a character animation with an item name. The MonoBehaviour has empty Start and Update.
 */
using UnityEngine;

public class CCButtonAniData
{
    public CCAnimationData charactor_data;
    public string itemName;
}

public class GameDragAnimationData : MonoBehaviour
{


	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
