/*
 * Checks that saved progress and typed PlayerPrefs values survive a save and an engine reset. It
 * also checks that LevelData keeps the best result and loads partial JSON over its fields.
 */
using System;
using UnityEngine;
using Xunit;

public class StorageTests : GameTest
{
    [Fact]
    public void Job17_SavedProgressKeepsTheBestResultAcrossRuns()
    {
        GameManager.Initialize();
        GameManager.SetLevelDetails(4, 2, 30f);
        // Fewer crystals are ignored, while the same 2 crystals in a faster time replace the 30
        // seconds.
        GameManager.SetLevelDetails(4, 1, 10f);
        GameManager.SetLevelDetails(4, 2, 20f);
        PlayerPrefs.Save();

        // A fresh LevelData reads the saved JSON, so this proves the best result was stored.
        LevelData data = new LevelData(4);
        data.Load();
        Assert.Equal(2, data.crystals);
        Assert.Equal(20f, data.time);
        Assert.Contains("\"crystals\":2", PlayerPrefs.GetString(StorageManager.KeyLevelData + 4));
    }

    [Fact]
    public void Storage_DateEnumAndBoolRoundTripAcrossRuns()
    {
        DateTime date = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc), other = date.AddDays(1);
        // Missing keys return the given defaults.
        Assert.Equal(other, StorageManager.PlayerPrefsGetDateTime("Date", other));
        Assert.Equal(SwipeDir.Up, StorageManager.PlayerPrefsGetEnum("Dir", SwipeDir.Up));
        Assert.True(StorageManager.PlayerPrefsGetBool("Flag", true));
        StorageManager.PlayerPrefsSetDateTime("Date", date);
        StorageManager.PlayerPrefsSetEnum("Dir", SwipeDir.Down);
        StorageManager.PlayerPrefsSetBool("Flag", false);
        StorageManager.Save();
        // The reset drops in-memory state, so the reads that follow come from saved storage, and
        // the date keeps its UTC kind.
        Engine.Reset();

        DateTime read = StorageManager.PlayerPrefsGetDateTime("Date", other);
        Assert.Equal((date, DateTimeKind.Utc), (read, read.Kind));
        Assert.Equal(SwipeDir.Down, StorageManager.PlayerPrefsGetEnum("Dir", SwipeDir.Up));
        Assert.False(StorageManager.PlayerPrefsGetBool("Flag", true));
    }

    [Fact]
    public void LevelData_LoadKeepsFieldsMissingFromTheJson()
    {
        PlayerPrefs.SetString(StorageManager.KeyLevelData + 7, "{\"crystals\":2}");
        LevelData partial = new LevelData(7) { time = 9f }, empty = new LevelData(8) { crystals = 3, time = 5f };
        // Only fields present in the JSON are overwritten, so time 9 survives.
        partial.Load();
        empty.Load();
        Assert.Equal((2, 9f), (partial.crystals, partial.time));
        // With no stored string, both fields end up 0 rather than keeping 3 and 5.
        Assert.Equal((0, 0f), (empty.crystals, empty.time));
    }
}
