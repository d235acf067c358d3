/*
 * Base badge that runs the overridable CheckNotification once at Start.
 */
using UnityEngine;

public class BelviriaNotifSign : MonoBehaviour {
    public Transform target;
    // Use this for initialization
    void Start () {
        CheckNotification ();
    }
    public virtual void CheckNotification () {

    }
}
