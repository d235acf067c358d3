/*
 * Shows a combo counter with a countdown bar. Each ShowCombo raises the count, or restarts it at
 * 1, and refills the timer to five seconds. It also pops the bar and label in at four times scale
 * and restarts a splash fade at a random angle. Update shrinks the scale over 0.2 s and fades the
 * splash over 0.5 s. Only once the splash is gone does the timer count down. When the timer runs
 * out, the combo resets and the background fades over 0.6 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaComboMgr : BelviriaMonoBehaviour
{
	public Image comboBarBG;

	public Image comboBarImg;

	public Text comboBarLabel;

	public Text comboText;

	public Image splashImg;

	public Transform comboBarCont;

	public Text comboBonusText;

	public int curCombo;

	public bool active;

	private float comboElapsed;

	private float scaleElapsed;

	public static BelviriaComboMgr core;

	private float comboDelay = 5f;

	private int lastCombo = -1;

	private Vector3 comboScale = Vector3.one;

	private Vector3 comboLScale = Vector3.one;

	private float scaleDelay = 0.2f;

	private float comboImgScale = 4f;

	private float comboLabelScale = 4f;

	private bool IsFadingOut;

	private float fadeDelay = 0.6f;

	private float fadeElapsed;

	private bool IsSplashFading;

	private float splashFadeElapsed;

	private float splashFadeDelay = 0.5f;

	private Color splashColor;

	private void Awake()
	{
		core = this;
	}

	private void Start()
	{
		comboBarBG.gameObject.SetActive(false);
		splashColor = splashImg.color;
	}

	public void DecreaseVal()
	{
		// The integer overload of `Random.Range` excludes its maximum, so this subtracts exactly 1
		// second. The timer is then floored at zero.
		comboElapsed -= Random.Range(1, 2);
		if (comboElapsed <= 0f)
		{
			comboElapsed = 0f;
		}
	}

	public void ShowCombo()
	{
		comboElapsed = comboDelay;
		if (active)
		{
			curCombo++;
		}
		else
		{
			lastCombo = -1;
			curCombo = 1;
			active = true;
		}
		comboBarBG.gameObject.SetActive(true);
		comboText.gameObject.SetActive(true);
		comboBarImg.gameObject.SetActive(true);
		comboScale.x = comboImgScale;
		comboScale.y = comboImgScale;
		comboLScale.x = comboLabelScale;
		comboLScale.y = comboLabelScale;
		comboBarCont.localScale = comboScale;
		comboText.transform.localScale = comboLScale;
		comboText.text = string.Empty + curCombo;
		scaleElapsed = 0f;
		fadeElapsed = 0f;
		IsFadingOut = false;
		// The fade-out lowers the background's alpha, so the next combo must restore opaque white.
		if (comboBarBG.color != Color.white)
		{
			comboBarBG.color = Color.white;
		}
		float splashAngle = Random.Range(0f, 360f);
		splashImg.transform.eulerAngles = new Vector3(0f, 0f, splashAngle);
		IsSplashFading = true;
		splashFadeElapsed = 0f;
		splashColor.a = 1f;
		splashImg.color = splashColor;
		comboBarImg.fillAmount = 1f;
	}

	private void Update()
	{
		if (scaleElapsed < scaleDelay)
		{
			scaleElapsed += Time.deltaTime;
			// Scales shrink linearly from their start values; for example, at 0.1 s of 0.2 s the
			// result is 4 − 0.5·4 = 2. When elapsed reaches scaleDelay, both scales are set to
			// exactly 1.
			float imgScale = comboImgScale - scaleElapsed / scaleDelay * comboImgScale;
			float labelScale = comboLabelScale - scaleElapsed / scaleDelay * comboLabelScale;
			comboScale.x = imgScale;
			comboScale.y = imgScale;
			comboLScale.x = labelScale;
			comboLScale.y = labelScale;
			if (scaleElapsed >= scaleDelay)
			{
				comboScale.x = 1f;
				comboScale.y = 1f;
				comboLScale.x = 1f;
				comboLScale.y = 1f;
			}
			comboBarCont.localScale = comboScale;
			comboText.transform.localScale = comboLScale;
		}
		if (IsFadingOut && fadeElapsed < fadeDelay)
		{
			fadeElapsed += Time.deltaTime;
			float fadeAlpha = 1f - fadeElapsed / fadeDelay;
			comboBarBG.color = new Color(1f, 1f, 1f, fadeAlpha);
			if (fadeElapsed >= fadeDelay)
			{
				IsFadingOut = false;
				comboBarBG.gameObject.SetActive(false);
			}
		}
		// The pause check comes after the scale and fade blocks, so those animations still finish
		// while paused; only the splash fade and the combo timer stop.
		if (BelviriaGameState.gamePaused)
		{
			return;
		}
		if (!IsSplashFading)
		{
			comboElapsed -= Time.deltaTime;
			// Timing out requires `active`, so an already ended combo is not reset again each
			// frame.
			if (comboElapsed <= 0f && active)
			{
				comboElapsed = 0f;
				curCombo = 0;
				active = false;
				IsFadingOut = true;
				fadeElapsed = 0f;
				comboText.gameObject.SetActive(false);
				comboBarImg.gameObject.SetActive(false);
			}
			else
			{
				comboScale.x = comboElapsed / comboDelay;
				// Remaining time over full time; 2.5 s left of 5 s gives a half-filled bar.
				comboBarImg.fillAmount = comboElapsed / comboDelay;
			}
		}
		else if (splashFadeElapsed < splashFadeDelay)
		{
			splashFadeElapsed += Time.deltaTime;
			splashColor.a = 1f - splashFadeElapsed / splashFadeDelay;
			if (splashFadeElapsed >= splashFadeDelay)
			{
				IsSplashFading = false;
				splashColor.a = 0f;
			}
			splashImg.color = splashColor;
		}
	}
}
