/*
 * Shows the live camera image as a full-canvas RawImage background for one camera facing, front or
 * back, chosen by selfBgType. Every instance listens to the shared background signal. The instance
 * whose type matches moves into view at y 0, restarts the camera texture on its device and turns
 * adapting on, while the others move to y 1000. Update then sizes the image to the canvas once the
 * canvas aspect matches the screen. It also crops the uvRect to the camera's aspect once the
 * camera size settles, and mirrors the scale when the landscape orientation changes.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using TabTale;
using Hello;

namespace TabTale
{
	namespace Zenmenia
	{
		public class GamePhotoRealBgImageView : GameView
		{
			public PhotoBgType selfBgType;

			private RawImage selfImage;

			/// <summary>
			/// Static, so one camera texture is shared by every instance; the selected instance
			/// stops and destroys it before creating its own.
			/// </summary>
			private static WebCamTexture webCamTexture;

			private float imageWidth = 1366;
			private float imageHeight = 768;

			bool initImageScale = false;

			/// <summary>
			/// Stays empty when no device with the wanted facing exists, and then no texture is
			/// ever created.
			/// </summary>
			string webCamDeviceName = string.Empty;

			Vector2 tempWebCamSize = Vector2.zero;

			#region 依赖注入
			[Inject]
			public PhotoInitBgImageByTypeSignal initBgImageSignal {get;set;}

			[Inject]
			public GamePluginManager pluginManager{ get; set;}
			#endregion

			bool isSelfType = false;

			bool webCamScaled = false;


			/// <summary>
			/// True only on the selected instance; it gates the uvRect fitting in Update.
			/// </summary>
			bool isAdapting = false;


			ScreenOrientation selfOrientation;


			protected override void OnRegister ()
			{
				base.OnRegister ();
				selfImage = GetComponent<RawImage> ();
				selfImage.color = Color.white;
				initBgImageSignal.AddListener (InitBgImageEvent);
				// Runs once at registration, so devices connected later are not picked up.
				CheckWebCamDeviceAvailable ();
			}

			protected override void OnUnRegister ()
			{
				if (webCamTexture != null) {
					webCamTexture.Stop ();
					Destroy (webCamTexture);
					webCamTexture = null;
				}
				initBgImageSignal.RemoveListener (InitBgImageEvent);
				base.OnUnRegister ();
			}

			void CheckWebCamDeviceAvailable()
			{
				// If several devices share the wanted facing, the last one in the list wins.
				foreach (WebCamDevice device in WebCamTexture.devices) {
					if (selfBgType == PhotoBgType.RealBg_FrontCamera && device.isFrontFacing) {
						webCamDeviceName = device.name;
					} else if (selfBgType == PhotoBgType.RealBg_BackCamera && !device.isFrontFacing) {
						webCamDeviceName = device.name;
					}
				}
			}

			void PrepareWebCamTexture()
			{
				if (string.IsNullOrEmpty (webCamDeviceName)) {
					return;
				}

				if (webCamTexture != null) {
					return;
				}

				// Requests half resolution on screens wider than 1024 pixels, so 2048 by 1536 asks
				// for 1024 by 768; the height halving is keyed on the width too. The camera may
				// deliver another size, which Update handles.
				int width = Screen.width > 1024 ? (int)(Screen.width * 0.5f) : Screen.width;
				int height = Screen.width > 1024 ? (int)(Screen.height * 0.5f) : Screen.height;

				int fps = 12;

				// Clearing the remembered size makes Update fit the uvRect again for the new
				// texture.
				tempWebCamSize = Vector2.zero;
				webCamScaled = false;
				webCamTexture = new WebCamTexture (webCamDeviceName, width, height, fps);
			}

			void InitBgImageEvent(PhotoBgType pType,bool pNeedOrder)
			{
				isSelfType = (pType == selfBgType);
				Vector3 selfPos = transform.localPosition;
				selfPos.y = isSelfType ? 0 : 1000;
				transform.localPosition = selfPos;
				Debug.LogWarning (selfBgType + "---------------" + selfPos);
				// Other instances destroy the shared texture only when the picture background is
				// chosen. When switching between cameras they leave it alone, so the texture the
				// selected instance creates survives whatever order the listeners run in.
				if (!isSelfType) {
					if (pType == PhotoBgType.ImageBg) {
						if (webCamTexture != null) {
							webCamTexture.Stop ();
							Destroy (webCamTexture);
							webCamTexture = null;
						}
					}
					isAdapting = false;
				} else {
					isAdapting = true;
					if (webCamTexture != null) {
						webCamTexture.Stop ();
						Destroy (webCamTexture);
						webCamTexture = null;
					}
					PrepareWebCamTexture ();
					if(webCamTexture != null)
					{
						selfImage.texture = webCamTexture;
						webCamTexture.Play();
					}
				}
			}

			void InitImageScale()
			{
				// Retries every frame until the canvas aspect agrees with the screen aspect within
				// 0.001, then never runs again.
				if (initImageScale) {
					return;
				}
				CanvasScaler pScaler = GetComponentInParent<CanvasScaler>();
				imageWidth = pScaler.GetComponent<RectTransform>().GetWidth();
				imageHeight = pScaler.GetComponent<RectTransform>().GetHeight();
				float imageRatio = imageHeight / imageWidth;
				float deviceRatio = (float)Screen.height / (float)Screen.width;
				if (Mathf.Abs (imageRatio - deviceRatio) > 0.001f) {
					return;
				}
				initImageScale = true;
				// Stretches the image around its center to the canvas size plus one unit on each
				// side.
				GetComponent<RectTransform> ().offsetMin = new Vector2 (-imageWidth/2 - 1, -imageHeight/2 - 1);
				GetComponent<RectTransform> ().offsetMax = new Vector2 (imageWidth/2 + 1, imageHeight/2 + 1);
				// Setting the offsets can move the rect, so the y position of 0 or 1000 is applied
				// again.
				Vector3 selfPos = transform.localPosition;
				selfPos.y = isSelfType ? 0 : 1000;
				transform.localPosition = selfPos;
			}

			void Update()
			{
				InitImageScale ();
				if (!isAdapting) {
					return;
				}
				if (webCamTexture != null) {
					// A size change only records the new size. The crop is computed on a later
					// frame once the reported size has stayed the same, and again after any
					// further change.
					if (tempWebCamSize.x != webCamTexture.width ||
					    tempWebCamSize.y != webCamTexture.height) {
						tempWebCamSize.x = webCamTexture.width;
						tempWebCamSize.y = webCamTexture.height;
						webCamScaled = false;
					} else {
						if (!webCamScaled) {
							Rect imageSize = new Rect (0, 0, 1, 1);

							// Compares height-to-width ratios; a relatively taller camera image is
							// cropped top and bottom, otherwise left and right. Example: a 1366 by
							// 768 canvas and a 640 by 480 camera give 0.75 > 0.562. The scaled
							// height is (1366/640)*480 = 1024.5, so the uv height is 768/1024.5 ≈
							// 0.75 and y is 0.125, showing the middle three quarters of the rows.
							bool isTallerTexture = ((float)webCamTexture.height / (float)webCamTexture.width) > (imageHeight / imageWidth);
							if (isTallerTexture) {
								float scaledHeight = (imageWidth / (float)webCamTexture.width) * (float)webCamTexture.height;
								imageSize.height = imageHeight / scaledHeight;
								imageSize.y = Mathf.Abs(1 - imageSize.height) / 2;
							} else {
								float scaledWidth = (imageHeight / (float)webCamTexture.height) * (float)webCamTexture.width;
								imageSize.width = imageWidth /scaledWidth;
								imageSize.x = Mathf.Abs(1 - imageSize.width) / 2;
							}
							selfImage.uvRect = imageSize;
							webCamScaled = true;
						}
					}
				}
				// Only the check matching this instance's type records the orientation, so the
				// mirroring runs once per change.
				if (selfOrientation != Screen.orientation) {
					CheckFrontCamOritentation ();
					CheckoutBackCamOrientation ();
				}
			}

			void CheckFrontCamOritentation()
			{
				if (selfBgType != PhotoBgType.RealBg_FrontCamera) {
					return;
				}
				selfOrientation = Screen.orientation;
				Vector3 selfScale = transform.localScale;
				// Landscape right negates both axes relative to landscape left, turning the image
				// half a turn; other orientations keep the current scale. The plugin manager's
				// front-camera factors multiply each axis.
				switch (selfOrientation) {
				case ScreenOrientation.LandscapeLeft:
					selfScale.x = 1 * pluginManager.FrontCamScaleXReverse;
					selfScale.y = 1 * pluginManager.FrontCamScaleYReverse;
					break;
				case ScreenOrientation.LandscapeRight:
					selfScale.x = -1 * pluginManager.FrontCamScaleXReverse;
					selfScale.y = -1 * pluginManager.FrontCamScaleYReverse;
					break;
				}
				transform.localScale = selfScale;
			}

			void CheckoutBackCamOrientation()
			{
				if (selfBgType != PhotoBgType.RealBg_BackCamera) {
					return;
				}
				selfOrientation = Screen.orientation;
				Vector3 selfScale = transform.localScale;
				// For the back camera one axis is always negated, y in landscape left and x in
				// landscape right, each times the plugin manager's back-camera factors.
				switch (selfOrientation) {
				case ScreenOrientation.LandscapeLeft:
					selfScale.x = 1 * pluginManager.BackCamScaleXReverse;
					selfScale.y = -1 * pluginManager.BackCamScaleYReverse;
					break;
				case ScreenOrientation.LandscapeRight:
					selfScale.x = -1 * pluginManager.BackCamScaleXReverse;
					selfScale.y = 1 * pluginManager.BackCamScaleYReverse;
					break;
				}
				transform.localScale = selfScale;
			}

		}
	}
}
