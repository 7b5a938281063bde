/*
 * Dialog with a caption, a message and a row of buttons copied from a template. AddButton and
 * AddButtonStillOpen build the same kind of button, but the first destroys the dialog before
 * running its action and the second leaves it open. Close destroys the GameObject rather than
 * hiding it.
 */
using UnityEngine;
using System;

public class MessageDialog : MonoBehaviour
{
	public UILabel CaptionLabel;
	public UILabel MessageLabel;
	public UIGrid ButtonsContainer;
	public GameObject ButtonPrefab;
	public Transform ModalCover;
	
	public void SetMessage(string caption, string message)
	{
		CaptionLabel.text = caption;
		MessageLabel.text = message;
	}

	/// <summary>
	/// ボタンの追加
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="action">Action.</param>
	public void AddButton(string text, System.Action action, string color = "bule")
	{
		var button = NGUITools.AddChild(ButtonsContainer.gameObject, ButtonPrefab);
		button.gameObject.SetActive(true);
		// The child count already includes the new button, so with an empty container the first
		// button is named Button01 and the second Button02.
		button.name = string.Format("Button{0:00}", ButtonsContainer.transform.childCount);
		
		var label = button.GetComponentInChildren<UILabel>();
		label.text = text;
		// Labels of five or more characters switch to ResizeFreely instead of keeping the
		// template's overflow setting.
		if(text.Length >= 5)
		{
			label.overflowMethod = UILabel.Overflow.ResizeFreely;
		}
		
		var uibutton = button.GetComponent<UIButton>();
		// color selects the sprite pair; the default gives button_m_bule and button_m_bule_on.
		uibutton.normalSprite = string.Format("button_m_{0}", color);
		uibutton.pressedSprite = string.Format("button_m_{0}_on", color);
		EventDelegate.Add(uibutton.onClick, () => {
			// Close runs before the action. Unity's Destroy takes effect at the end of the frame,
			// so the action still runs this frame.
			Close();
			if (action != null)
				action();
		});
		
		// Lays the grid out again after each new button is added.
		ButtonsContainer.Reposition();
	}
	
	public void AddButtonStillOpen(string text, System.Action action, string color = "bule")
	{
		var button = NGUITools.AddChild(ButtonsContainer.gameObject, ButtonPrefab);
		button.gameObject.SetActive(true);
		button.name = string.Format("Button{0:00}", ButtonsContainer.transform.childCount);
		
		var label = button.GetComponentInChildren<UILabel>();
		label.text = text;
		if(text.Length >= 5)
		{
			label.overflowMethod = UILabel.Overflow.ResizeFreely;
		}
		
		var uibutton = button.GetComponent<UIButton>();
		uibutton.normalSprite = string.Format("button_m_{0}", color);
		uibutton.pressedSprite = string.Format("button_m_{0}_on", color);
		EventDelegate.Add(uibutton.onClick, () => {
			if (action != null)
				action();
		});
		
		ButtonsContainer.Reposition();
	}
	
	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{
        MonoBehaviour.Destroy(gameObject);
	}
}
