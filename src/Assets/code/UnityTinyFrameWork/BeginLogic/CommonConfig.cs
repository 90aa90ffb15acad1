/// <summary>Where the game's resources are fetched from; BundleManager.startUp points them at the host the lobby names.</summary>
public static class CommonConfig
{
    public static string UPDATE_URL = "http://res.example/";
    public static string UPDATE_URL_DOWN = "http://res.example/";
}
