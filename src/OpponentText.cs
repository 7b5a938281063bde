/*
 * Shows one short text object at a time, either a level, score or miss message, and hides it after
 * three seconds. Each view method hides every text, activates one and restarts the countdown.
 * Update lowers the countdown by the frame time and calls eraseText when it reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class OpponentText : MonoBehaviour {
    //オブジェクト
    [SerializeField]
    protected List<GameObject> LevelText = new List<GameObject>();
	[SerializeField]
	protected List<GameObject> ScoreText = new List<GameObject>();
    [SerializeField]
	protected List<GameObject> MissText = new List<GameObject>();
    
    protected const float DELETE_COUNT = 3f;
    protected float deleteCount;

    /// <summary>
    /// 文字列の管理クラスの初期化
    /// </summary>
    public void Init() {
		LevelText.ForEach(sprite => sprite.SetActive(false));
		ScoreText.ForEach(sprite => sprite.SetActive(false));
		MissText.ForEach(sprite =>  sprite.SetActive(false));
    }
    /// <summary>
    /// レベル文字表示
    /// </summary>
    /// <param name="_level"></param>
    public void viewLevelText(int _level) {
        eraseText();

        // Levels start at 1, so level 1 shows LevelText[0]. A level outside 1 to Count shows
        // nothing, but the timer still restarts.
        if ((0 <= (_level - 1)) && ((_level - 1) < LevelText.Count)) {
            LevelText[(_level - 1)].SetActive(true);
        }
        deleteCount = DELETE_COUNT;
    }
    /// <summary>
    /// スコア文字表示
    /// </summary>
    public void viewScoreText() {
        eraseText();
		// The integer Random.Range excludes its upper bound, so this picks one of indices 0 to 4
		// and needs at least five score texts.
		ScoreText[UnityEngine.Random.Range(0, 5)].SetActive(true);
        deleteCount = DELETE_COUNT;
    }
    /// <summary>
    /// ミス文字表示
    /// </summary>
    public void viewMissText() {
        eraseText();       
		// Picks index 0 or 1, so at least two miss texts are needed.
		MissText[UnityEngine.Random.Range(0, 2)].SetActive(true);
        deleteCount = DELETE_COUNT;
    }

	/// <summary>
	/// 登録削除
	/// </summary>
	public void remove() {
		LevelText.Clear ();
		ScoreText.Clear ();
		MissText.Clear ();
	}
	
	protected void Update() {
        // Zero means nothing is pending. The count is clamped to zero, so eraseText runs once per
        // display.
        if (0 < deleteCount) {
            deleteCount -= Time.deltaTime;
            if (deleteCount <= 0) {
                deleteCount = 0;
                eraseText();
            }
        }
	}

    /// <summary>
    /// クリア
    /// </summary>
    public void eraseText() {
		LevelText.ForEach(sprite => sprite.SetActive(false));
		ScoreText.ForEach(sprite => sprite.SetActive(false));
		MissText.ForEach(sprite => sprite.SetActive(false));
    }
}
