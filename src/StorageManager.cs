/*
 * Typed helpers over PlayerPrefs, plus the keys and defaults the game stores. Types that
 * PlayerPrefs lacks are mapped onto its int and string slots: booleans as 0 or 1, enums as their
 * int value, and dates as the string form of their binary value. Setters only change stored
 * values; Save writes them out, as CanvasComplete does after storing the level.
 */
using System;
using UnityEngine;

public class StorageManager {
    // Keys
    public static readonly string KeySound = "Sound";
    public static readonly string KeyMusic = "Music";
    public static readonly string KeyGraphics = "Graphics";
    public static readonly string KeyLaunched = "Launched";
    public static readonly string KeyRated = "Rated";
    public static readonly string KeyFacebookLiked = "FacebookLiked";
    public static readonly string KeyTwitterFollowed = "TwitterFollowed";
    public static readonly string KeyGooglePlused = "GooglePlused";
    public static readonly string KeyMenuLoaded = "KeyMenuLoaded";
    public static readonly string KeyLevelsCompleted = "LevelsCompleted";
    public static readonly string KeyLevel = "Level";
    public static readonly string KeyBonusCrystals = "BonusCrystals";
    public static readonly string KeyLevelData = "LevelData";

    // Default keys
    public static readonly int DefaultSound = 3;
    public static readonly int DefaultMusic = 2;
    public static readonly int DefaultGraphics = 0;
    public static readonly bool DefaultLaunched = false;
    public static readonly bool DefaultRated = false;
    public static readonly bool DefaultFacebookLiked = false;
    public static readonly bool DefaultTwitterFollowed = false;
    public static readonly bool DefaultGooglePlused = false;
    public static readonly int DefaultMenuLoaded = 0;
    public static readonly int DefaultLevelsCompleted = 0;
    public static readonly int DefaultLevel = 0;
    public static readonly int DefaultBonusCrystals = 0;
    /// <summary>
    /// Default for a level entry: a JSON object with zero crystals and zero time.
    /// </summary>
    public static readonly string DefaultLevelData = "{\"crystals\":0,\"time\":0}";

    /// <summary>
    /// PlayerPrefs setters change values in memory, and this call writes them out.
    /// </summary>
    public static void Save() {
        PlayerPrefs.Save(); }

    // <summary>Get a date from the storage</summary>
    public static DateTime PlayerPrefsGetDateTime(string key, DateTime defaultValue) {
        string sDateTime = PlayerPrefs.GetString(key, string.Empty);
        // An empty or missing entry yields defaultValue. Any other text must parse as a 64-bit
        // integer, or Int64.Parse throws.
        return string.IsNullOrEmpty(sDateTime) ? defaultValue : DateTime.FromBinary(Int64.Parse(sDateTime)); }

    // <summary>Set a date in the storage</summary>
    public static void PlayerPrefsSetDateTime(string key, DateTime value) {
        // ToBinary keeps the DateTime kind along with its ticks, and FromBinary restores both.
        PlayerPrefs.SetString(key, value.ToBinary().ToString()); }

    // <summary>Get a enum from the storage</summary>
    public static T PlayerPrefsGetEnum<T>(string key, T defaultValue) {
        // The double cast unboxes through object, which works only for enums whose underlying type
        // is int; any other enum throws InvalidCastException.
        return (T) (object) PlayerPrefs.GetInt(key, (int) (object) defaultValue); }

    // <summary>Set a enum in the storage</summary>
    public static void PlayerPrefsSetEnum<T>(string key, T value) {
        PlayerPrefs.SetInt(key, (int) (object) value); }

    // <summary>Get a boolean from the storage</summary>
    public static bool PlayerPrefsGetBool(string key, bool defaultValue) {
        // Only a stored 1 reads as true; any other integer reads as false.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1; }

    // <summary>Set a boolean in the storage</summary>
    public static void PlayerPrefsSetBool(string key, bool value) {
        PlayerPrefs.SetInt(key, value ? 1 : 0); }

    // <summary>Get an integer from the storage</summary>
    public static int PlayerPrefsGetInt(string key, int defaultValue) {
        return PlayerPrefs.GetInt(key, defaultValue); }

    // <summary>Set an integer in the storage</summary>
    public static void PlayerPrefsSetInt(string key, int value) {
        PlayerPrefs.SetInt(key, value); }

    // <summary>Get a float from the storage</summary>
    public static float PlayerPrefsGetFloat(string key, float defaultValue) {
        return PlayerPrefs.GetFloat(key, defaultValue); }

    // <summary>Set a float in the storage</summary>
    public static void PlayerPrefsSetFloat(string key, float value) {
        PlayerPrefs.SetFloat(key, value); }

    // <summary>Get a string from the storage</summary>
    public static string PlayerPrefsGetString(string key, string defaultValue) {
        return PlayerPrefs.GetString(key, defaultValue); }

    // <summary>Set a string in the storage</summary>
    public static void PlayerPrefsSetString(string key, string value) {
        PlayerPrefs.SetString(key, value); }
}
