/*
 * Social options tab. Each button plays the select sound and then opens an external page through
 * Application.OpenURL. Activate and Deactivate do nothing.
 */
using UnityEngine;

public class BelviriaGameOptionSubSocial : MonoBehaviour
{
	public void Activate ()
	{

	}

	public void Deactivate ()
	{

	}

	public void OnFacebookBtnTriggered ()
	{
		// The sound is skipped when BelviriaResource.core is unset, and the page still opens.
		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX ();
		}

		Application.OpenURL ("https://www.facebook.com/samplegamepage/");
	}

	public void OnYoutubeBtnTriggered ()
	{
		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX ();
		}

		Application.OpenURL ("https://www.youtube.com/channel/SAMPLE_CHANNEL_ID");
	}

	public void OnWebsiteBtnTriggered ()
	{
		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX ();
		}

		Application.OpenURL ("http://studio.example/");
	}
}
