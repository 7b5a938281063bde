/*
 * Holds the id, type and source of one playback; Stop halts the source only while it is playing.
 */
using UnityEngine;


//! Soundハンドル
public class SoundHandle
{
    public string Id;
    public SoundResource.ResourceType Type;
    public AudioSource Source;

    //! 停止
    public void Stop()
    {
        if (Source != null && Source.isPlaying)
        {
            Source.Stop();
        }
    }
}
