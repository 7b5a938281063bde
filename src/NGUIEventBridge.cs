/*
 * Hands NGUI's OnPress message, with the press state, to one assignable callback; nothing happens
 * without a callback, and exceptions from it propagate to the caller.
 */
using UnityEngine;

public class NGUIEventBridge : MonoBehaviour {

    private System.Action<bool> mOnPress;

    public System.Action<bool> onPress {
        get { return this.mOnPress; }
        set { this.mOnPress = value; }
    }

    protected void OnPress(bool isDown) {
        try {
            if (this.mOnPress != null) {
                this.mOnPress(isDown);
            }
        } catch(System.Exception ex) {
            throw ex;
        }
    }
}
