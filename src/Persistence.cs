/*
 * Thin static wrapper over Unity PlayerPrefs, with keys for one-time guide and first-entry flags.
 */
using UnityEngine;

public static class Persistence
{
    //是否第一次提取当前card
    public const string KEY_CARD_BTN_GUIDE = "key_card_btn_guide";
    //是否第一次进入匹配
    public const string KEY_MATCH_BTN_GUIDE = "key_match_btn_guide";
    //第一次进入战场
    public const string KEY_FIRST_ENTER_BATTLE = "key_first_enter_battle";
    public const string KEY_FIRST_EDIT_CARDS = "key_first_edit_cards";

    public static void Set(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }
    public static void Set(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }
    public static void Set(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }
    public static int GetInt(string key)
    {
        // Missing keys read as PlayerPrefs defaults: 0, 0f or an empty string. HasKey is the way
        // to tell a stored zero from an absent key.
        return PlayerPrefs.GetInt(key);
    }
    public static float GetFloat(string key)
    {
        return PlayerPrefs.GetFloat(key);
    }
    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(key);
    }
    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }
}
