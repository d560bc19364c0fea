using System;
using UnityEngine;

/// <summary>
/// Class that stores information of a level: number of crystals collected and completion time.
/// </summary>
[Serializable]
public class LevelData
{
    /// <summary>
    /// Only public fields go into the JSON; the id is excluded and picks the storage key.
    /// </summary>
    public int crystals; //Crystals of a level
    public float time; //Completion time of a level

    [NonSerialized]
    private int id; //Id of a level

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="id">The id.</param>
    public LevelData(int id)
    {
        this.id = id;
    }

    /// <summary>
    /// Saves the information of this level object.
    /// </summary>
    public void Save()
    {
        string data = JsonUtility.ToJson(this);
        StorageManager.PlayerPrefsSetString(StorageManager.KeyLevelData + id, data);
        StorageManager.Save();
    }

    /// <summary>
    /// Initializes the information of this level object with the
    /// stored information.
    /// </summary>
    public void Load()
    {
        // A level with nothing saved falls back to the default JSON, and fields missing from the
        // data keep their current values.
        string data = StorageManager.PlayerPrefsGetString(StorageManager.KeyLevelData + id, StorageManager.DefaultLevelData);
        JsonUtility.FromJsonOverwrite(data,this);
    }
    
}
