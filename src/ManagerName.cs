/// <summary>
/// String names of the framework's manager components, kept as constants so code that finds or
/// registers a manager by name uses one spelling.
/// </summary>
public class ManagerName {
    public const string Lua = "LuaScriptMgr";
    public const string Game = "GameManager";
    public const string Timer = "TimeManager";
    public const string Sound = "SoundManager";
    public const string Panel = "PanelManager";
    public const string Network = "NetworkManager";
    public const string Resource = "ResourceManager";
    public const string Thread = "ThreadManager";
    public const string NativeCallback = "NativeCallbackManager";
    public const string Voice = "IGCloudVoiceController";
}
