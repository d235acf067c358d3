/*
 * Each time the object is enabled, fills the attached Text, or else the attached TextMeshProUGUI,
 * with the translation for id in category, optionally lowercased, and then appends additionalText.
 * The lookup is repeated on every enable. An object with neither component throws at txtTM.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaLanguageConverter : MonoBehaviour {
	
	public string category = "GLOBAL";

	public string id;

	public bool toLower = false;

	public string additionalText;

	private Text txt;
	private TMPro.TextMeshProUGUI txtTM;

	void OnEnable()
	{
		if (txt == null)
		{
			txt = this.GetComponent<Text>();
		}


		if (txt != null)
		{
			txt.GetTranslateFromID(id, category, toLower);

			if (string.IsNullOrEmpty(additionalText) == false)
			{
				txt.text += additionalText;
			}
		}
        else
        {
            if (txtTM == null)
            {
                txtTM = this.GetComponent<TMPro.TextMeshProUGUI>();
            }

            txtTM.GetTranslateFromID(id, category, toLower);

            if (string.IsNullOrEmpty(additionalText) == false)
            {
                txtTM.text += additionalText;
            }
        }
	}
}
