/*
 * Message dialog whose close button hides it and then runs a supplied action.
 */
using UnityEngine;

public class OpenCollectionDialog : MonoBehaviour {

	public UILabel MessageLabel;

	public GameObject CloseButtonPrefab;

	public void SetMessage(string message)
	{
		MessageLabel.text = message;
	}

	public void AddActionCloseButton(System.Action action)
	{
		// The referenced object is used as is rather than instantiated, and each call adds one
		// more click handler to it.
		GameObject go = CloseButtonPrefab;
		go.gameObject.SetActive(true);
		UIButton btn = go.GetComponent<UIButton>();
		EventDelegate.Add(btn.onClick, () => {
            //button event
            GoogleAnalyticsWrapper.OnTrackEvent("Result2", "CloseButton", "CollectionDialog", 0);
            SoundManager.Play("se_cancel", false, 2);
			Close ();
			if(action != null) {
				action();
			}
		});
	}

	public void Close() {
		gameObject.SetActive (false);
	}


}
