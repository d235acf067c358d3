/*
 * Drives the heroes list: loads the scroll view, jumps to a hero's row, opens hero info on click,
 * and assigns or unassigns heroes into the slots of the formation at currentFormationIndex.
 * activeHeroSlots mirror userData.heroSlotSaveData[currentFormationIndex]; each assignment change
 * writes both, re-sorts and repositions the slots, then enables assign buttons only while a free
 * slot remains. Awake publishes the instance as core, and Deactivate clears the selection and the
 * scroll data.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using static HGC;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using PathologicalGames;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;

public class BelviriaHeroesMenu : BelviriaMenu
{
	public BelviriaHeroesScrollView heroesScrollview;

	private bool playTabClickSound;

	public SOUnitData currentUnitData;
	public BelviriaHeroItem selectedUnitItem;

	public BelviriaHeroesCellViewData selectedCellViewData;

	private PathologicalGames.SpawnPool uiPool;

	/// <summary>
	/// A slot whose savData is null counts as empty.
	/// </summary>
	public List<BelviriaHeroSlotList> activeHeroSlots;

	public BelviriaHeroSlotList selectedHeroSlotList;

	public static BelviriaHeroesMenu core;

	/// <summary>
	/// Orders by level + star * 100, highest first, so one star outweighs up to 99 levels: star 2
	/// level 5 scores 205 and ranks above star 1 level 90 at 190. A slot without save data scores
	/// 0.
	/// </summary>
	private class SortHeroSlotBasedOnLevel : IComparer<BelviriaHeroSlotList>
	{ 
		int IComparer<BelviriaHeroSlotList>.Compare(BelviriaHeroSlotList _objA, BelviriaHeroSlotList _objB)
		{
			int _levelA = 0;
			int _levelB = 0;

			if(_objA.savData != null)
				_levelA = _objA.savData.level + (_objA.savData.star *100);

			if(_objB.savData != null)
				_levelB = _objB.savData.level + (_objB.savData.star*100);
			
			// B is compared to A, which gives descending order.
			return _levelB.CompareTo(_levelA);
		}
	}

	/// <summary>
	/// Ascending by the job's formation index; a slot without save data counts as 0.
	/// </summary>
	private class SortHeroSlotBasedOnClassFormation : IComparer<BelviriaHeroSlotList>
	{ 
		int IComparer<BelviriaHeroSlotList>.Compare(BelviriaHeroSlotList _objA, BelviriaHeroSlotList _objB)
		{
			int _formationIndexA = 0;
			int _formationIndexB = 0;
			
			if(_objA.savData != null)
				_formationIndexA = _objA.savData.unitData.job.formationIndex;
			
			if(_objB.savData != null)
				_formationIndexB = _objB.savData.unitData.job.formationIndex;
			
			return _formationIndexA.CompareTo(_formationIndexB);
		}
	}

	/// <summary>
	/// Selects which heroSlotSaveData entry assign and unassign write to.
	/// </summary>
	[HideInInspector]
	public int currentFormationIndex;

	void Awake()
	{
		core = this;
	}

	public override void Init ()
	{
		base.Init ();
	}

	public void Activate( GameObject lastActiveGO, string selectedUnitID = "" )
	{
		base.Activate (lastActiveGO, true);

		// The "UI" pool is looked up once and then reused.
		if(uiPool==null)
		{
			uiPool = PoolManager.Pools["UI"];
		}

		playTabClickSound = false;



		BelviriaSavePlayer userData = BelviriaUserData.GetSelectedPlayerData();
		heroesScrollview.LoadData( selectedUnitID );
		heroesScrollview.NormalizePosition ();

		// Without a requested id, the list returns to the previously viewed hero.
		if (currentUnitData != null && selectedUnitID == string.Empty) {
			JumpToIndex(currentUnitData.id);
		} else {
			JumpToIndex(selectedUnitID);
		}

		// Each later tutorial step runs only once its preceding step is recorded as completed.
		if (BelviriaMenuEvents.core.IsEventCompleted ("Tutorial16_2"))
			BelviriaMenuEvents.core.ExecuteEvent ("Tutorial17");
		
		if (BelviriaMenuEvents.core.IsEventCompleted ("Tutorial21_2"))
			BelviriaMenuEvents.core.ExecuteEvent ("Tutorial22");
	}



	void OnEnable()
	{
		// selectedUnitItem is set when hero info is opened and cleared in Deactivate, so a
		// non-null value means the menu is re-enabled while still active, and the cells are
		// reloaded.
		if (selectedUnitItem != null) {
			Debug.Log("Enable Triggered !!");
			heroesScrollview.ReloadData(0f);
		}
	}

	void OnClickHeroesSlot( BelviriaHeroSlotList heroList )
	{
		DeselectCurrentHeroSlot();
		
		selectedHeroSlotList = heroList;
		selectedHeroSlotList.Selected();
		
		if(BelviriaResource.core!=null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void DeselectCurrentHeroSlot()
	{
		if(selectedHeroSlotList != null)
			selectedHeroSlotList.Deselected();
	}

	void JumpToIndex( string id )
	{
		// Each scroller row holds several heroes; the jump goes to the row index of the first
		// match, and with no match the position is left as is.
		int regLength = heroesScrollview._data.Count;
		for( int i = 0; i < regLength; i++)
		{
			int typeLength = heroesScrollview._data[i].data.Count;
			for( int j =0; j < typeLength; j++)
			{
				if( heroesScrollview._data[i].data[j].id == id )
				{
					heroesScrollview.scroller.JumpToDataIndex(i, 0.4f, 0f, true, EnhancedUI.EnhancedScroller.EnhancedScroller.TweenType.immediate);
					return;
				}
			}
		}
	}

	public override void Deactivate ()
	{
		base.Deactivate ();

		DeselectCurrentHeroSlot();

		selectedUnitItem = null;

		heroesScrollview.RemoveAllData();
	}

	public void OnClickHeroItem(BelviriaHeroItem item)
	{
		SOUnitData unitData = item.itemData;

		selectedUnitItem = item;
		selectedCellViewData = selectedUnitItem.cellData;

		// Passing this gameObject to Activate lets the hero info menu know where to return.
		GameObject heroInfoGO = BelviriaMenuResourcesRef.core.ActivateMenu( BelviriaMenuResourcesRef.MenuName.Canvas_MenuHeroInfo, null );
		if( heroInfoGO != null)
		{
			BelviriaHeroInfoMenu heroInfoMenu = heroInfoGO.GetComponent<BelviriaHeroInfoMenu>();

			heroInfoMenu.IsLoadFromResource = true;
			heroInfoMenu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuHeroInfo;

			heroInfoMenu.Activate( this.gameObject, unitData, HeroMenuInfo.Information );
		}

		if(BelviriaResource.core!=null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public bool IsAnyAvailableHeroSlot()
	{
		int unitDataLength = activeHeroSlots.Count;
		
		for (int j=0; j<unitDataLength; j++)
		{
			if( activeHeroSlots[j].savData == null )
				return true;
		}
		
		return false;
	}

	private void UpdateAllAssignButton()
	{
		// Only cells that exist and are active are updated.
		int heroesCount = heroesScrollview._data.Count;
		bool isAnyAvaiableHeroSlot = IsAnyAvailableHeroSlot();

		for (int i = 0; i < heroesCount; i++) 
		{
			if( heroesScrollview._data[i].cellView != null && heroesScrollview._data[i].cellView.gameObject.activeSelf )
			{
				int itemCount = heroesScrollview._data[i].cellView.items.Length;
				for(int j = 0; j < itemCount; j++)
				{
					heroesScrollview._data[i].cellView.items[j].assignBtn.interactable = isAnyAvaiableHeroSlot;
				}
			}
		}
	}

	public void OnAssignHero( BelviriaHeroItem item )
	{
		SOUnitData unitData = item.itemData;

		int unitDataLength = activeHeroSlots.Count;

		BelviriaHeroSlotList availableHeroSlot = null;
		// Takes the first empty slot in list order; after sorting, empty slots sit at the end.
		for (int j=0; j<unitDataLength; j++)
		{
			if( activeHeroSlots[j].savData == null )
			{
				availableHeroSlot = activeHeroSlots[j];
				break;
			}
		}

		BelviriaSavePlayer userData = BelviriaUserData.GetSelectedPlayerData();

		if(availableHeroSlot != null)
		{
			BelviriaSaveCharacter heroSave = userData.GetCharacterData(unitData.id);

			availableHeroSlot.SetData( heroSave, currentFormationIndex );

			// Uses the slot's own slotIndex rather than its list position, because sorting
			// reorders the list but not the saved slot layout.
			userData.heroSlotSaveData[currentFormationIndex].unit[availableHeroSlot.slotIndex] = heroSave;

			item.assignBtn.gameObject.SetActive(false);
			item.unassignBtn.gameObject.SetActive(true);

			// Sorted first, then the assign buttons are refreshed against the new free-slot state.
			SortHeroSlotListBasedOnLevel();

			UpdateAllAssignButton();
		}


		if(BelviriaResource.core!=null)
			BelviriaResource.core.PlaySelectSFX();
	}

	private void SortHeroSlotListBasedOnLevel()
	{
		// Pass-until-no-swap sort, highest level + star * 100 first; empty slots score -1 and sink
		// to the end.
		int leght = activeHeroSlots.Count;
		bool tempCompVar = true;
		
		do {
			tempCompVar = true;
			for (int i = 0; i < leght; i++) 
			{
				if (i < leght - 1) 
				{
					int nowSort = -1;
					int nextSort = -1;
					
					if(activeHeroSlots[i].savData != null)
						nowSort = activeHeroSlots[i].savData.level + (activeHeroSlots[i].savData.star *100);
					
					if(activeHeroSlots[i+1].savData != null)
						nextSort = activeHeroSlots[i+1].savData.level + (activeHeroSlots[i+1].savData.star *100);
					
					if (nowSort < nextSort) 
					{
						BelviriaHeroSlotList slot = activeHeroSlots[i];
						
						activeHeroSlots[i] = activeHeroSlots[i + 1];
						activeHeroSlots[i + 1] = slot;
						
						tempCompVar = false;
					}    
				}
			}
		} while (tempCompVar == false) ;
		
		for (int i = 0; i < leght; i++) 
		{
			// Slots are laid out 147 units apart from the top: i = 0 at y 160, i = 1 at 13, i = 2
			// at -134.
			activeHeroSlots[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(70.0f, 160 - i * 147);
		}
	}

	/// <summary>
	/// Uses the same pass-until-no-swap loop and layout as SortHeroSlotListBasedOnLevel, with the
	/// keys computed below.
	/// </summary>
	private void SortHeroSlotListBasedOnClassFormation()
	{
		int leght = activeHeroSlots.Count;
		bool tempCompVar = true;
		
		do {
			tempCompVar = true;
			for (int i = 0; i < leght; i++) 
			{
				if (i < leght - 1) 
				{
					int nowSort = -1;
					int nextSort = -1;

					if(activeHeroSlots[i].savData != null)
						nowSort = activeHeroSlots[i].savData.unitData.job.formationIndex;

					if(activeHeroSlots[i+1].savData != null)
						nextSort = activeHeroSlots[i+1].savData.level + activeHeroSlots[i+1].savData.unitData.job.formationIndex;

					if (nowSort < nextSort) {
						BelviriaHeroSlotList slot = activeHeroSlots[i];

						activeHeroSlots[i] = activeHeroSlots[i + 1];
						activeHeroSlots[i + 1] = slot;

						tempCompVar = false;
					}    
				}
			}
		} while (tempCompVar == false) ;
		
		for (int i = 0; i < leght; i++) 
		{
			activeHeroSlots[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(70.0f, 160 - i * 147);
		}
	}

	public void OnUnassignHero( BelviriaHeroItem item )
	{
		SOUnitData unitData = item.itemData;

		int unitDataLength = activeHeroSlots.Count;
		
		BelviriaHeroSlotList availableHeroSlot = null;
		for (int j=0; j<unitDataLength; j++)
		{
			// The slot is found by the unit id in its save data, not by the item's position.
			if( activeHeroSlots[j].savData != null && activeHeroSlots[j].savData.unitData.id == unitData.id )
			{
				availableHeroSlot = activeHeroSlots[j];
				break;
			}
		}
		
		BelviriaSavePlayer userData = BelviriaUserData.GetSelectedPlayerData();
		
		if(availableHeroSlot != null)
		{
			// The save entry is cleared with the same slotIndex that assignment used.
			userData.heroSlotSaveData[currentFormationIndex].unit[availableHeroSlot.slotIndex] = null;

			availableHeroSlot.SetData( null, currentFormationIndex );

			item.assignBtn.gameObject.SetActive(true);
			item.unassignBtn.gameObject.SetActive(false);

			SortHeroSlotListBasedOnLevel();
			
			UpdateAllAssignButton();
		}
		
		
		if(BelviriaResource.core!=null)
			BelviriaResource.core.PlaySelectSFX();
	}

	protected override void DeactivateComplete ()
	{
		base.DeactivateComplete ();
	}

	protected override void DeactivateLastGO ()
	{
		base.DeactivateLastGO ();
	}
}
