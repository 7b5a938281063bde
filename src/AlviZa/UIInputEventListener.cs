/*
 * Bridges the NGUI UIInput on the same GameObject to public flags. OnSubmit sets f_updateflag and
 * clears f_changeflag, and OnChange sets f_changeflag. Nothing here resets them, so readers must
 * clear them.
 */
using UnityEngine;

namespace AlviZa
{
  public class UIInputEventListener : MonoBehaviour
  {
    private UIInput mInput;
    public bool f_updateflag = false;
    public bool f_changeflag = false;

    public string text
    {
      get { return mInput.value; }
      set { mInput.value = value; }
    }

    void Start()
    {
      // mInput is set only here, so text and the event methods rely on Start having run.
      mInput = GetComponent<UIInput>();
    }

    void Update()
    {
    }

    public void OnSubmit()
    {
      string text = mInput.value;

      dlog("text: " + text);
      f_updateflag = true;
      f_changeflag = false;
    }
    public void OnChange()
    {
      string text = mInput.value;
      dlog("text: " + text);
      f_changeflag = true;
    }

    private static void dlog( string msg ) {
      Debug.Log("UIInputEventListener : " + msg);
    }
  }
}
