/*
 * Keeps the latest value from OnSliderChange together with a changed flag that stays true only
 * until the next OnUpdate. The value starts at 1.0 and persists between changes.
 */
using UnityEngine;

namespace AlviZa
{
  // スライダーのリスナークラス
  // NGUI用 UISlider側に生成、設定すること
  public class UISliderListener : Task
  {
    // 状態フラグ
    private bool  f_changed    = false;  // 値が変わったかどうか

    // 値
    private float f_sliderVolme = 1.0f;

    public override void OnUpdate()
    {
      base.OnUpdate();

      f_changed = false;
    }

    // 値変更取得
    public bool IsVolumeChanged()
    {
      return f_changed;
    }

    // Unity 通知メソッド 
    public void OnSliderChange(float volume)
    {
      f_changed = true;
      f_sliderVolme = volume;
    }

    // ボリューム取得
    public float GetSliderVolume()
    {
      return f_sliderVolme;
    }
  }
}
