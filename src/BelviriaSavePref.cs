/*
 * Wraps ObscuredPrefs in static save and load calls keyed by string, for int, string, float,
 * double, bool and BigInteger values. Bools are stored as the int 0 or 1, and BigInteger values go
 * through their string form.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using ScottGarland;


public class BelviriaSavePref {

	public static void Save(string id, int val, int index = 0){
		ObscuredPrefs.SetInt(id, val);
	}

	public static void SaveDouble(string key, double value){
		ObscuredPrefs.SetDouble(key, value);
	}

	public static double GetDouble(string key, double defaultValue){
		return ObscuredPrefs.GetDouble(key, defaultValue);
	}
	/// <summary>
	/// Returns 0.0 when the key is absent.
	/// </summary>
	public static double GetDouble(string key){
		return GetDouble(key, 0.0);
	}

	/// <summary>
	/// The value is stored as text, and LoadBigInteger parses it back with the string constructor.
	/// </summary>
	public static void SaveBigInteger(string id, BigInteger val){
		ObscuredPrefs.SetString(id, val.ToString());
	}

	public static void Save(string id, string val, int index = 0){
		ObscuredPrefs.SetString(id, val);
	}

	public static void Save(string id, float val, bool isFloat, int index = 0){
		ObscuredPrefs.SetFloat(id, val);
	}

	public static bool HasKey(string id){
		return ObscuredPrefs.HasKey(id);
	}

	public static void DeleteKey(string id){
		ObscuredPrefs.DeleteKey(id);
	}

	public static void DeleteAll(string id){
		ObscuredPrefs.DeleteAll();
	}

	public static void Save(string id, bool val, int index = 0){
		ObscuredPrefs.SetInt(id, val == false ? 0 : 1);
	}

	public static int LoadInt(string key){
		return ObscuredPrefs.GetInt(key);
	}

	public static string LoadString(string key){
		return ObscuredPrefs.GetString(key);
	}

	public static float LoadFloat(string key){
		return ObscuredPrefs.GetFloat(key);
	}

	/// <summary>
	/// Only a stored 1 reads as true, so every other int reads as false.
	/// </summary>
	public static bool LoadBool(string key){
		return ObscuredPrefs.GetInt(key) == 1 ? true : false;
	}

	public static double LoadDouble(string key){
		return ObscuredPrefs.GetDouble(key);
	}

	public static BigInteger LoadBigInteger(string key){
		return new BigInteger(ObscuredPrefs.GetString(key));
	}

}
