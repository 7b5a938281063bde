/*
 * Dialog for one collection entry. SetSpriteImage picks the character, title and comment sprites
 * from the entry id. AddActionCloseButton wires the close button to play a sound, log an analytics
 * event, hide the dialog and then run the caller's action.
 */
using UnityEngine;
using System;

public class CollectionDialog : MonoBehaviour
{
	public UnityEngine.GameObject CloseButtonPrefab;
	public UISprite CharacterSprite;
	public UISprite Title;
	public UISprite Comment;
	//--------------------------------------
	// Member function
	//--------------------------------------
	public void SetMessage(string caption, string message)
	{
	}
	//--------------------------------------
	// ボタンの追加
	public void AddActionCloseButton(System.Action action)
	{
		// The button is the serialized object itself, not a copy, so each call adds one more
		// handler to the same onClick list.
		var button = CloseButtonPrefab;
		button.gameObject.SetActive(true);
		
		var uibutton = button.GetComponent<UIButton>();
		EventDelegate.Add(uibutton.onClick, () => {
			SoundManager.Play("se_cancel",false,SoundManager.PlayID.SE_2);
			// GAアナリティクス：クリック箇所の複製
			GoogleAnalyticsWrapper.OnTrackEvent("Collection", "CloseButton", "CollectionDialog");
			Close();
			if (action != null)
				action();
		});
	}
    public void SetSpriteImage(int imageid)
    {
        string spritename = string.Format("collect_dialogchar{0}",imageid);
        CharacterSprite.spriteName = spritename;

        // The character sprite uses the raw id, while the title and comment pad it to two digits:
        // id 3 gives collect_dialogchar3, collect_title03 and collect_dialogComment03.
        string number = imageid.ToString("00");
        Title.spriteName = string.Format("collect_title{0}",number);
        Comment.spriteName = string.Format("collect_dialogComment{0}",number);
    }
	//--------------------------------------
	// 閉じる
	public void Close()
	{
		// Close only deactivates the dialog. CommonUI.OpenDialog's watcher and
		// OverlayController.Update treat an inactive child as closed and destroy its panel.
		this.gameObject.SetActive (false);
	}
	
}
