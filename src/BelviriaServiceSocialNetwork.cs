/*
 * Offers the game's share actions. Two of them build web share-dialog URLs and open them in the
 * browser, and the rest pass the game's name, a fixed text and sometimes an image to
 * AndroidSocialGate. Awake stores the instance in the static core so other code can reach it
 * without a reference. Screenshot shares run as coroutines that copy the screen into a new
 * texture, hand it on and then destroy it.
 */
using System.Collections;
using UnityEngine;

public class BelviriaServiceSocialNetwork : BelviriaMonoBehaviour {
	static string FB_APP_ID = "YOUR_FACEBOOK_APP_ID"; 
	static string TWITTER_ID = string.Empty;
	static string GAME_URL = string.Empty;
	public const string APP_NAME = "Cute Munchies";

	public static BelviriaServiceSocialNetwork core = null;

	public Texture2D shareTexture;
	string sharedText = "Cute Munchies!";

	private void Awake()
	{
		core = this;
	}

	public void URLFBShare() {
		string msg = "Cute Munchies Desc";
		// Query values are joined as raw strings without URL escaping, so while GAME_URL is empty
		// the link parameter is sent blank.
		string url = "https://www.facebook.com/dialog/feed?app_id="+FB_APP_ID+"&link="+ GAME_URL +"&picture=http://gamestudio.example/gamefiles/icon_180.png&name=GG&caption=by Code ID&description="+msg+"&redirect_uri=http://www.gamestudio.example";
		Application.OpenURL(url);
		Debug.Log("Opening Facebook Dialog!");
	}

	public void URLTwitterShare() {
		string msg = "GG Desc";
		// Same raw joining as the Facebook URL: the text and the empty GAME_URL go in as written.
		string url = "https://twitter.com/intent/tweet?text="+msg+"&url="+GAME_URL;
		Application.OpenURL(url);
		Debug.Log("Opening Twitter Dialog!");
	}

	public  void ShareText() {
		Debug.Log("ShareText");
		AndroidSocialGate.StartShareIntent (APP_NAME, sharedText, string.Empty);
	}

	public void ShareScreehshot() {
		StartCoroutine (PostScreenshot());
	}

	/// <summary>
	/// Sends the inspector-assigned shareTexture rather than a fresh screenshot.
	/// </summary>
	public void ShareImage() {
		AndroidSocialGate.StartShareIntent (APP_NAME, sharedText, shareTexture, string.Empty);
	}

	public void TwitterShare() {
		AndroidSocialGate.StartShareIntent (APP_NAME, sharedText, shareTexture, "twi");
	}

	public void ShareMail() {
		AndroidSocialGate.SendMail(APP_NAME, sharedText, APP_NAME, "mail1@gmail.com, mail2@gmail.com", shareTexture);
	}

	public void InstaShare() {
		AndroidSocialGate.StartShareIntent (APP_NAME, sharedText, shareTexture, "insta");
	}

	public void GoogleShare() {
		AndroidSocialGate.StartShareIntent (APP_NAME, sharedText, shareTexture, "com.google.android.apps.plus");
	}

	public void ShareFB() {
		StartCoroutine (PostFBScreenshot());
	}

	public void ShareTwitter() {
		StartCoroutine (PostTwitterScreenshot());
	}

	IEnumerator PostScreenshot() {
	    // ReadPixels must run after rendering has finished for the frame, or it copies a partly
	    // drawn buffer, so the coroutine waits for end of frame first.
	    yield return new WaitForEndOfFrame();
	    int width = Screen.width;
	    int height = Screen.height;
	    // The texture matches the current screen size, for example 1080x1920 gives 1080x1920 RGB24
	    // pixels, with no mipmaps.
	    Texture2D tex= new Texture2D( width, height, TextureFormat.RGB24, false );
	    tex.ReadPixels( new Rect(0, 0, width, height), 0, 0);
	    // Apply uploads the pixels just read so the texture holds them before it is shared.
	    tex.Apply();
	    AndroidSocialGate.StartShareIntent (APP_NAME, sharedText, tex as Texture2D, string.Empty);
		// A new texture is made on every call, so destroying it here keeps repeated shares from
		// piling up textures.
		Destroy(tex);
	}

	/// <summary>
	/// Same capture as PostScreenshot, differing only in the last argument passed to
	/// StartShareIntent.
	/// </summary>
	IEnumerator PostFBScreenshot() {
	    yield return new WaitForEndOfFrame();
	    int width = Screen.width;
	    int height = Screen.height;
	    Texture2D tex= new Texture2D( width, height, TextureFormat.RGB24, false );
	    tex.ReadPixels( new Rect(0, 0, width, height), 0, 0);
	    tex.Apply();
	    AndroidSocialGate.StartShareIntent (APP_NAME, sharedText, tex as Texture2D, "facebook.katana");
		Destroy(tex);
	}

	/// <summary>
	/// Same capture again, with the same last argument that TwitterShare uses.
	/// </summary>
	IEnumerator PostTwitterScreenshot() {
	    yield return new WaitForEndOfFrame();
	    int width = Screen.width;
	    int height = Screen.height;
	    Texture2D tex= new Texture2D( width, height, TextureFormat.RGB24, false );
	    tex.ReadPixels( new Rect(0, 0, width, height), 0, 0);
	    tex.Apply();
	    AndroidSocialGate.StartShareIntent (APP_NAME, sharedText, tex as Texture2D, "twi");
		Destroy(tex);
	}
}
