/*
 * Destroys its own object as soon as the assigned audio source is no longer playing, checked every
 * frame.
 */
using UnityEngine;

public class SeSource : MonoBehaviour
{
    public AudioSource source = null;


    /**
     * monobehaviour
     */
    void Update()
    {
        if (!this.source.isPlaying)
        {
            // イベントを作っても良かったけど、消さないと ref="nulled" とかなっちまので
            Destroy(this.gameObject);
        }
    }
}
