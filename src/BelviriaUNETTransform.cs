/*
 * A NetworkTransform subclass whose serialize and deserialize overrides only forward to the base,
 * so syncing behaves as in NetworkTransform.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BelviriaUNETTransform : NetworkTransform {

    private void UNetVersion() {
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll) {
        return base.OnSerialize(writer, forceAll);
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState) {
        base.OnDeserialize(reader, initialState);
    }
}
