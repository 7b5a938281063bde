/*
 * Plain record of float game tuning values, including three numbered hit-back recovery points,
 * pawn values and locus values, plus two int counters in a common section; it has no methods.
 */
using UnityEngine;
public class GameSettingInfo
{
	//ゲーム関連
	public float addScore;
	public float recoverySleeptime;
	public float sleepReleaseMax;
	public float hitbackRecoveryTimePoint1;
	public float hitbackRecoveryTimePoint2;
	public float hitbackRecoveryTimePoint3;
	public float stoptime;
	public float ballPawn1;
	public float ballPawn2;
	public float ballPawn3;
	public float ballLocus1;
	public float ballLocus2;
	public float ballLocus3;
	public float ballCollisionSize;
	public float ballUISize;
	//共通関連
	public int countadmoviebonus;
	public int countbonus10AddScore;
}
