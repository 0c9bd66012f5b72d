/*
 * Every frame the primary button is held, casts a ray from the main camera and plays a sound while
 * it hits a collider tagged toy.
 */
using UnityEngine;

public class BedClickBiu : MonoBehaviour {

	void Start () {
		
	}

	void Update () {

		if (Input.GetMouseButton (0))
		{
			Ray rays = Camera.main.ScreenPointToRay(Input.mousePosition);

			RaycastHit hitInfo ;

			if( Physics.Raycast(rays,out hitInfo)){

				if("toy" == hitInfo.transform.tag ){
					CCSound.Play ("7.02");

				}
			}

		}
	}
}
