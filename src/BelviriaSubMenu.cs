/*
 * Base for panels shown and hidden by toggling their GameObject. The unit-data overload ignores
 * its argument and just calls Activate.
 */
using UnityEngine;

public class BelviriaSubMenu : MonoBehaviour {
    public virtual void Activate() {
        gameObject.SetActive(true);
    }

    public virtual void Activate(SOUnitData unitData) {
        Activate();
    }

    public virtual void Deactivate() {
        gameObject.SetActive(false);
    }
}
