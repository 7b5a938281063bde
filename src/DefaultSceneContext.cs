/*
 * Scene context whose PreLoad returns the coroutine given at construction, or an empty coroutine
 * that ends at once when none was given.
 */
using System.Collections;

public class DefaultSceneContext : ManagedSceneContext
{
    private IEnumerator mPreload;


    public DefaultSceneContext(IEnumerator preload)
    {
        this.mPreload = preload;
    }


    public override IEnumerator PreLoad()
    {
        if (this.mPreload == null)
        {
            return this.NoneRoutine();
        }
        return this.mPreload;
    }


    private IEnumerator NoneRoutine()
    {
        yield break;
    }
}
