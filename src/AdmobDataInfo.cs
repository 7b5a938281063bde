/*
 * Plain holder of six publisher id strings, paired as Android and iOS values.
 */
using UnityEngine;
using LitJson;


public class AdmobDataInfo
{
	public string androidPublisherId;
	public string iosPublisherId;

	public string androidPublisherId_interstitial;
	public string iosPublisherId_interstitial;
	public string androidPublisherId2bottom;
	public string iosPublisherId2bottom;
}
