/*
 * Plays sounds through a single manager object, created on first use by loading the SoundManager
 * scene additively. GetInstance returns an AsyncSubject that Awake completes with the first
 * instance, so static calls made before loading finishes run once it is ready. Each clip gets its
 * own child AudioSource, and one-shot sources destroy themselves when finished. The current BGM
 * handle is kept statically so the same track is not restarted, and it is paused and resumed with
 * the app.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UniRx;

//! サウンドマネージャ
public class SoundManager : MonoBehaviour
{
	private static SoundManager mInstance = null;
	private static UniRx.AsyncSubject<SoundManager> mSubject = null;
	private List<SeSource> mNotOverlapSEList = new List<SeSource>();
    private AudioListener mListener;
	private static SoundHandle mCurrentBgmHandle;
    //! 現在再生中のBGM
    public SoundHandle CurrentBgmHandle {
    	get { return mCurrentBgmHandle; }
    	set { mCurrentBgmHandle = value; }
    }
    private SoundResources mResources;
    public SoundResources Resources
    {
        get
        {
            return this.mResources;
        }
    }

    //! 重ね再生数
    public static class PlayID { public const int SE_2 = 2; }

    public static void Play(string id, bool withoutOverlap = false, int overlapCount = 2)
    {
        GetInstance().Subscribe(instance =>
        {
            // Ids with no matching resource are skipped without a warning.
            var resoure = instance.Resources.GetResource(id);
            if (resoure != null)
            {
                Play(resoure, withoutOverlap, overlapCount);
            }
        });
    }

    //! 再生
    public static SoundHandle Play(SoundResource sound, bool withoutOverlap = false, int overlapCount = 2)
    {
		var clip = sound.Clip;
		var handle = new SoundHandle();

		if (clip != null)
		{
			Debug.Log("Sound.Play(" + clip.name + ")");
			// Do runs only when the subject emits, while the handle is returned at once, so its
			// fields stay empty until the manager is ready.
			GetInstance().Do(instance =>
			{
				// Asking for the BGM that is already current does nothing, so the track does not
				// restart, and the returned handle stays empty.
				if (sound.Type == SoundResource.ResourceType.BGM &&
					mCurrentBgmHandle != null && mCurrentBgmHandle.Id == sound.Id)
				{
					return;
				}

				var source = instance.PlayClip(clip, sound.Type, withoutOverlap, overlapCount);

				handle.Id = sound.Id;
				handle.Type = sound.Type;
				handle.Source = source;

				if (source != null)
				{
					if (sound.Type == SoundResource.ResourceType.BGM)
                    {
                        source.volume = PlayerData.BgmVolume;
					}
					else
					{
                        source.volume = PlayerData.SeVolume;
					}
				}

				if (sound.Type == SoundResource.ResourceType.BGM)
				{
					mCurrentBgmHandle = handle;
				}
			}).Subscribe(
                _ => { },
                ex => UnityEngine.Debug.LogWarning(string.Format("{0}の再生に失敗しました. {1}", clip.name, ex.Message))
            );
		}
		else
		{
			Debug.LogWarning("SoundManager.Play clip is null");
		}

		return handle;
    }

    //! 停止
    public static void Stop(string id)
    {
        GetInstance().Subscribe(instance =>
        {
			// PlayClip names each source child after its clip; the first child with this name is
			// destroyed, and the current BGM handle is cleared when its id matches.
			var target = instance.transform.FindChild(id);

			if(target != null)
			{
				if (mCurrentBgmHandle != null &&
					mCurrentBgmHandle.Id == id)
				{
					instance.CurrentBgmHandle = null;
				}
			    GameObject.Destroy(target.gameObject);
			}
        });
    }

    public static void Stop(SoundHandle handle)
    {
        if( handle != null){
            Stop(handle.Id);
        }
    }

    //! すべてのBGMを停止する
    public static void StopBGM()
    {
        if(mCurrentBgmHandle != null)
        {
            Stop(mCurrentBgmHandle.Id);
        }
    }

    //! SEボリューム
    public static void SetSeVolume(float volume)
    {
		GetInstance().Subscribe(instance =>
		{
			// The new volume is saved and applies to SE started later; SE that are already playing
			// keep their volume.
			PlayerData.SeVolume = volume;
			PlayerData.Save();
		});
    }

	//! BGMボリューム
	public static void SetBgmVolume(float volume)
	{
		GetInstance().Subscribe(instance =>
		{
			PlayerData.BgmVolume = volume;
			PlayerData.Save();
			if (instance.CurrentBgmHandle != null && instance.CurrentBgmHandle.Source != null)
			{
				// Unlike SE, the current BGM source takes the new volume at once.
				instance.CurrentBgmHandle.Source.volume = volume;
			}
		});
	}

	//! インスタンスを持ってくる
	private static IObservable<SoundManager> GetInstance()
	{
		// Only the first call starts the load; OnDestroy resets mSubject to null, so a later call
		// loads the scene again.
		if (mSubject == null)
		{
			mSubject = new AsyncSubject<SoundManager>();
            SceneManager.LoadLevelAdditive("SoundManager").ToObservable()
                .CatchIgnore((System.Exception ex) => {
                    // 例外ハンドラ
                    mSubject.OnError(ex);
                }).Subscribe(_ => {});
		}
		return mSubject;
	}

    //! サウンドを再生する
    private AudioSource PlayClip(AudioClip clip, SoundResource.ResourceType type, bool withoutOverlap = false, int overlapCount = 2)
    {
		// SE and VOICE play once; every other type, BGM included, loops.
		bool loop = !(
			type == SoundResource.ResourceType.SE ||
			type == SoundResource.ResourceType.VOICE
		);

        AudioSource source = NGUITools.AddChild<AudioSource>(gameObject);
		source.name = clip.name;
        source.clip = clip;
        source.loop = loop;

		if (!loop)
		{
			var seSource = source.gameObject.AddComponent<SeSource>();
			seSource.source = source;

			if (type == SoundResource.ResourceType.SE ||
				type == SoundResource.ResourceType.VOICE)
			{
				if (mNotOverlapSEList.Count > 0)
				{
                    // NGUIのinstanceの中には nulledしてるのがいるみたい。マジクソ
					mNotOverlapSEList.RemoveAll(x => x == null);
				}

				if (withoutOverlap)
				{
					mNotOverlapSEList.Add(seSource);
					// Keeps the newest overlapCount entries playing and stops the older ones; e.g.
					// with overlapCount 2 and list A, B, C, only A is stopped, and SeSource then
					// destroys it.
					var seList = mNotOverlapSEList.AsEnumerable().Reverse().Skip(overlapCount);
					foreach (var se in seList)
					{
						if (se != null)
						{
							se.source.Stop();
						}
					}
				}
			}
		}

        source.Play();
        return source;
    }

    //! 初期化
    void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
			// The first instance survives scene loads and publishes itself once; any duplicate
			// created by loading the scene again destroys itself.
			GameObject.DontDestroyOnLoad(this.gameObject);
			this.mListener = this.gameObject.AddComponent<AudioListener>();
			this.mResources = this.gameObject.GetComponent<SoundResources>();
			mSubject.OnNext(this);
			mSubject.OnCompleted();
        }
        else
        {
            GameObject.Destroy(this.gameObject);
        }
    }

    //! 廃棄
    void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
            mSubject = null;
        }
    }

    //! アプリがポーズされた際と復帰時に呼ばれる
    void OnApplicationPause(bool pauseStatus)
    {
		Debug.Log("SoundManager.OnApplicationPause(" + pauseStatus + ")");
        // Disabling the listener silences all audio while the app is paused.
        this.mListener.enabled = !pauseStatus;

		var bgmSource = mCurrentBgmHandle != null ? mCurrentBgmHandle.Source : null;

		if (pauseStatus)
        {
			if (null != bgmSource)
			{
				bgmSource.Pause();
			}
		}
        else
        {
			if (null != bgmSource)
			{
				// Play is deferred one frame and the saved sample position is restored after it,
				// so the BGM continues from the point where it was paused.
				var time = bgmSource.timeSamples;
				Observable.Return(Unit.Default).DelayFrame(1).Subscribe(_ => {
					bgmSource.Play();
					bgmSource.timeSamples = time;
				});
			}
        }
	}
}
