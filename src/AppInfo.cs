using UnityEngine;

#if UNITY_EDITOR

using UnityEditor;


#endif

[System.SerializableAttribute]
//! アプリケーション情報
public class AppInfo : ScriptableObject
{
    public static AppInfo info;

    public string bundleIdentifier = string.Empty;
    public string version = "0.0.1";
    public int versionCode = 1;

    //! APIサーバ
    public string APIServer = "http://localhost:8080";

    //! ファイルサーバ
    public string FileServer = "https://localhost:8080";

    //! CustomStoreのPublicKey
    public string AndroidStorePublicKey = string.Empty;
}
