/*
 * Destroys its GameObject once the first Animation found on it or its children stops playing. With
 * no Animation, the object stays.
 */
using UnityEngine;

public class AnimationDestory : MonoBehaviour 
{

	Animation mAnimation;
	// Use this for initialization
	void Start () 
	{
		mAnimation=GetComponentInChildren<Animation>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(mAnimation==null)
		{
			return;
		}

		if(!mAnimation.isPlaying)
		{
			Destroy(this.gameObject);
		}
	}
}
