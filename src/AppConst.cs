/*
 * Global settings: whether assets load from bundles, bundle folder names, read-source tags,
 * logging and debug switches, and the app folder under the Unity data path.
 */
using UnityEngine;

public class AppConst {
    //测试模式，不使用assetbundles
    public static bool IS_ASSET_BUNDLE = false;

    /// <summary>
    /// Built once when the class initializes, unlike FrameworkRoot, which is rebuilt on every read.
    /// </summary>
    public static string BUNDLE_PATH = Application.persistentDataPath + "/GameFramework/assetsbundles/";
    public static string BUNDLE_REPATH = "NewAssets/";
    public const string READ_FROME_STREAMASSETS = "SA";
    public const string READ_FROME_PERSISTENT = "PA";
    public static bool isShowLuaLog = true;
    public static bool DebugMode = true;     //调试模式-用于内部测试

    public const string AppName = "XXXX";                         //应用程序名称
    public static string FrameworkRoot {
        get {
            return Application.dataPath + "/" + AppName; ;                  //工作目录
        }
    }
    
    public const string BUNDLE_ROOT_PATH = "/NewAssets/";
    public const string BUNDLE_ALL_DEPENDENICE = "NewAssets";


}
