using UnityEngine;
using TabTale.Zenmenia;
using TabTale;
using UnityEngine.UI;

public class eleBrush : MonoBehaviour {
	public Image image1;
	public Image image2;
	private bool change = false;
	private float addTime;
	private float reTime = 0.1f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		addTime += Time.deltaTime;
		if(addTime >= reTime){
			addTime = 0;
			image1.enabled = change;
			image2.enabled = !change;
			change = !change;
		}
	}
}
