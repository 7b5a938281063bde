/*
 * Turns NGUI button callbacks into flags that game code polls once per frame. OnClick,
 * OnDoubleClick and OnRelease set short-lived flags, and OnUpdate clears them. OnPress starts a
 * held state whose frames OnUpdate counts, and once SystemWork.BUTTON_REPEAT_FRAME is reached the
 * repeat flag turns on. A flag set by a callback stays visible only until the next OnUpdate runs.
 */
using UnityEngine;

namespace AlviZa
{
  /// <summary>
  /// ボタン情報.
  /// NGUI用 UIButton側で生成、取得すること.
  /// </summary>
  public class UIButtonListener : Task
  {
    /// <summary>
    /// The click and double-click flags last from their callback until the next OnUpdate.
    /// </summary>
    private bool f_clicked = false;
    private bool f_doubleClicked = false;
    private bool f_pressed = false;
    private bool f_released = false;
    private bool f_repeated = false;
    /// <summary>
    /// Number of OnUpdate calls since the current press began.
    /// </summary>
    private int  f_repeatCounter = 0;

    private string f_clickedSound = string.Empty;
    private string f_doubleClickedSound = string.Empty;
    private string f_pressedSound = string.Empty;
    private string f_releasedSound = string.Empty;
    private string f_repeatedSound = string.Empty;

    /// <summary>
    /// 初期化.
    /// ボタンが無効になっても状態が残らないように状況によってはジャパンタスクより呼んでください.
    /// </summary>
    public void Reset()
    {
      f_clicked = false;
      f_doubleClicked = false;
      f_pressed = false;
      f_released = false;
      f_repeated = false;
      f_repeatCounter = 0;
    }

    public override void  OnUpdate()
    {
      base.OnUpdate();

      // クリックフラグは一定時間後にリセットし、一周期で状況検出できるように修正
      f_clicked = false;
      f_doubleClicked = false;

      // リリース時にプレスとリピートを消す
      if( f_released ) {
        f_pressed = false;
        f_repeated = false;
        f_repeatCounter = 0;
      }

      // プレスの場合、リピート管理と、リピート音処理
      if( f_pressed ) {
        // Repeat stays off while the counter is below the threshold and is on every frame after.
        // Since OnPress sets it true, IsRepeated reports the press frame, then nothing, then every
        // frame once the threshold is hit.
        f_repeatCounter++;
        if( f_repeatCounter < SystemWork.BUTTON_REPEAT_FRAME ) {
          f_repeated = false;
        }
        else {
          f_repeated = true;
          if( f_repeatedSound != null && f_repeatedSound != string.Empty ) {
          }
        }
      }

      // リリースは一フレームだけしか許容しない
      f_released = false;
    }

    public void OnClick()
    {
      f_clicked = true;

      if( f_clickedSound != null && f_clickedSound != string.Empty ) {
      }

      // A click ends the press without setting f_released, so IsReleased stays false for it.
      f_pressed = false;
    }

    public void OnPress()
    {
      // 既に押されていたら解除しにいく
      if( f_pressed ) {
        OnRelease();
      }
      else {
        if( f_pressedSound != null && f_pressedSound != string.Empty ) {
        }

        if( f_repeatedSound != null && f_repeatedSound != string.Empty ) {
        }

        f_repeatCounter = 0;
        f_repeated = true;
        f_pressed = true;
      }
    }

    public void OnRelease()
    {
      if( f_releasedSound != null && f_releasedSound != string.Empty ) {
      }

      f_released = true;
      f_pressed = false;
    }

    public void OnDoubleClick()
    {
      if( f_doubleClickedSound != null && f_doubleClickedSound != string.Empty ) {
      }

      f_doubleClicked = true;
    }

    public bool IsClicked()
    {
      return f_clicked;
    }

    public bool IsPressed()
    {
      return f_pressed;
    }

    public bool IsReleased()
    {
      return f_released;
    }

    public bool IsDoubleClicked()
    {
      return f_doubleClicked;
    }
    
    public bool IsRepeated()
    {
      return f_repeated;
    }

    // 効果音の設定.
    public void SetClickedSound(string soundName)
    {
      f_clickedSound = soundName;
    }
    public void SetPressedSound(string soundName)
    {
      f_pressedSound = soundName;
    }
    public void SetReleasedSound(string soundName)
    {
      f_releasedSound = soundName;
    }
    public void SetDoubleClickedSound(string soundName)
    {
      f_doubleClickedSound = soundName;
    }
    public void SetRepeatedSound(string soundName)
    {
      f_repeatedSound = soundName;
    }

  }
}
