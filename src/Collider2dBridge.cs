/*
 * Relays Unity's 2D trigger enter and exit callbacks to one assignable delegate each, so other
 * code can react to triggers on this object; an unset delegate makes the event do nothing, and
 * assigning replaces any earlier handler.
 */
using UnityEngine;
using UniRx;

internal class Collider2dBridge : ObservableMonoBehaviour {
	private System.Action<Collider2D> mOnTriggerEnter2D;

	public System.Action<Collider2D> onTriggerEnter2D {
		get { return this.mOnTriggerEnter2D; }
		set { this.mOnTriggerEnter2D = value; }
	}

    private System.Action<Collider2D> mOnTriggerExit2D;

    public System.Action<Collider2D> onTriggerExit2D {
        get { return this.mOnTriggerExit2D; }
        set { this.mOnTriggerExit2D = value; }
    }

	public override void OnTriggerEnter2D(Collider2D collider) {
		if (mOnTriggerEnter2D != null) {
			mOnTriggerEnter2D(collider);
		}
	}

    public override void OnTriggerExit2D(Collider2D collider) {
        if (mOnTriggerExit2D != null) {
            mOnTriggerExit2D(collider);
        }
    }
}
