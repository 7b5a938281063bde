namespace WebAPI
{
	/// <summary>
	/// WebAPI・ファイルサーバの接続設定
	/// </summary>
	public static class WebAPIConf
	{
		//! APIサーバ
		public static string ServerPath;
		//! ファイルサーバ
		public static string StorageServerPath;
		//! アセットをResourcesから直接読むか
		public static bool UseResources;
	}
}
