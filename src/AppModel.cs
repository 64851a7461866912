/// <summary>
/// App-wide names.
/// </summary>
public static class AppModel
{
    public const string HomeScene = "Home";
}
