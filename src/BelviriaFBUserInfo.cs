/*
 * Turns a profile JSON object into read-only text fields and a birthday. It can then fetch a
 * square profile picture for the stored id. The string constructor keeps the raw text and
 * deserializes it before passing the dictionary to InitializeData. The dictionary constructor
 * leaves RawJSON empty. Absent keys keep their empty-string or default DateTime values, and
 * LoadProfileImage fills ProfilePicture later through a loader callback.
 */
using ANMiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class BelviriaFBUserInfo
{
	/// <summary>
	/// Stays null until the loader callback or the ProfilePicture setter assigns it.
	/// </summary>
	private Texture2D profileTexture;

	public string RawJSON
	{
		get
		{
			return _rawJSON;
		}
	}

	private string _id = string.Empty;

	private string _name = string.Empty;

	private string _first_name = string.Empty;

	private string _last_name = string.Empty;

	private string _username = string.Empty;

	private string _profile_url = string.Empty;

	private string _email = string.Empty;

	private string _location = string.Empty;

	private string _locale = string.Empty;

	private string _rawJSON = string.Empty;

	private string _gender = string.Empty;

	private DateTime _Birthday = default(DateTime);

	public string Id
	{
		get
		{
			return _id;
		}
	}

	public DateTime Birthday
	{
		get
		{
			return _Birthday;
		}
	}

	public string Name
	{
		get
		{
			return _name;
		}
	}

	public string FirstName
	{
		get
		{
			return _first_name;
		}
	}

	public string LastName
	{
		get
		{
			return _last_name;
		}
	}

	public string UserName
	{
		get
		{
			return _username;
		}
	}

	public string ProfileUrl
	{
		get
		{
			return _profile_url;
		}
	}

	public string Email
	{
		get
		{
			return _email;
		}
	}

	public string Locale
	{
		get
		{
			return _locale;
		}
	}

	public string Location
	{
		get
		{
			return _location;
		}
	}

	public string Gender
	{
		get
		{
			return _gender;
		}
	}

	public Texture2D ProfilePicture
	{
		get
		{
			return profileTexture;
		}
		set
		{
			profileTexture = value;
		}
	}

	public BelviriaFBUserInfo(string data)
	{
		_rawJSON = data;
		// If the text is not a JSON object, the as cast gives null and the first Contains call in
		// InitializeData throws.
		IDictionary parsedData = Json.Deserialize(_rawJSON) as IDictionary;
		InitializeData(parsedData);
	}

	public BelviriaFBUserInfo(IDictionary JSON)
	{
		InitializeData(JSON);
	}

	/// <summary>
	/// Overwrites only the fields whose keys are present, so calling it again keeps earlier values
	/// for missing keys. Convert.ToString turns a JSON null into an empty string and a numeric id
	/// into its text.
	/// </summary>
	public void InitializeData(IDictionary JSON)
	{
		if (JSON.Contains("id"))
		{
			_id = Convert.ToString(JSON["id"]);
		}
		if (JSON.Contains("birthday"))
		{
			// DateTime.Parse reads month-first text under the invariant culture and throws on text
			// it cannot read, so a badly formed birthday aborts the rest of the initialisation.
			_Birthday = DateTime.Parse(Convert.ToString(JSON["birthday"]), CultureInfo.InvariantCulture);
		}
		if (JSON.Contains("name"))
		{
			_name = Convert.ToString(JSON["name"]);
		}
		if (JSON.Contains("first_name"))
		{
			_first_name = Convert.ToString(JSON["first_name"]);
		}
		if (JSON.Contains("last_name"))
		{
			_last_name = Convert.ToString(JSON["last_name"]);
		}
		if (JSON.Contains("username"))
		{
			_username = Convert.ToString(JSON["username"]);
		}
		if (JSON.Contains("link"))
		{
			_profile_url = Convert.ToString(JSON["link"]);
		}
		if (JSON.Contains("email"))
		{
			_email = Convert.ToString(JSON["email"]);
		}
		if (JSON.Contains("locale"))
		{
			_locale = Convert.ToString(JSON["locale"]);
		}
		if (JSON.Contains("location"))
		{
			// The location is read as a nested object and only its name entry is kept, e.g.
			// {"location":{"name":"Paris"}} sets Location to Paris.
			IDictionary locationData = JSON["location"] as IDictionary;
			_location = Convert.ToString(locationData["name"]);
		}
		if (JSON.Contains("gender"))
		{
			_gender = Convert.ToString(JSON["gender"]);
		}
	}

	public void LoadProfileImage()
	{
		// A load starts only when ProfileUrl is non-empty, but the request address is built from
		// Id, not from that URL.
		if (!string.IsNullOrEmpty(ProfileUrl))
		{
			BelviriaFBPictureLoader pictureLoader = BelviriaFBPictureLoader.Create();
			pictureLoader.OnLoad += OnProfilePictLoaded;
			pictureLoader.LoadTexture("https://graph.facebook.com/" + Id + "/picture?type=square");
		}
	}

	private void OnProfilePictLoaded(Texture2D tex)
	{
		profileTexture = tex;
	}
}
