/*
 * Sub menu that defers activation and deactivation to BelviriaSubMenu and also reads the selected
 * unit's save record when activated.
 */
using UnityEngine;

public class BelviriaHeroSubMenuReborn : BelviriaSubMenu {
	
	public override void Activate ( SOUnitData data ) {
		base.Activate ( data );
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData ();
		BelviriaSaveCharacter savDat = playerData.GetCharacterData( data.id );
	}

	public override void Deactivate () {
		base.Deactivate ();
	}

}
