/*
 * Base MonoBehaviour with an onClosed hook that does nothing unless overridden.
 */
using UnityEngine;

public class BasicGUI : MonoBehaviour {

    public virtual void onClosed() {
    }
}
