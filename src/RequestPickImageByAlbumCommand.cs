/*
 * Lets the user pick a picture from the device album and sends its path out through
 * ResultPickImageByAlbumSignal inside the shared TallenorAssetData. Execute keeps the command alive
 * and checks both storage permissions, then either starts picking or asks for them first. Picking
 * runs as a coroutine on the main controller. It listens for the album chooser's success and
 * cancel events and waits until one of them fires; outside Android it waits one second and uses a
 * texture path from the project instead. The result is written to tallenorAssetData and dispatched,
 * and then the command is released.
 */
using System.Collections;
using System.IO;
using TabTale;
using UnityEngine;
using TabTale.Zenmenia;

public class RequestPickImageByAlbumCommand : strange.extensions.command.impl.Command
{
	[Inject]
	public GameMainController mainController { get; set; }
	
	[Inject]
	public ResultPickImageByAlbumSignal resultPickImageSignal { get; set; }

	[Inject]
	public TallenorAssetData tallenorAssetData { get; set; }

	/// <summary>
	/// Set to None when picking starts. The event handlers change it, which ends the wait loop.
	/// </summary>
	private ProcessResult mProcessResult;

	/// <summary>
	/// Holds the picked path, or an empty string after a cancel; it becomes the only entry of
	/// targetIconPaths.
	/// </summary>
	private string targetImagePath = string.Empty;

	private enum ProcessResult
	{
		None,
		ProcessSucceed,
		ProcessFailed,
		ProcessCancelled
	};

    private void RequestStoragePermissions()
    {
        Debug.Log("Requesting Permissions ...");
        // Subscribes before requesting so the answer is caught.
        AndroidPermissionsWrapper.Instance.OnRequestPermissionsResultEvent += HandlePermissionRequest;
        AndroidPermissionsWrapper.Instance.RequestPermissions(new string[] { "android.permission.READ_EXTERNAL_STORAGE", "android.permission.WRITE_EXTERNAL_STORAGE" });
    }

    private void HandlePermissionRequest(string[] permissions, bool[] isGranted)
    {
        Debug.Log("Handling Permissions ...");

        // Clear the event or we will be get recursive callbacks...
        AndroidPermissionsWrapper.Instance.OnRequestPermissionsResultEvent -= HandlePermissionRequest;

        // Both storage permissions must be granted; if either is refused, the command ends as a
        // cancelled pick does, with an empty path.
        if (WasPermissionGranted("android.permission.READ_EXTERNAL_STORAGE", permissions, isGranted)
            && WasPermissionGranted("android.permission.WRITE_EXTERNAL_STORAGE", permissions, isGranted))
        {
            Debug.Log("Permissions Guaranteed ...");
           
            mainController.StartCoroutine(ProcessPickImageByAlbum());
        }
        else
        {
            tallenorAssetData.targetIconPaths = new string[]{targetImagePath};
            OnPickImageFinished();
        }
    }

    private bool WasPermissionGranted(string permission, string[] permissions, bool[] isGranted)
    {
        Debug.Log("WasPermissionGranted YES");
        // The first entry with a matching name decides the result. A name that is not in the
        // result arrays counts as not granted.
        for (int i = 0; i < permissions.Length; i++)
        {
            if (permissions[i] == permission)
            {
                return isGranted[i];
            }
        }

        Debug.Log("PermissionGranted NO");
        return false;
    }

	public override void Execute()
	{
		// Retain stops StrangeIoC from releasing the command when Execute returns, because the
		// pick finishes later. Release in OnPickImageFinished ends it.
		this.Retain ();

        if (AndroidPermissionsWrapper.Instance.CheckSelfPermission("android.permission.WRITE_EXTERNAL_STORAGE")
            && AndroidPermissionsWrapper.Instance.CheckSelfPermission("android.permission.READ_EXTERNAL_STORAGE"))
        {
            Debug.Log("PSDK Permission Check");
            Debug.Log("Yout already have garanted the permissions...");

            // A StrangeIoC command is not a MonoBehaviour, so the coroutine runs on the injected
            // controller.
            mainController.StartCoroutine(ProcessPickImageByAlbum());
        }
        else
        {
            Debug.Log("Yout need permissions...");
            RequestStoragePermissions();
        }
	}

	private IEnumerator ProcessPickImageByAlbum()
	{
		mProcessResult = ProcessResult.None;

		// The handlers are hooked before the chooser opens, so a result that arrives right away
		// still reaches them.
		EtceteraAndroidManager.albumChooserSucceededEvent += PhotoAlbumImagePicked;
		EtceteraAndroidManager.albumChooserCancelledEvent += PhotoAlbumImagePickCancelled;

		// Passes the file name of the cache path, without its extension, to the chooser.
		string pictureName = Path.GetFileNameWithoutExtension(Application.temporaryCachePath);
		EtceteraAndroid.promptForPictureFromAlbum(pictureName);

		if (Application.platform == RuntimePlatform.Android)
		{
			//wait for plugin callback, for user interaction...
			while (mProcessResult == ProcessResult.None)
			{
				// Polls once per frame until a success or cancel handler changes mProcessResult.
				yield return new WaitForEndOfFrame();
			}
		}
		else
		{
			yield return new WaitForSeconds(1.0f);
			// Off Android, after a fixed one-second wait, a texture path from the project's assets
			// is passed to the success handler.
			string targetPath = Application.dataPath + "/RenreRia/CommonTools/Textures/texture_loading_indicator.png";
			PhotoAlbumImagePicked(targetPath);
		}

		// Unhooking the handlers stops later chooser results from reaching this finished command.
		EtceteraAndroidManager.albumChooserSucceededEvent -= PhotoAlbumImagePicked;
		EtceteraAndroidManager.albumChooserCancelledEvent -= PhotoAlbumImagePickCancelled;

        tallenorAssetData.targetCategoryType = AssetCategoryType.Photo_AlbumImage;
		// After a cancel, this array holds one empty string.
		tallenorAssetData.targetIconPaths = new string[]{targetImagePath};
		OnPickImageFinished ();
		
		yield break;
	}
	
	private void OnPickImageFinished()
	{
		resultPickImageSignal.Dispatch(tallenorAssetData);
		// Release lets the command go after the result has been sent.
		Release ();
	}
	
	private void PhotoAlbumImagePicked(string pPath)
	{
		targetImagePath = pPath;
		// Stores the path and marks success, which ends the wait loop.
		mProcessResult = ProcessResult.ProcessSucceed;
	}
	
	private void PhotoAlbumImagePickCancelled()
	{
		targetImagePath = string.Empty;
		mProcessResult = ProcessResult.ProcessCancelled;
	}
}
