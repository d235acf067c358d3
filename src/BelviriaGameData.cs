/*
 * Static home for game-wide tuning values, session flags and the catalogues of units, buildings,
 * villages, levels, items, equipment and farm seeds. Each Init method wraps an XML source in a
 * BelviriaXML, walks the children of a named root element, parses their attributes into new data
 * objects, and stores them in a static array, destroying each node wrapper after use. The matching
 * Get methods scan those arrays linearly and return a fresh default object on a miss, so the Init
 * must run before any lookup. Building, item and level loading also read SOGameDatabase.core,
 * which must already be loaded. InitBuildingData writes into that database's assets as well. Three
 * formulas at the end turn a level into experience amounts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BelviriaGameData  {

	
	// Constant Data
	public static string BUNDLE_ID = "com.dradatec.cmv";	
	
	/// <summary>
	/// These are static, mutable globals read by other code; the shown values hold until something
	/// assigns them.
	/// </summary>
	public static bool enableBackButton=false;
	public static bool cheatON=false;
	public static bool showLogs = true;
	
	public static bool fromGameplay=false;
	public static bool fromMapSelection=false;
	
	public static bool shareButtonTriggered=false;
	public static bool rateButtonTriggered=false;
	
	public static bool dailyRewardsHasBeenShowedUp=false;
	
	
	public static float GAME_VERSION=1.1f;
	public static string GAME_VERSION_CODE=string.Empty;
	
	/// <summary>
	/// Tuning values are static fields rather than const, so code elsewhere can overwrite them at
	/// run time.
	/// </summary>
	public static int MAX_ENERGY=5;
	public static float ENERGY_RECHARGE_TIME=900f;
	public static int STARTING_INVENTORY_SLOT=100;
	public static int MAX_EQUIPMENT_UPGRADE_LEVEL=10;
	
	public static int TOTAL_FORMATION_INDEX=5;
	public static int TOTAL_HERO_SLOT=3;
	
	public static int STARTING_VILLAGER_COUNT=5;
	
	public static float VIP_REGULER_TIME=2592000;
	public static float VIP_SUPER_TIME=7776000;
	
	public static float COIN_BONUS_REPLENISH_TIME=3600f;
	public static int WATCH_ADS_COIN_BONUS=200;
	public static int INVITE_FRIEND_COIN_BONUS=250;
	
	public static float CRAFTING_TIME=2f;
	
	public static float MAILBOX_EXPIRY_TIME=604800;//1 week
	
	public static float BLACKMARKET_REFRESH_TIME=14400;//4 hours
	
	
	
	public static float lastGameObtainedXP=0;
	
	/// <summary>
	/// This shared list is created empty when the class loads and is changed in place, so every
	/// reader sees the same list.
	/// </summary>
	public static List<BelviriaMailBoxData> allMailBoxData=new List<BelviriaMailBoxData> ();
	
	
	/// <summary>
	/// These are compile-time constants, unlike the fields around them, so their values are baked
	/// into any code that reads them.
	/// </summary>
	public const float tileCartWidth = 1.27f;
	public const float tileCartHeight = 0.64f;
	/// <summary>
	/// This starts at zero, and this class never sets it.
	/// </summary>
	public static float unitScaleRatio = 0.0f;
	
	public const string googleAnalyticsTrackID="UA-00000000-0";
	
	static BelviriaXML constantXML;
    public static void InitConstant(TextAsset data){
	}

    private static string GetConstant(string value){
        string returnValue = "Undefined";

        return returnValue;
    }
	
	/// <summary>
	/// This is filled by InitUnitData and scanned by GetUnitData; it stays null until InitUnitData
	/// runs.
	/// </summary>
	public static BelviriaUnitData[] allUnitData;
	/// <summary>
	/// Each Units element allocates a fresh array sized to its own children, so if the asset has
	/// several Units elements, only the last one's units remain. Every child becomes one unit. Its
	/// attributes go through int, float, bool and Enum parsers, any of which throws on a missing or
	/// malformed value.
	/// </summary>
	public static void InitUnitData(TextAsset data){
		BelviriaXML xml = new BelviriaXML(data);
		
		int elementCount = xml.GetElementLength("Units");
		
		for(int a=0;a<elementCount;a++){
			BelviriaXMLNode unitXML = new BelviriaXMLNode(xml.GetElementsByTagName("Units")[a]);
			int unitLength = unitXML.GetChildNodesLength();
			allUnitData = new BelviriaUnitData[unitLength];
		
			for(int i=0;i<unitLength;i++){
				BelviriaXMLNode _unitXML = new BelviriaXMLNode(unitXML.ChildNodes()[i]);
				
				BelviriaUnitData unitData = new BelviriaUnitData();
				
				unitData.id = _unitXML.GetAttributes("id");
				// classID and gender keep the enum's integer value. The attribute must be a member
				// name (or number) of the HGC enum, or Enum.Parse throws.
				unitData.classID=(int)Enum.Parse(typeof(HGC.UnitClass), _unitXML.GetAttributes("classID"));
				unitData.spriteID=_unitXML.GetAttributes("spriteID");
				unitData.hirePrice=float.Parse(_unitXML.GetAttributes("hirePrice"));
				unitData.introductionSpeech=_unitXML.GetAttributes("introductionTextID");
				unitData.unlockAtLevel=int.Parse(_unitXML.GetAttributes("unlockAtLevel"));
				unitData.lockedByDefault=bool.Parse(_unitXML.GetAttributes("lockedByDefault"));
				unitData.gender=(int)Enum.Parse(typeof(HGC.UnitGender), _unitXML.GetAttributes("gender"));
				
				
				int _unitLength=_unitXML.GetChildNodesLength();
				// Child nodes are visited, but none of them, Desc included, changes the unit; each
				// wrapper is destroyed right away.
				for(int j=0;j<_unitLength;j++){
					BelviriaXMLNode nodes=new BelviriaXMLNode(_unitXML.ChildNodes()[j]);
					
					if(nodes.Name=="Desc"){

					}
					
					nodes.Destroy();
					nodes=null;
				}
				
				allUnitData[i]=unitData;
				
				_unitXML.Destroy();
				_unitXML=null;
			}
		}
		
	}
	
	/// <summary>
	/// The scan runs in array order and skips entries whose id is null or empty, so an empty id
	/// never matches. A miss yields a new default BelviriaUnitData rather than null, so callers
	/// must check its id to detect not-found.
	/// </summary>
	public static BelviriaUnitData GetUnitData(string id){
		
		for(int i=0;i<allUnitData.Length;i++){
			BelviriaUnitData data=allUnitData[i];
			if(!string.IsNullOrEmpty(data.id)){
				if(data.id==id){
					return data;
				}
			}
		}
		
		return new BelviriaUnitData();
	}
	
	
	
	
	public static BelviriaBuildingData[] allBuildingData;
	/// <summary>
	/// Besides building its own array, this writes into the SOBuildingData asset whose name equals
	/// the building id, so SOGameDatabase.core must be loaded first. Levels come from the first
	/// child of each building, whose children are one node per level. As with units, each
	/// GameBuildings element replaces the array.
	/// </summary>
	public static void InitBuildingData(TextAsset data){
		BelviriaXML xml = new BelviriaXML(data);
		
		int elementCount = xml.GetElementLength("GameBuildings");

		for(int a=0;a<elementCount;a++){
			BelviriaXMLNode buildingXML = new BelviriaXMLNode(xml.GetElementsByTagName("GameBuildings")[a]);
			int buildingLength = buildingXML.GetChildNodesLength();
			allBuildingData = new BelviriaBuildingData[buildingLength];

			for(int i=0;i<buildingLength;i++){
				BelviriaXMLNode _buildingXML = new BelviriaXMLNode(buildingXML.ChildNodes()[i]);
				
				BelviriaBuildingData buildingData = new BelviriaBuildingData();
				
				buildingData.id = _buildingXML.GetAttributes("id");
				
				SOGameDatabase gameDB = SOGameDatabase.core;
				int tLength = gameDB.allBuildingData.Length;
				
				SOBuildingData SOBuildData = null;
				// There is no break, so if several assets share the name the last one wins; if
				// none matches, SOBuildData stays null.
				for(int j = 0 ; j <  tLength; j++){
					if (buildingData.id== gameDB.allBuildingData[j].name) {
						SOBuildData = gameDB.allBuildingData[j];
					} 
				}

				// The plain data keeps these as ints while the asset below keeps the typed enum,
				// so each attribute is parsed twice.
				buildingData.source = (int)Enum.Parse(typeof(HGC.ShopSource), _buildingXML.GetAttributes("source"));
				buildingData.category = (int)Enum.Parse(typeof(HGC.ShopCategory), _buildingXML.GetAttributes("category"));
				
				buildingData.subCategory = (int)Enum.Parse(typeof(HGC.ShopSubCategory), _buildingXML.GetAttributes("subcategory"));
				
				buildingData.buildingType = (int)Enum.Parse(typeof(HGC.BuildingType), _buildingXML.GetAttributes("type"));
				
				// dimension is "x,y"; for example, "2,3" gives tileDimension (2, 3). Parts after
				// the second are ignored, and fewer than two parts throws.
				string[] dimensionArray = _buildingXML.GetAttributes("dimension").Split(',');
				buildingData.tileDimension.x = float.Parse(dimensionArray[0]);
				buildingData.tileDimension.y = float.Parse(dimensionArray[1]);

				SOBuildData.id=buildingData.id;
				
				SOBuildData.shopSource = (HGC.ShopSource)Enum.Parse(typeof(HGC.ShopSource), _buildingXML.GetAttributes("source"));
				SOBuildData.category = (HGC.ShopCategory)Enum.Parse(typeof(HGC.ShopCategory), _buildingXML.GetAttributes("category"));
				SOBuildData.subCategory = (HGC.ShopSubCategory)Enum.Parse(typeof(HGC.ShopSubCategory), _buildingXML.GetAttributes("subcategory"));
				SOBuildData.buildingType = (HGC.BuildingType)Enum.Parse(typeof(HGC.BuildingType), _buildingXML.GetAttributes("type"));
				SOBuildData.dimension=buildingData.tileDimension;
				
				// maxLevel is the count of level nodes, not the highest level attribute; four
				// level nodes give maxLevel 4 and arrays indexed 0 to 3.
				int totalLevel = _buildingXML.ChildNodes()[0].ChildNodes.Count;
				buildingData.maxLevel=totalLevel;
				buildingData.upgradeData = new BelviriaBuildingData.UpgradeData[totalLevel];
				SOBuildData.upgradeData = new BelviriaBuildingUpgradeData[totalLevel];
				
				// Both upgrade arrays are indexed by node order j, not by the parsed level value,
				// so the XML order decides which slot a level lands in.
				for(int j=0;j<totalLevel;j++){
					BelviriaXMLNode _levelNode = new BelviriaXMLNode(_buildingXML.ChildNodes()[0].ChildNodes[j]);
					BelviriaBuildingData.UpgradeData upgradeData = new BelviriaBuildingData.UpgradeData();
						
					upgradeData.level=int.Parse(_levelNode.GetAttributes("level"));
					upgradeData.unlockAtLevel=int.Parse(_levelNode.GetAttributes("unlockAtLevel"));
					upgradeData.upgradeEXP=int.Parse(_levelNode.GetAttributes("xp"));
					upgradeData.goldPrice=float.Parse(_levelNode.GetAttributes("goldPrice"));
					upgradeData.diamondPrice=float.Parse(_levelNode.GetAttributes("diamondPrice"));
					upgradeData.payout=float.Parse(_levelNode.GetAttributes("payout"));
					
					upgradeData.restockCost=float.Parse(_levelNode.GetAttributes("restockCost"));
					upgradeData.restockTime=int.Parse(_levelNode.GetAttributes("restockTime"));
				
					// The asset gets its own upgrade entry with the same values, but drop and
					// material arrays below share the same BelviriaMaterialData objects with the
					// plain data.
					SOBuildData.upgradeData[j]= new BelviriaBuildingUpgradeData();
					SOBuildData.upgradeData[j].level=upgradeData.level;
					SOBuildData.upgradeData[j].unlockAtLevel=upgradeData.unlockAtLevel;
					SOBuildData.upgradeData[j].upgradeEXP=upgradeData.upgradeEXP;
					SOBuildData.upgradeData[j].goldPrice=upgradeData.goldPrice;
					SOBuildData.upgradeData[j].diamondPrice=upgradeData.diamondPrice;
					SOBuildData.upgradeData[j].payout=upgradeData.payout;
					
					SOBuildData.upgradeData[j].restockCost=upgradeData.restockCost;
					SOBuildData.upgradeData[j].restockTime=upgradeData.restockTime;
					// The display name is built from the parsed level; for example, level 3
					// becomes "Level 3".
					SOBuildData.upgradeData[j]._name="Level "+upgradeData.level;
						
					int totalProp = _levelNode.GetChildNodesLength();
					// Only Drops and Materials children are read. An empty Drops or Materials node
					// leaves both matching arrays unassigned rather than empty.
					for(int k=0;k<totalProp;k++){
						BelviriaXMLNode ncode=new BelviriaXMLNode(_levelNode.ChildNodes()[k]);
						if(ncode.Name=="Drops"){
							int droptotal=ncode.GetChildNodesLength();
							if(droptotal>0){
								upgradeData.collectibleDrops=new BelviriaMaterialData[droptotal];
								
								SOBuildData.upgradeData[j].drops=new BelviriaMaterialData[droptotal];
								
								for(int e=0;e<droptotal;e++){
									BelviriaXMLNode _node=new BelviriaXMLNode(ncode.ChildNodes()[e]);
									
									BelviriaMaterialData droptem=new BelviriaMaterialData();
									droptem.quantity=int.Parse(_node.GetAttributes("quantity"));
									
									// Lookup is by asset name; an unknown id leaves item null
									// without raising an error.
									SOItemData soItemData=GetSOItemData(_node.GetAttributes("id"));
									
									
									
									droptem.item=soItemData;
									
									upgradeData.collectibleDrops[e]=droptem;



									SOBuildData.upgradeData[j].drops[e]=droptem;
									
									_node.Destroy();
									_node=null;
								}
							}
						}else if(ncode.Name=="Materials"){
							int uptotal=ncode.GetChildNodesLength();
							if(uptotal>0){
								upgradeData.upgradeMaterialData=new BelviriaMaterialData[uptotal];
								
								SOBuildData.upgradeData[j].upgradeMaterials=new BelviriaMaterialData[uptotal];
								
								for(int e=0;e<uptotal;e++){
									BelviriaXMLNode _node=new BelviriaXMLNode(ncode.ChildNodes()[e]);
									
									BelviriaMaterialData materialData=new BelviriaMaterialData();
									materialData.quantity=int.Parse(_node.GetAttributes("quantity"));
									
									SOItemData soItemData=GetSOItemData(_node.GetAttributes("id"));
									materialData.item=soItemData;
									
									upgradeData.upgradeMaterialData[e]=materialData;

									SOBuildData.upgradeData[j].upgradeMaterials[e]=materialData;

									_node.Destroy();
									_node=null;
								}	
							}
						}
						
						ncode.Destroy();
						ncode=null;
					}
					
					buildingData.upgradeData[j] = upgradeData;
					
					_levelNode.Destroy();
					_levelNode=null;
				}
				
				allBuildingData[i]=buildingData;
				
				_buildingXML.Destroy();
				_buildingXML=null;
			}
		}
		
	}
	
	/// <summary>
	/// This uses the same scan and miss rule as GetUnitData: empty ids are skipped, and a miss
	/// returns a new default object.
	/// </summary>
	public static BelviriaBuildingData GetBuildingData(string id){
		
		for(int i=0;i<allBuildingData.Length;i++){
			BelviriaBuildingData data=allBuildingData[i];
			if(!string.IsNullOrEmpty(data.id)){
				if(data.id==id){
					return data;
				}
			}
		}
		
		return new BelviriaBuildingData();
	}
	
	
	/// <summary>
	/// This compares id with the name of every asset in the array and returns the last match, or
	/// null when none matches; the cost grows with item count on every call.
	/// </summary>
	public static SOItemData GetSOItemData(string id)
	{
		SOGameDatabase gameDB = SOGameDatabase.core;
		int tLength = gameDB.allItemData.Length;
		
		SOItemData SOitemData = null;
		for(int i = 0 ; i <  tLength; i++){
			if (id== gameDB.allItemData[i].name) {
				SOitemData = gameDB.allItemData[i];
			} 
		}

		return SOitemData;
	}
	

	
	
	
	
	/// <summary>
	/// This is filled by InitVillageData; each GameVillages element replaces the array.
	/// </summary>
	public static BelviriaVillageData[] allVillageData;
	public static void InitVillageData(TextAsset data){
		BelviriaXML xml = new BelviriaXML(data);
		
		int elementCount = xml.GetElementLength("GameVillages");
		
		for(int a=0;a<elementCount;a++){
			BelviriaXMLNode villageXML = new BelviriaXMLNode(xml.GetElementsByTagName("GameVillages")[a]);
			int villageLength = villageXML.GetChildNodesLength();
			allVillageData = new BelviriaVillageData[villageLength];

			for(int i=0;i<villageLength;i++){
				BelviriaXMLNode _villageXML = new BelviriaXMLNode(villageXML.ChildNodes()[i]);
				
				BelviriaVillageData villageData = new BelviriaVillageData();
				villageData.id = _villageXML.GetAttributes("id");
				
				// As with buildings, levels are the children of the village's first child node,
				// and maxLevel is their count.
				int totalLevel = _villageXML.ChildNodes()[0].ChildNodes.Count;
				villageData.maxLevel=totalLevel;
				villageData.upgradeData = new BelviriaVillageData.UpgradeData[totalLevel];
				
				for(int j=0;j<totalLevel;j++){
					BelviriaXMLNode _levelNode = new BelviriaXMLNode(_villageXML.ChildNodes()[0].ChildNodes[j]);
					BelviriaVillageData.UpgradeData upgradeData = new BelviriaVillageData.UpgradeData();
					
					upgradeData.level=int.Parse(_levelNode.GetAttributes("level"));
					upgradeData.expToLevel=int.Parse(_levelNode.GetAttributes("xpToLevel"));
					
					upgradeData.upgradeEXP=int.Parse(_levelNode.GetAttributes("xp"));
					upgradeData.goldPrice=float.Parse(_levelNode.GetAttributes("goldPrice"));
					upgradeData.diamondPrice=float.Parse(_levelNode.GetAttributes("diamondPrice"));
					
					int totalProp = _levelNode.GetChildNodesLength();
					for(int k=0;k<totalProp;k++){
						BelviriaXMLNode ncode=new BelviriaXMLNode(_levelNode.ChildNodes()[k]);
						
						
						// BuildingLimitData entries keep only total. Materials entries keep only
						// quantity, leaving item unset, unlike building materials. Quest nodes
						// pass without effect.
						if(ncode.Name=="BuildingLimitData"){
							int btotal=ncode.GetChildNodesLength();
							if(btotal>0){
								
								upgradeData.buildingLimitData=new BelviriaBuildingLimitData[btotal];
								
								
								
								for(int e=0;e<btotal;e++){
									BelviriaXMLNode _node=new BelviriaXMLNode(ncode.ChildNodes()[e]);
									
									
									
									BelviriaBuildingLimitData buildLimit=new BelviriaBuildingLimitData();
									buildLimit.total=int.Parse(_node.GetAttributes("total"));
									
									upgradeData.buildingLimitData[e]=buildLimit;
									
									_node.Destroy();
									_node=null;
								}
							}
						}else if(ncode.Name=="Materials"){
							int uptotal=ncode.GetChildNodesLength();
							if(uptotal>0){
								upgradeData.upgradeMaterialData=new BelviriaMaterialData[uptotal];
								
								for(int e=0;e<uptotal;e++){
									BelviriaXMLNode _node=new BelviriaXMLNode(ncode.ChildNodes()[e]);
									
									BelviriaMaterialData materialData=new BelviriaMaterialData();
									materialData.quantity=int.Parse(_node.GetAttributes("quantity"));
									upgradeData.upgradeMaterialData[e]=materialData;
									
									_node.Destroy();
									_node=null;
								}	
							}
						}else if(ncode.Name=="Quest"){
							
							
						}
						
						ncode.Destroy();
						ncode=null;
					}
					
					villageData.upgradeData[j] = upgradeData;
					
					_levelNode.Destroy();
					_levelNode=null;
				}
				
				allVillageData[i]=villageData;
				
				_villageXML.Destroy();
				_villageXML=null;
			}
		}
		
	}
	
	public static BelviriaVillageData GetVillageData(string id){
		
		for(int i=0;i<allVillageData.Length;i++){
			BelviriaVillageData data=allVillageData[i];
			if(!string.IsNullOrEmpty(data.id)){
				if(data.id==id){
					return data;
				}
			}
		}
		
		return new BelviriaVillageData();
	}	
	


	
	
	/// <summary>
	/// This takes raw XML text rather than a TextAsset. The hierarchy is GameLevels, then world,
	/// then chapter, then level. Every child of a world is taken as a chapter and every child of a
	/// chapter as a level, so no other nodes may sit at those depths. Loot items resolve through
	/// SOGameDatabase.core.GetItemData, which must be ready first.
	/// </summary>
	public static void InitGameLevelData(string data){
		BelviriaXML xml = new BelviriaXML (data);


		int elementCount = xml.GetElementLength("GameLevels");
		
		for(int a=0;a<elementCount;a++){
			BelviriaXMLNode worldXML = new BelviriaXMLNode(xml.GetElementsByTagName("GameLevels")[a]);
			int worldLength = worldXML.GetChildNodesLength();
			// As in the other loaders, each GameLevels element replaces allWorldData.
			allWorldData = new BelviriaWorldData[worldLength];
			for(int i=0;i<worldLength;i++){
				BelviriaXMLNode _worldXML = new BelviriaXMLNode(worldXML.ChildNodes()[i]);
				
				BelviriaWorldData worldData = new BelviriaWorldData();
				worldData.worldID = _worldXML.GetAttributes("id");
				worldData.worldName = _worldXML.GetAttributes("name");
				worldData.worldDescription = _worldXML.GetAttributes("desc");
				worldData.comingSoon=bool.Parse(_worldXML.GetAttributes("comingSoon"));
				
				int totalChap=_worldXML.GetChildNodesLength();

				worldData.chapterData=new BelviriaChapterData[totalChap];
				
				for(int c=0;c<totalChap;c++){
					BelviriaXMLNode chapXML=new BelviriaXMLNode(_worldXML.ChildNodes()[c]);
					
					BelviriaChapterData chapData=new BelviriaChapterData();
					chapData.chapterID=chapXML.GetAttributes("id");
					chapData.chapterName=chapXML.GetAttributes("name");
					chapData.chapterDescription=chapXML.GetAttributes("desc");
					chapData.comingSoon=bool.Parse(chapXML.GetAttributes("comingSoon"));
					chapData.purchasable=bool.Parse(chapXML.GetAttributes("purchasable"));
					chapData.price=int.Parse(chapXML.GetAttributes("price"));
					chapData.xpFirst=int.Parse(chapXML.GetAttributes("xpFirst"));
					chapData.xpRepeat=int.Parse(chapXML.GetAttributes("xpRepeat"));
					chapData.xpLose=int.Parse(chapXML.GetAttributes("xpLose"));
					
					chapData.chapterToUnlock=int.Parse(chapXML.GetAttributes("chapterToUnlock"));
					
					int totalLevel=chapXML.GetChildNodesLength();
					
					chapData.levelData=new BelviriaLevelData[totalLevel];
					for(int j=0;j<totalLevel;j++){
						BelviriaXMLNode _levelNode=new BelviriaXMLNode(chapXML.ChildNodes()[j]);
						
						BelviriaLevelData levelData=new BelviriaLevelData();
						levelData.levelID=_levelNode.GetAttributes("id");

						// loots is a '~'-separated list of id:quantity:percentage:randomize
						// entries. For example, "gem:2:40:true~coin:5:100:false" gives two loots,
						// the first with quantity 2, percentage 40 and randomizeValue true. A
						// missing or empty attribute leaves loots unassigned, and an entry with
						// fewer than four parts throws.
						string strLoots=_levelNode.GetAttributes("loots");
						string[] different_types=null;
						
						if(!string.IsNullOrEmpty(strLoots)){
							if(strLoots.Contains("~")){
								different_types=strLoots.Split('~');
							}else{
								different_types=new string[1];
								different_types[0]=strLoots;
							}
							
							
						}
						if(different_types!=null){
							int _lootLength=different_types.Length;
							
							
							levelData.loots=new BelviriaMaterialLootsData[_lootLength];
							
							
							for(int k=0;k<_lootLength;k++){
								
								levelData.loots[k]=new BelviriaMaterialLootsData();
								
								string[] _itemDetails=different_types[k].Split(':');
								
								SOItemData itemData=SOGameDatabase.core.GetItemData(_itemDetails[0]);
								levelData.loots[k].item=itemData;
								levelData.loots[k].quantity=int.Parse(_itemDetails[1]);
								levelData.loots[k].percentage=int.Parse(_itemDetails[2]);
								bool randomize=false;
								
								// Only the exact lowercase text "true" enables randomizing; "True"
								// or anything else reads as false.
								if(_itemDetails[3]=="true"){
									randomize=true;
								}

								levelData.loots[k].randomizeValue=randomize;
							
							}
							
						}
						
						
						int totalProp = _levelNode.GetChildNodesLength();

						for(int k=0;k<totalProp;k++){
							BelviriaXMLNode ncode=new BelviriaXMLNode(_levelNode.ChildNodes()[k]);
							
							// A new GoalData replaces the old one each time this child appears.
							// Its children also carry level-wide values such as spawn mode, star
							// scores, moves and sequence bounds, which are stored on levelData
							// itself.
							if(ncode.Name=="GoalData"){
								int propLength=ncode.GetChildNodesLength();
								
								levelData.goalData=new BelviriaLevelData.GoalData();
								
								for(int e=0;e<propLength;e++){
									BelviriaXMLNode nnnn=new BelviriaXMLNode(ncode.ChildNodes()[e]);
									
									if(nnnn.Name=="GoalType"){
										levelData.goalData.goalType=(HGC.GoalType)Enum.Parse(typeof(HGC.GoalType), nnnn.GetAttributes("value"));
									}else if(nnnn.Name=="TileValue"){
										levelData.goalData.tileValue=int.Parse(nnnn.GetAttributes("value"));
									}else if(nnnn.Name=="CollectType"){
										levelData.goalData.collectType=(HGC.GoalCollectType)Enum.Parse(typeof(HGC.GoalCollectType), nnnn.GetAttributes("value"));
									}else if(nnnn.Name=="GoalCount"){
										levelData.goalData.count=int.Parse(nnnn.GetAttributes("value"));
									}else if(nnnn.Name=="SpawnMode"){
										levelData.spawnMode=(HGC.LevelSpawnMode)Enum.Parse(typeof(HGC.LevelSpawnMode), nnnn.GetAttributes("value"));
									}else if(nnnn.Name=="StarScores"){
										// This is a list of comma-separated integers; for example,
										// "100,250,400" gives starScores [100, 250, 400]. Any
										// blank or non-numeric part throws.
										string stringScores=nnnn.GetAttributes("value");
										string[] scores=stringScores.Split(',');
										int scoresLength=scores.Length;
										if(scoresLength>0){
											levelData.starScores=new int[scoresLength];
											for(int t=0;t<scoresLength;t++){
												levelData.starScores[t]=int.Parse(scores[t]);
											}
										}
									}else if(nnnn.Name=="TotalMoves"){
										levelData.totalMove=int.Parse(nnnn.GetAttributes("value"));
									}else if(nnnn.Name=="TotalSpawnRandomTile"){
										levelData.totalSpawnRandomTile=int.Parse(nnnn.GetAttributes("value"));
									}else if(nnnn.Name=="SpawnModeSequence"){
										
										levelData.minSpawnModeSequence=int.Parse(nnnn.GetAttributes("min"));
										levelData.maxSpawnModeSequence=int.Parse(nnnn.GetAttributes("max"));
									}else if(nnnn.Name=="ObstacleType"){
										// An empty value leaves obstacleType at its default
										// instead of throwing.
										string value=nnnn.GetAttributes("value");
										if(!string.IsNullOrEmpty(value)){
											levelData.goalData.obstacleType=(HGC.LevelObstacle)Enum.Parse(typeof(HGC.LevelObstacle), value);
										}
									}else if(nnnn.Name=="BossInfo"){
										
										// Boss fields, including the obstacle count and health
										// ranges, are parsed unconditionally. obstacleType is read
										// only when attackType is Obstacle, so other attack types
										// need no such attribute.
										levelData.goalData.bossInfo=new BelviriaLevelData.BossLevelInfo();
										
										levelData.goalData.bossInfo.id=nnnn.GetAttributes("id");
										levelData.goalData.bossInfo.hp=int.Parse(nnnn.GetAttributes("hp"));
										levelData.goalData.bossInfo.attackTurn=int.Parse(nnnn.GetAttributes("attackTurn"));
										levelData.goalData.bossInfo.attackPower=int.Parse(nnnn.GetAttributes("attackPower"));
										levelData.goalData.bossInfo.attackType=(HGC.BossAttackType)Enum.Parse(typeof(HGC.BossAttackType), nnnn.GetAttributes("attackType"));
										
										if(levelData.goalData.bossInfo.attackType==HGC.BossAttackType.Obstacle){
											levelData.goalData.bossInfo.obstacleType=(HGC.LevelObstacle)Enum.Parse(typeof(HGC.LevelObstacle), nnnn.GetAttributes("obstacleType"));
										}
										
										levelData.goalData.bossInfo.minSpawnedObstacle=int.Parse(nnnn.GetAttributes("obstacleMinCount"));
										levelData.goalData.bossInfo.maxSpawnedObstacle=int.Parse(nnnn.GetAttributes("obstacleMaxCount"));
										
										levelData.goalData.bossInfo.obstacleMinHealth=int.Parse(nnnn.GetAttributes("obstacleMinHealth"));
										levelData.goalData.bossInfo.obstacleMaxHealth=int.Parse(nnnn.GetAttributes("obstacleMaxHealth"));
										
									}
									
									nnnn.Destroy();
									nnnn=null;
								}
								
							}
							
							
							// Only newlines and tabs are removed; spaces and carriage returns
							// stay. For example, "1,1\n\t0,1" is stored as "1,10,1", with no
							// separator added where the line break was.
							if(ncode.Name=="MapGridData"){
								string stripped = ncode.Value.Replace("\n",string.Empty);
								stripped = stripped.Replace("\t",string.Empty);
								
								levelData.mapGridData=stripped;
							}else if(ncode.Name=="MapTileData"){
								string stripped = ncode.Value.Replace("\n",string.Empty);
								stripped = stripped.Replace("\t",string.Empty);
								
								levelData.mapTileData=stripped;
							}else if(ncode.Name=="MapObstacleData"){
								string stripped = ncode.Value.Replace("\n",string.Empty);
								stripped = stripped.Replace("\t",string.Empty);

								levelData.mapObstacleData=stripped;
							}	
							
							ncode.Destroy();
							ncode=null;
						}


						
						chapData.levelData[j]=levelData;
						
						_levelNode.Destroy();
						_levelNode=null;
					}
					
					worldData.chapterData[c]=chapData;
					
					chapXML.Destroy();
					chapXML=null;
				}
				
				allWorldData[i]=worldData;
				
				_worldXML.Destroy();
				_worldXML=null;
			}
		
		}
	
	
	}
	
	
	/// <summary>
	/// This matches on worldID and skips empty ones; a miss returns a new default
	/// BelviriaWorldData.
	/// </summary>
	public static BelviriaWorldData GetWorldData(string id){
		
		for(int i=0;i<allWorldData.Length;i++){
			BelviriaWorldData data=allWorldData[i];
			if(!string.IsNullOrEmpty(data.worldID)){
				if(data.worldID==id){
					return data;
				}
			}
		}
		
		return new BelviriaWorldData();
	}	
	
	public static BelviriaDungeonData[] allDungeonData;
	public static BelviriaMonsterData[] allMonsterData;
	public static BelviriaItemData[] allItemData;
	public static BelviriaEquipmentData[] allEquipmentData;
	public static BelviriaQuestData[] allQuestData;
	public static BelviriaAchievementData[] allAchievementData;
	public static BelviriaFarmSeedData[] allFarmSeedData;
	public static BelviriaWorldData[] allWorldData;
	
	
	/// <summary>
	/// These current and next world, chapter and level selections are shared static slots. Nothing
	/// in this class assigns them, so they start null.
	/// </summary>
	public static BelviriaWorldData currentSelectedWorldData;
	public static BelviriaChapterData currentSelectedChapterData;
	public static BelviriaLevelData currentSelectedLevelData;
	
	
	public static BelviriaWorldData nextSelectedWorldData;
	public static BelviriaChapterData nextSelectedChapterData;
	public static BelviriaLevelData nextSelectedLevelData;
	
	/// <summary>
	/// Only children named Item are counted and indexed, via GetNodesLength and SelectNodes. Each
	/// item's String, Bool, Int and Percent children set single values, and a repeated tag
	/// overwrites the earlier one. Requirement children become material entries resolved through
	/// GetSOItemData.
	/// </summary>
	public static void InitItemData(TextAsset data){
		BelviriaXML xml = new BelviriaXML(data);
		
		int elementCount = xml.GetElementLength("GameItems");
		
		for(int a=0;a<elementCount;a++){
			BelviriaXMLNode equipmentXML = new BelviriaXMLNode(xml.GetElementsByTagName("GameItems")[a]);
			int equipmentLength = equipmentXML.GetNodesLength("Item");
			allItemData = new BelviriaItemData[equipmentLength];
			
			for(int i=0;i<equipmentLength;i++){
				BelviriaXMLNode _equipmentXML = new BelviriaXMLNode(equipmentXML.SelectNodes("Item")[i]);
				
				
				BelviriaItemData itemData = new BelviriaItemData();
				itemData.id = _equipmentXML.GetAttributes("id");
				itemData.spriteID=_equipmentXML.GetAttributes("spriteID");
				
				int propLength=_equipmentXML.GetChildNodesLength();
				for(int k=0;k<propLength;k++){
					BelviriaXMLNode ncode=new BelviriaXMLNode(_equipmentXML.ChildNodes()[k]);
					if(ncode.Name=="String"){
						
						itemData.stringValue=ncode.GetAttributes("value");
					}else if(ncode.Name=="Bool"){
						itemData.boolValue=bool.Parse(ncode.GetAttributes("value"));
					}else if(ncode.Name=="Int"){
						itemData.intValue=int.Parse(ncode.GetAttributes("value"));
					}else if(ncode.Name=="Percent"){
						
						itemData.percentValue=int.Parse(ncode.GetAttributes("value"));
					}else if(ncode.Name=="Requirement"){
						int uptotal=ncode.GetChildNodesLength();
						
						if(uptotal>0){
							itemData.requirements=new BelviriaMaterialData[uptotal];
							
							for(int l=0;l<uptotal;l++){
								BelviriaXMLNode _node=new BelviriaXMLNode(ncode.ChildNodes()[l]);
								
								itemData.requirements[l]=new BelviriaMaterialData();
								itemData.requirements[l].quantity=int.Parse(_node.GetAttributes("quantity"));
								// An unknown id gives a requirement whose item is null.
								itemData.requirements[l].item=GetSOItemData(_node.GetAttributes("id"));
							}
						}
					}
					
					ncode.Destroy();
					ncode=null;
				}
				
				allItemData[i]=itemData;
				
				_equipmentXML.Destroy();
				_equipmentXML=null;
			}
			
			equipmentXML.Destroy();
			equipmentXML=null;
		}
		
		
	}
	
	
	/// <summary>
	/// Unlike GetUnitData, empty ids are not skipped, so an entry with an empty id matches an empty
	/// itemId. The first match wins, and a miss returns a new default BelviriaItemData.
	/// </summary>
	public static BelviriaItemData GetItemData(string itemId){
		
		for(int i=0;i<allItemData.Length;i++){
			if(allItemData[i].id==itemId){
				return allItemData[i];
			}
		}
		
		return new BelviriaItemData();
	}
	
	
	/// <summary>
	/// Each Item child supplies id, spriteID and price. The type attribute and any Attribute
	/// children are read but do not change the stored data.
	/// </summary>
	public static void InitEquipmentData(TextAsset data){
		BelviriaXML xml = new BelviriaXML(data);
		
		int elementCount = xml.GetElementLength("GameEquipment");
		
		for(int a=0;a<elementCount;a++){
			BelviriaXMLNode equipmentXML = new BelviriaXMLNode(xml.GetElementsByTagName("GameEquipment")[a]);
			int equipmentLength = equipmentXML.GetNodesLength("Item");
			allEquipmentData = new BelviriaEquipmentData[equipmentLength];
			
			for(int i=0;i<equipmentLength;i++){
				BelviriaXMLNode _equipmentXML = new BelviriaXMLNode(equipmentXML.SelectNodes("Item")[i]);
				
				BelviriaEquipmentData equipmentData = new BelviriaEquipmentData();
				equipmentData.id = _equipmentXML.GetAttributes("id");
				equipmentData.spriteID=_equipmentXML.GetAttributes("spriteID");
				equipmentData.shopPrice=float.Parse(_equipmentXML.GetAttributes("price"));
				
				
				string equipmentType=_equipmentXML.GetAttributes("type");
				
				int propLength=_equipmentXML.GetChildNodesLength();
				for(int j=0;j<propLength;j++){
					BelviriaXMLNode ncode=new BelviriaXMLNode(_equipmentXML.ChildNodes()[j]);
					if(ncode.Name=="Attribute"){
					}
				}
				
				allEquipmentData[i]=equipmentData;
				
				_equipmentXML.Destroy();
				_equipmentXML=null;
			}
			
			equipmentXML.Destroy();
			equipmentXML=null;
		}
		
		
	}
	
	
	/// <summary>
	/// The first entry whose id equals eqID wins; a miss returns a new default
	/// BelviriaEquipmentData.
	/// </summary>
	public static BelviriaEquipmentData GetEquipmentData(string eqID){
		
		for(int i=0;i<allEquipmentData.Length;i++){
			if(allEquipmentData[i].id==eqID){
				return allEquipmentData[i];
			}
		}
		
		return new BelviriaEquipmentData();
	}
	
	/// <summary>
	/// Only FarmSeed children count. Attributes set id, spriteID, unlockAtLevel, harvestTime and
	/// goldPrice, and child nodes leave the seed unchanged.
	/// </summary>
	public static void InitFarmSeedData(TextAsset data){
		BelviriaXML xml = new BelviriaXML(data);
		
		int elementCount = xml.GetElementLength("GameFarmSeeds");
		
		for(int a=0;a<elementCount;a++){
			BelviriaXMLNode farmSeedXML = new BelviriaXMLNode(xml.GetElementsByTagName("GameFarmSeeds")[a]);
			int farmSeedLength = farmSeedXML.GetNodesLength("FarmSeed");
			allFarmSeedData = new BelviriaFarmSeedData[farmSeedLength];
			
			for(int i=0;i<farmSeedLength;i++){
				BelviriaXMLNode _farmSeedXML = new BelviriaXMLNode(farmSeedXML.SelectNodes("FarmSeed")[i]);
				
				BelviriaFarmSeedData farmSeedData = new BelviriaFarmSeedData();
				farmSeedData.id = _farmSeedXML.GetAttributes("id");
				
				farmSeedData.spriteID=_farmSeedXML.GetAttributes("spriteID");
				farmSeedData.unlockAtLevel=int.Parse(_farmSeedXML.GetAttributes("unlockAtLevel"));
				farmSeedData.harvestTime=int.Parse(_farmSeedXML.GetAttributes("harvestTime"));
				farmSeedData.goldPrice=float.Parse(_farmSeedXML.GetAttributes("goldPrice"));
				
				int propLength=_farmSeedXML.GetChildNodesLength();
				for(int j=0;j<propLength;j++){
					BelviriaXMLNode ncode=new BelviriaXMLNode(_farmSeedXML.ChildNodes()[j]);
					if(ncode.Name=="String"){
						
					}
					
					ncode.Destroy();
					ncode=null;
				}
				
				allFarmSeedData[i]=farmSeedData;
				
				_farmSeedXML.Destroy();
				_farmSeedXML=null;
			}
			
			farmSeedXML.Destroy();
			farmSeedXML=null;
		}
		
		
	}
	
	
	/// <summary>
	/// This uses the same first-match, default-on-miss lookup as GetEquipmentData.
	/// </summary>
	public static BelviriaFarmSeedData GetFarmSeedData(string id){
		
		for(int i=0;i<allFarmSeedData.Length;i++){
			if(allFarmSeedData[i].id==id){
				return allFarmSeedData[i];
			}
		}
		
		return new BelviriaFarmSeedData();
	}
	
	
	/// <summary>
	/// The cubic is rounded before scaling: RoundToInt(0.06·L³ + 1.3·L² + 2·L) × 6, so the result
	/// is a multiple of 6. For L = 10, the sum is 60 + 130 + 20 = 210, and times 6 gives 1260. For
	/// L = 1, RoundToInt(3.36) = 3, giving 18.
	/// </summary>
	public static int GetEXPToLevel(int level){
		float a = 0.06f;
		float b = 1.3f;
		int expLevel = Mathf.RoundToInt(a * Mathf.Pow((float)(level), 3) + b * Mathf.Pow((float)(level), 2) + (2f * (float)level)) * 6;
		return expLevel;
	}
	
	/// <summary>
	/// xpBonus is 105, from 100 + 100/20. Level 1 returns 0 and level 2 returns 105. Levels above 2
	/// return (level − 1) × 105 + 105, which is level × 105, so level 3 gives 315. Level 0 or below
	/// falls through both branches and returns 105.
	/// </summary>
	public static int GetEXPToLevelPlayer(int level){
		float xpBase=100f;
		float xpBonus=(xpBase/20)+xpBase;

		float xpLevel=0;

		if(level>2){
			xpLevel= (int)((level-1)*xpBonus);
		}else if(level==1){
			xpBonus=0;
		}

		return (int)(xpLevel+xpBonus);
	}
	
	/// <summary>
	/// This divides the level curve by level × 2.2 and then by the monster count, and rounds. Level
	/// 10 with 5 monsters gives 1260 / 22 / 5 ≈ 11.45, so 11. The int result is returned as a
	/// float.
	/// </summary>
	public static float GetEXPMonster(int level,int totalMonsterInMap){
		int expLevel = Mathf.RoundToInt(BelviriaGameData.GetEXPToLevel(level) / (level*2.2f) / totalMonsterInMap);
		return expLevel;
	}
}
