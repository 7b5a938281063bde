/*
 * Base scene context whose PreLoad coroutine does nothing unless a subclass overrides it.
 */
using System.Collections;
using System.Collections.Generic;

public class ManagedSceneContext
{
    //! 先読み(オーバーライドする)
    public virtual IEnumerator PreLoad()
    { // オーバーライド前提。
        yield break;
    }
}
