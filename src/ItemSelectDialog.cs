using UnityEngine;

public class ItemSelectDialog : MonoBehaviour {


    //キャンセルボタン : Boot から 呼ばれている
    public void Close() 
	{
		// Destroys the whole dialog object, not just this component.
		Destroy (this.gameObject);
	}
}
