/*
 * Shows a message in its label and, run as a coroutine, hides itself two seconds later.
 */
using UnityEngine;
using System.Collections;
using UniRx;

class ItemDialog : ObservableMonoBehaviour {

	[SerializeField] protected UILabel Label;
	

	public override void Start()
	{
		Awake ();
	}
	
	public IEnumerator SetText(string text)
	{
		Label.text = text;
		yield return new WaitForSeconds (2);
		gameObject.SetActive(false);
	}

}
