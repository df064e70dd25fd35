/*
 * A singleton whose LoadData asks the SDK's player data manager to load saved player data.
 */
using ALLATRO.Sdk.Services.Manager;

public class DataManager : Singleton<DataManager>
{
    public void LoadData()
    {
        SdkManager.Instance.PlayerDataManager.Load();
    }
}
