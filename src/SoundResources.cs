/*
 * Builds a lookup from audio clip names to SoundResource records when the component awakes. Clips
 * from the two inspector arrays are tagged by source and merged into one static dictionary, which
 * GetResource reads. The table is shared by all instances and rebuilt by each Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UniLinq;

public class SoundResource
{
	public enum ResourceType {
		BGM,
		SE,
		VOICE,
	}
	public string Id;

	public AudioClip Clip;
	public ResourceType Type;
}


public class SoundResources : MonoBehaviour {

	public const string BGM_MENU = "bgm_menu";
	public const string BGM_GAME_1 = "bgm_game1";
	public const string BGM_GAME_2 = "bgm_game2";
	public const string BGM_GAME_4 = "bgm4";
	public const string BGM_GETUP = "bgm_getup";
	public const string SE_CANCEL = "se_cancel";
	public const string SE_DECISION = "se_decision";
	public const string SE_MISSBALL = "se_missball";
	public const string SE_MISSCORABOTTLE = "se_misscorabottle";
	public const string SE_MISSELEBALL = "se_misseleball";
	public const string SE_SHOT1 = "se_shot1";
	public const string SE_SHOT2 = "se_shot2";
	public const string SE_SHOT3 = "se_shot3";
	public const string SE_TAP = "se_tap";
	public const string SE_WINDOW = "se_window";
	public const string JINGLE_HISCORE = "jingle_hiscore";
	public const string JINGLE_GAMEOVER = "jingle_gameover";
	public const string JINGLE_GAMESTART = "jingle_gamestart";


	[SerializeField]
	AudioClip[] BbmResources;
	[SerializeField]
	AudioClip[] SeResources;

	/// <summary>
	/// Null until Awake runs, so calling GetResource earlier throws.
	/// </summary>
	static Dictionary<string, SoundResource> mResourceTable;

	public SoundResource GetResource(string id)
	{
		// Unknown ids give null; ids are clip asset names.
		return mResourceTable.ContainsKey(id) ? mResourceTable[id] : null;
	}
	void Awake()
	{
		// Empty array slots are skipped; these entries keep the default Type, BGM, since only the
		// SE branch sets it.
		var bgmResources = BbmResources
			.Where( x => x != null )
			.Select( clip =>
				{
					var resoruce = new SoundResource();
					resoruce.Id = clip.name;
					resoruce.Clip = clip;
					return resoruce;
				});
		var seResources = SeResources
			.Where( x => x != null )
			.Select( clip =>
				{
					var resoruce = new SoundResource();
					resoruce.Id = clip.name;
					resoruce.Clip = clip;
					resoruce.Type = SoundResource.ResourceType.SE;
					return resoruce;
				});
		// ToDictionary throws ArgumentException if two clips in either array share a name.
		mResourceTable = bgmResources.Concat( seResources ).ToDictionary( x => x.Id );
	}
}
