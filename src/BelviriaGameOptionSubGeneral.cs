/*
 * Options panel for music and effect volumes, vibration, and buttons that open coupon and rate
 * dialogs. Activate copies saved PlayerPrefs values into the controls. The change handlers write
 * each value back to PlayerPrefs at once, apply the volume to the shared audio sources and tint
 * the slider fills. The dialog buttons load their menu through BelviriaMenuResourcesRef, tag it
 * with its resource menu name and open it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaGameOptionSubGeneral : MonoBehaviour
{
	public Slider bgmSlider;
	public Slider sfxSlider;
	public Toggle vibrationToggle;
	[Space]
	public Image bgmFillImage;
	public Image sfxFillImage;
	public Color maxColor = Color.white;
	public Color minColor = Color.white;

	public void Activate ()
	{
		// A control keeps its current value when no key has been saved yet.
		if (PlayerPrefs.HasKey ("bgmValue"))
			bgmSlider.value = PlayerPrefs.GetFloat ("bgmValue");

		if (PlayerPrefs.HasKey ("sfxValue"))
			sfxSlider.value = PlayerPrefs.GetFloat ("sfxValue");

		if (PlayerPrefs.HasKey ("vibration"))
			vibrationToggle.isOn = PlayerPrefs.GetInt ("vibration") == 1;
	}

	public void OnBGMSliderChange (float val)
	{
		PlayerPrefs.SetFloat ("bgmValue", val);
		// The slider value is used directly as the AudioSource volume, which Unity treats as 0 to
		// 1.
		BelviriaResource.core.bgmSource.volume = val;

		// The fill tint goes linearly from minColor at 0 to maxColor at 1, so a value of 0.5 gives
		// the colour halfway between them.
		bgmFillImage.color = Color.Lerp (minColor, maxColor, val);
	}
	public void OnSfxSliderChange (float val)
	{
		PlayerPrefs.SetFloat ("sfxValue", val);
		BelviriaResource.core.sfxSource.volume = val;

		sfxFillImage.color = Color.Lerp (minColor, maxColor, val);
	}

	public void OnVibrationCheck (bool cond)
	{
		// Stored as 1 for on and 0 for off, which matches the == 1 read in Activate.
		PlayerPrefs.SetInt ("vibration", (int)(cond == false ? 0 : 1));

		if (BelviriaResource.core != null)
		{
			BelviriaResource.core.PlaySelectSFX();
		}
	}

	public void Deactivate ()
	{
		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX ();
		}
	}

	public void OnCouponTriggered ()
	{
		// ActivateMenu can return null. The dialog is only configured and opened when an instance
		// comes back, but the sound plays either way.
		GameObject dialogTemp = BelviriaMenuResourcesRef.core.ActivateMenu (BelviriaMenuResourcesRef.MenuName.Canvas_CouponDialog);

		if (dialogTemp != null)
		{
			BelviriaCouponDialog dialog = dialogTemp.GetComponent<BelviriaCouponDialog>();
			// The dialog is marked as loaded from a resource and given its menu name before
			// Activate runs.
			dialog.IsLoadFromResource = true;
			dialog.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_CouponDialog;
			
			dialog.Activate ();
		}

		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX ();
		}

		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX ();
		}
	}

	public void OnRateTriggered ()
	{
		GameObject dialogTemp = BelviriaMenuResourcesRef.core.ActivateMenu (BelviriaMenuResourcesRef.MenuName.Canvas_RateDialog);

		if (dialogTemp != null)
		{
			BelviriaRateDialog dialog = dialogTemp.GetComponent<BelviriaRateDialog>();
			dialog.IsLoadFromResource = true;
			dialog.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_RateDialog;
			
			dialog.Activate (true);
		}

		

		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX ();
		}
	}

}
