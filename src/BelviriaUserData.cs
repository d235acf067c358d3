using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Holds the player save slots, the selected player and the config. The static members all go
/// through the single instance kept in core.
/// </summary>
public class BelviriaUserData{

	public static BelviriaUserData core;
	BelviriaSaveConfig config;
	BelviriaSavePlayer[] playersData;

	private int curSelectedSlot;
	private BelviriaSavePlayer curPlayerData;

	private string connectedUserID;

	/// <summary>
	/// initialize user data
	/// </summary>
	public BelviriaUserData(){
		// The most recently constructed instance becomes core. The static accessors throw until
		// one exists, and only GetSelectedPlayerData checks for null.
		core = this;
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void Init(){
		// There is one slot. Init must run before any static player lookup, because playersData is
		// null until then.
		playersData = new BelviriaSavePlayer[1];
		config = new BelviriaSaveConfig();

		InitPlayerData();
	}

	public void InitPlayerData(){
		BelviriaSavePlayer newPlayerData = new BelviriaSavePlayer();
		newPlayerData.Init();

		AddNewPlayerSaveData (newPlayerData);
		// The new data is selected even when AddNewPlayerSaveData found no empty slot to store it
		// in.
		SetSelectedPlayerData (newPlayerData);
	}

	public void ResetData(int index = 0){

	}

	public void Save(string id, int val, int index = 0){
		BelviriaSavePref.Save (id, val, index);
	}

	/// <summary>
	/// Save the specified key, string and index.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="val">Value.</param>
	/// <param name="index">Index.</param>
	public void Save(string id, string val, int index = 0){
		BelviriaSavePref.Save (id, val, index);
	}

	/// <summary>
	/// Save the specified key, float and index.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="val">Value.</param>
	/// <param name="index">Index.</param>
	public void Save(string id, float val, int index = 0){
		BelviriaSavePref.Save (id, val, true, index);
	}

	/// <summary>
	/// Save the specified key, bool and index.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="val">If set to <c>true</c> value.</param>
	/// <param name="index">Index.</param>
	public void Save(string id, bool val, int index = 0){
		BelviriaSavePref.Save (id, val, index);
	}

	/// <summary>
	/// Saves the data.
	/// </summary>
	public void SaveData(){
		if(BelviriaGameData.showLogs) Debug.Log("Data Saved !!");
	}

	/// <summary>
	/// Loads the data.
	/// </summary>
	public void LoadData(){
		if(BelviriaGameData.showLogs) Debug.Log("Data Loaded !!");
	}

	/// <summary>
	/// Saves the player data.
	/// </summary>
	/// <param name="playerData">Player data.</param>
	public void SavePlayerData(BelviriaSavePlayer playerData){
		
	}

	/// <summary>
	/// Loads the player data.
	/// </summary>
	/// <param name="index">Index.</param>
	public void LoadPlayerData(BelviriaSavePlayer playerData, int index = 0){
		int maxLength = core.playersData.Length;
		for(int i = 0; i < maxLength; i++){
			BelviriaSavePlayer data = playersData[i];
			if(data != null && data.slotIndex == index){
				return;
			}
		}
	}

	/// <summary>
	/// Saves the config data.
	/// </summary>
	public void SaveConfigData(){
		if(config != null){
		}
	}

	/// <summary>
	/// Gets the config data.
	/// </summary>
	/// <returns>The config data.</returns>
	public static BelviriaSaveConfig GetConfig(){
		return core.config;
	}

	/// <summary>
	/// Gets the player data.
	/// </summary>
	/// <returns>The player data.</returns>
	/// <param name="index">Index.</param>
	public static BelviriaSavePlayer GetPlayerData(int index = 0){
		BelviriaSavePlayer targetPlayerData = null;

		int maxLength = core.playersData.Length;
		// If several slots match, the last match wins. If none match, the result is null.
		for(int i = 0; i < maxLength; i++){
			BelviriaSavePlayer data = core.playersData[i];
			if (data != null && data.slotIndex == index) {
				targetPlayerData = data;
			}
		}
		return targetPlayerData;
	}

	/// <summary>
	/// Gets the player data.
	/// </summary>
	/// <returns>The player data.</returns>
	/// <param name="playerName">Player name.</param>
	public static BelviriaSavePlayer GetPlayerData(string playerName){
		BelviriaSavePlayer targetPlayerData = null;

		int maxLength = core.playersData.Length;
		// The name is compared with ==, so names must match exactly. A null playerName matches
		// slots whose name is null.
		for(int i = 0; i < maxLength; i++){
			BelviriaSavePlayer data = core.playersData[i];
			if (data != null && data.playerName == playerName) {
				targetPlayerData = data;
			}
		}
		return targetPlayerData;
	}

	/// <summary>
	/// Adds new player save data.
	/// </summary>
	/// <param name="newData">New data.</param>
	public void AddNewPlayerSaveData(BelviriaSavePlayer newData){
		int maxLength = playersData.Length;
		for(int i = 0; i < maxLength; i++){
			if (playersData[i] == null) {
				playersData[i] = newData;
				/* set slot index */
				playersData[i].slotIndex = i;
				break;
			}
		}
	}

	/// <summary>
	/// Sets the selected player data.
	/// </summary>
	/// <param name="selectedPlayerData">Selected player data.</param>
	public static void SetSelectedPlayerData(BelviriaSavePlayer selectedPlayerData){
		core.curPlayerData = selectedPlayerData;
	}

	/// <summary>
	/// Gets the selected player data.
	/// </summary>
	/// <returns>The selected player data.</returns>
	public static BelviriaSavePlayer GetSelectedPlayerData(){
		if(core == null) return null;

		return core.curPlayerData;
	}

	/// <summary>
	/// This value is kept separately from curPlayerData, so setting it does not change the selected
	/// player.
	/// </summary>
	public static int SelectedSlot{
		set{ core.curSelectedSlot = value; }
		get{ return core.curSelectedSlot; }
	}

	public static string ConnectionID{
		set{ core.connectedUserID = value; }
		get{ return core.connectedUserID; }
	}

}
