/*
 * Records press and click events from an NGUI scroll view for polling. The click flag lasts until
 * the next OnUpdate, while the press flag follows the last OnPress value and is forced false when
 * the component or its GameObject is inactive.
 */
using UnityEngine;

namespace AlviZa
{
  /// <summary>
  /// スクロールイベントリスナー.
  /// NGUI用 UIScrollView側に生成、設定すること
  /// </summary>
  public class UIScrollListener : Task
  {
    private bool f_pressed = false;
    private bool f_clicked = false;

    public override void OnUpdate()
    {
      base.OnUpdate();

      f_clicked = false;
    }

    private void OnPress(bool pressed)
    {
      if( enabled == true && NGUITools.GetActive(gameObject) == true ) {
        f_pressed = pressed;
      }
      else {
        f_pressed = false;
      }
    }
    public void OnClick()
    {
      f_clicked = true;
    }
    public bool IsPressed()
    {
      return f_pressed;
    }
    public bool IsClicked()
    {
      return f_clicked;
    }
  }
}
