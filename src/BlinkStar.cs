/*
 * Empty component: Start and Update have no body.
 */
using UnityEngine;

public class BlinkStar : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
