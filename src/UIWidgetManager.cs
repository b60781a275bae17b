/// <summary>
/// Counts the data the app downloads.
/// </summary>
public class UIWidgetManager
{
    static UIWidgetManager instance = null;

    /// <summary>
    /// Bytes downloaded since the app started.
    /// </summary>
    public long mFlow;

    public static UIWidgetManager Get()
    {
        if (null == instance)
        {
            instance = new UIWidgetManager();
        }
        return instance;
    }

    public void UpdateFlow(int bytes)
    {
        mFlow += bytes;
    }
}
