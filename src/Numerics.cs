/*
 * Renders a numeric string as one sprite per digit, rightmost digit in column 0, with each sprite
 * name built from Prefix, the digit and Suffix.
 */
using UnityEngine;
using UniRx;

/// <summary>
/// Numerics.
/// </summary>
public class Numerics : MonoBehaviour
{
    /// <summary>
    ///  {Prefix}0{Suffix} 形式の Sprite を想定
    /// </summary>
    [SerializeField] protected UISprite[] Columns;
    public bool IsZeroFix { get; set; }
    public string Prefix { get; set; }
    public string Suffix { get; set; }
    protected string mValue;
    protected int mLength;
    protected int mColumnsLength;

    public string Text {
        get {
            return this.mValue;
        }

        set {
            // Compared against the stored string with dots removed, so a value containing a dot
            // always re-renders.
            if (value != mValue) {
                mValue = value;
                // Dots are dropped, so "12.5" shows as 125: column 0 gets 5, column 1 gets 2,
                // column 2 gets 1, and higher columns hide unless IsZeroFix fills them with 0.
                mValue = mValue.Replace(".", string.Empty);
                var length = mLength = mValue.Length;
                var columns = Columns;
                var columnslength = this.mColumnsLength;
                for (int i = 0; i < columnslength; i++) {
                    var visible = i < length || IsZeroFix;
                    columns[i].gameObject.SetActive(visible);
                    if (visible) {
                        var digit = (i >= length) ? "0" : mValue.Substring(length - 1 - i, 1);
                        columns[i].spriteName = string.Format("{0}{1}{2}", Prefix, digit, Suffix);
                    }
                }
            }
        }
    }

    public void Awake() {
        Prefix = string.Empty;
        Suffix = string.Empty;
        // mColumnsLength is still zero here, so this first assignment changes no column; Prefix
        // and Suffix take effect only when Text next changes.
        Text = string.Empty;
        mColumnsLength = this.Columns.Length;
    }

    /// <summary>
    /// スプライトを非表示にする
    /// gameObjectごと消すとスプライトの位置がおかしくなるため
    /// </summary>
    public void Disable() {
        var columns = this.Columns;
        var columnslength = this.mColumnsLength;
        for (int i = 0; i < columnslength; i++) {
            columns[i].enabled = false;
        }
    }
}
