using UnityEngine;
using Xunit;

public class StorageTests : GameTest
{
    [Fact]
    public void Job17_SavedProgressKeepsTheBestResultAcrossRuns()
    {
        GameManager.Initialize();
        GameManager.SetLevelDetails(4, 2, 30f);
        GameManager.SetLevelDetails(4, 1, 10f);
        GameManager.SetLevelDetails(4, 2, 20f);
        PlayerPrefs.Save();

        LevelData data = new LevelData(4);
        data.Load();
        Assert.Equal(2, data.crystals);
        Assert.Equal(20f, data.time);
        Assert.Contains("\"crystals\":2", PlayerPrefs.GetString(StorageManager.KeyLevelData + 4));
    }
}
