/*
 * Button handlers for a help dialog: closing plays a cancel sound, logs an analytics event and
 * destroys the dialog, while starting also switches to the game scene and stops the menu music.
 */
using UnityEngine;

public class GameOperationDialog : MonoBehaviour {

	public void OnClickClose()
	{
        SoundManager.Play("se_cancel", false, 2);
        GoogleAnalyticsWrapper.OnTrackEvent("Help", "CloseButton", "MainScreen", 0);
		Destroy (this.gameObject);
	}

	public void OnClickStart()
	{
		GameSceneContext ctx = new GameSceneContext();
		SceneManager.ChangeScene<GameSceneContext>("GameScene", ctx, false);
		SoundManager.Stop ("bgm_menu");
        SoundManager.Play("se_decision", false, 2);
        GoogleAnalyticsWrapper.OnTrackEvent("Help", "StartButton", "MainScreen", 0);
		Destroy (this.gameObject);
	}
}
