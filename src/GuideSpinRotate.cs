/*
 * Puts the panel at a start point, then runs two looping 0.8-second ping-pong tweens together. One
 * slides the panel to (-5,-56) and the other turns it to -47 degrees on Z, back and forth.
 */
using UnityEngine;

public class GuideSpinRotate : MonoBehaviour {

    [SerializeField]
    Transform needRootePanl;

	// Use this for initialization
	void Start () {
        needRootePanl.localPosition = new Vector3(65, -46, 0);
        LeanTween.moveLocal(needRootePanl.gameObject, new Vector3(-5, -56, 0), 0.8f).setLoopPingPong();
        LeanTween.rotateZ(needRootePanl.gameObject, -47, 0.8f).setLoopPingPong();
	}
	
}
