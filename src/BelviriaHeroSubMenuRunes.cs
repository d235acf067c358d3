/*
 * Sub menu that, after the base activation, refreshes each rune slot in runeList with the chosen
 * unit.
 */
using UnityEngine;

public class BelviriaHeroSubMenuRunes : BelviriaSubMenu {

	public BelviriaHeroInfoRuneList[] runeList;
    public override void Activate ( SOUnitData data ) {
		base.Activate ( data );
		int runeCount = runeList.Length;
		for ( int i = 0; i < runeCount; i++ ) {
			runeList[ i ].SetData ( data );
		}
	}

	public override void Deactivate () {
		base.Deactivate ();
	}



}
