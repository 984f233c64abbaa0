/*
 * Shares or saves content through Android Java interop. In the editor the public entry points only
 * log. On a device, the image paths copy a region of the rendered frame into a Texture2D at end of
 * frame. A coroutine then waits for another frame end and either writes a PNG and launches a send
 * intent or inserts the bitmap into the gallery. Text and audio shares build ACTION_SEND intents
 * directly. The coroutines that receive a texture destroy it once they are done.
 */
using System.Collections;
using System.IO;
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class Share : MonoBehaviour {
	private const string MediaStoreImagesMediaClass = "android.provider.MediaStore$Images$Media";
	/// <summary>
	/// The current Unity activity, fetched from UnityPlayer on first access and reused after that.
	/// </summary>
	private static AndroidJavaObject _activity;

	public static AndroidJavaObject Activity {
		get {
			if (_activity == null) {
				var unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				_activity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
			}
			return _activity;
		}
	}
	/// <summary>
	/// Launches a plain-text send intent straight away, without a chooser.
	/// </summary>
	IEnumerator ShareAndroidText(string text) {
		yield return new WaitForEndOfFrame ();

		AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
		intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject> ("setType", "text/plain");
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), text);

		AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
		currentActivity.Call ("startActivity", intentObject);
	}

	IEnumerator SaveAndShare(string text, Texture2D texture, string filename) {
		yield return new WaitForEndOfFrame ();

		// Writes filename.png under persistentDataPath, overwriting any file of that name, then
		// frees the texture.
		byte[] bytes = texture.EncodeToPNG();
		string path = Application.persistentDataPath + "/" + filename + ".png";
		File.WriteAllBytes(path, bytes);
		Destroy (texture);

		AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
		intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject> ("setType", "image/*");
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), text);

		AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri");
		AndroidJavaObject fileObject = new AndroidJavaObject ("java.io.File", path);
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject> ("fromFile", fileObject);
		bool fileExist = fileObject.Call<bool>("exists");

		Debug.Log ("File exist : " + fileExist);
		if (fileExist) {
			intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_STREAM"), uriObject);
		}

		AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
		// Unlike the text and audio shares, this one goes through a chooser titled Share.
		AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject> ("createChooser", intentObject, "Share");
		currentActivity.Call ("startActivity", jChooser);
	}

	IEnumerator Save(string path,Texture2D texture, string filename) {
		yield return new WaitForEndOfFrame ();

		// filename is passed as the gallery title and path as its description.
		SaveImageToGallery (texture,filename,path);
		Destroy (texture);
		// The toast needs an AndroidExtras component on this same object.
		GetComponent<AndroidExtras> ().showToast (LanguageController.GetString ("saved"));
	}

	/// <summary>
	/// Inserts the texture into the device's MediaStore images through insertImage and returns the
	/// string that call gives back.
	/// </summary>
	public static string SaveImageToGallery (Texture2D texture2D, string title, string description)
	{
		//Create Bitmap object out of the texture2d
		using (var mediaClass = new AndroidJavaClass(MediaStoreImagesMediaClass))
		using (var contentResolver = Activity.Call<AndroidJavaObject>("getContentResolver"))
		{
			var imageBitmap = Texture2DToAndroidBitmap(texture2D);
			return mediaClass.CallStatic<string>("insertImage", contentResolver, imageBitmap, title, description);
		}
	}

	public static AndroidJavaObject Texture2DToAndroidBitmap(Texture2D texture2D)
	{
		// Round-trips through PNG bytes, decoding the whole array into an Android Bitmap.
		byte[] encodedTexture = texture2D.EncodeToPNG();
		using (var bitmapFactory = new AndroidJavaClass("android.graphics.BitmapFactory"))
		{
			return bitmapFactory.CallStatic<AndroidJavaObject>("decodeByteArray", encodedTexture, 0, encodedTexture.Length);
		}
	}

	IEnumerator ShareTextAudio(string text, string path) {
		yield return new WaitForEndOfFrame ();

		AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
		intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject> ("setType", "audio/*");
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), text);

		AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri");
		AndroidJavaObject fileObject = new AndroidJavaObject ("java.io.File", path);
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject> ("fromFile", fileObject);
		bool fileExist = fileObject.Call<bool>("exists");

		Debug.Log ("File exist : " + fileExist);
		// If the audio file is missing, only the text is shared.
		if (fileExist) {
			intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_STREAM"), uriObject);
		}

		AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
		currentActivity.Call ("startActivity", intentObject);
	}

	public void OnShareSimpleText(string text) {
		if (Application.isEditor) {
			Debug.Log ("Share with image");
		} else {
			StartCoroutine (ShareAndroidText (text));
		}
	}

	public void OnShareTextWithImage(string text, string filename, RectTransform rt ) {
		if (Application.isEditor) {
			Debug.Log ("Share with image");
		} else {
			// Converts canvas units to pixels: a canvas scale of 2, an rt scale of 1 and a 400x300
			// rect give an 800x600 texture.
			var canvasScale = FindObjectOfType<Canvas> ().transform.localScale.x * rt.localScale.x;
			Observable.EveryEndOfFrame ()
				.Take (1)
				.SelectMany(_=> Observable.Return (new Texture2D ((int)(rt.rect.width * canvasScale) , (int)(rt.rect.height * canvasScale))))
				.Do (t => {
					// Reads a rect centred on rt's world position from the frame just rendered;
					// for example, centre (540, 960) with an 800x600 size gives origin (140, 660).
					t.ReadPixels (new Rect (rt.position.x - rt.rect.width * canvasScale / 2, rt.position.y - rt.rect.height * canvasScale / 2, rt.rect.width * canvasScale, rt.rect.height * canvasScale), 0, 0);
				})
				.Do (t => t.Apply ())
				.Subscribe (t => StartCoroutine (SaveAndShare (text, t, filename)));
		}
	}

	public void OnSaveImage( string path,string filename) {
		if (Application.isEditor) {
			Debug.Log ("Save image");
		} else {
			// Captures Game.instance.shareRect the same way as the share path, then saves it to
			// the gallery.
			var rt = Game.instance.shareRect;
			var canvasScale = FindObjectOfType<Canvas> ().transform.localScale.x * rt.localScale.x;
			Observable.EveryEndOfFrame ()
				.Take (1)
				.SelectMany(_=> Observable.Return (new Texture2D ((int)(rt.rect.width * canvasScale) , (int)(rt.rect.height * canvasScale))))
				.Do (t => {
					t.ReadPixels (new Rect (rt.position.x - rt.rect.width * canvasScale / 2, rt.position.y - rt.rect.height * canvasScale / 2, rt.rect.width * canvasScale, rt.rect.height * canvasScale), 0, 0);
				})
				.Do (t => t.Apply ())
				.Subscribe (t => StartCoroutine (Save (path,t, filename)));
		}
	}

	public void OnShareTextWithAudio(string text, string path) {
		if (Application.isEditor) {
			Debug.Log ("Share with audio");
		} else {
			StartCoroutine (ShareTextAudio(text, path));
		}
	}
}
