/*
 * Fills the Text or Image on its own GameObject from GameLocalization.Get. This happens in Start
 * and on every enable after that. For a Text the looked-up value becomes the text. For an Image it
 * is a Resources path to a sprite, and the image is resized to the sprite's native size.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	[AddComponentMenu("Localize/LocalizeView")]
	public class GameUILocalizeView : MonoBehaviour
	{
		public string key;
		
		private bool mStarted = false;

		public string value
		{
			set
			{
				// An empty or null lookup result leaves both components unchanged.
				if (string.IsNullOrEmpty(value) == false)
				{
					if (GetComponent<UnityEngine.UI.Text>() != null)
					{
						UnityEngine.UI.Text textLabel = GetComponent<UnityEngine.UI.Text>();
						if (textLabel != null)
						{
							textLabel.text = value;
						}
					}

					if (GetComponent<UnityEngine.UI.Image>() != null)
					{
						UnityEngine.UI.Image image = GetComponent<UnityEngine.UI.Image>();
						if (image != null)
						{
							image.sprite = Resources.Load(value, typeof(Sprite)) as Sprite;
							image.SetNativeSize();
						}
					}
				}
			}
		}

		void OnEnable ()
		{
			// Enables that come before Start are skipped, so the first localization always happens
			// in Start.
			if (mStarted) OnLocalize();
		}

		void Start ()
		{
			mStarted = true;
			OnLocalize();
		}

		void OnLocalize ()
		{
			// If no localization key has been specified, use the label's text as the key
			if (string.IsNullOrEmpty(key))
			{
				UnityEngine.UI.Text tText = GetComponent<UnityEngine.UI.Text>();
				if (tText != null)
				{
					// The label text is copied into key only once; later enables reuse that stored
					// key, not the localized text now in the label.
					key = tText.text;
				}
			}

			if (string.IsNullOrEmpty(key) == false)
			{
				this.value = GameLocalization.Get(key);
			}
		}
	}
}
