/*
 * A button that flips isOn on each click and shows onSprite or offSprite on its Image. Update
 * compares isOn with a saved copy, so a change from a click, SetOn or the inspector refreshes the
 * sprite on the next frame.
 */
using UnityEngine;
using TabTale.Zenmenia;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CCToggleButton : CCButton {

	public bool isOn;
	public Sprite onSprite;
	public Sprite offSprite;

	Image targetImage;

	bool saveOn;

	protected override void Awake ()
	{
		targetImage = GetComponent<Image>();
		saveOn = isOn;
		UpdateSprite();

		// Outside play mode only the sprite is refreshed; the base setup runs only while playing.
		if (!Application.isPlaying)
			return;

		base.Awake();
	}

	protected override void Start () {

		if (!Application.isPlaying)
			return;

		base.Start ();
	}
	
	public void Update() {

		if (saveOn != isOn) {
			saveOn = isOn;
			UpdateSprite();
		}
	
	}

	protected override void OnButtonClick() {
		if (targetImage == null) return;
		isOn = !isOn;
	}

	void UpdateSprite() {
		// Both sprites must be set; otherwise the image is left unchanged.
		if (onSprite == null || offSprite == null)
			return;
		targetImage.sprite = (saveOn) ? onSprite : offSprite;
		targetImage.SetNativeSize();
	}

	public void SetOn(bool enable) {
		isOn = enable;
	}
}
