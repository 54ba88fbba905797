/*
 * Sends custom analytics events for level progress. Each level method clears one shared static
 * dictionary, stores a single index in it and posts the named event with it as parameters; game
 * over and the level funnel send events without parameters.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class MyAnalytics : MonoBehaviour
{

    /// <summary>
    /// Reused by every call, so each event carries only the entry its caller just wrote.
    /// </summary>
    static Dictionary<string, object> dict = new Dictionary<string, object>();

    public static void SetLevelFunnel(int level)
    {
        // Level 3 becomes an event named "Level3", one distinct event name per level.
        _SetLevelFunnel("Level" + level);
    }
    public static void LevelStart(int level)
    {
        dict.Clear();
        dict["level_index"] = level;
        _LevelStart();
    }
    public static void LevelFail(int level)
    {
        dict.Clear();
        dict["level_index"] = level;
        _LevelFail();
    }
    public static void LevelComplete(int level)
    {
        dict.Clear();
        dict["level_index"] = level;
        _LevelComplete();
    }
    public static void LevelQuit(int level)
    {
        dict.Clear();
        dict["level_index"] = level;
        _LevelQuit();
    }
    public static void LevelUp(int level)
    {
        dict.Clear();
        // Uses the key new_level_index, unlike the level_index key of the other level events.
        dict["new_level_index"] = level;
        _LevelUp();
    }
    public static void GameOver()
    {
        _GameOver();
    }

    static void _LevelStart()
    {
        Analytics.CustomEvent("level_start", dict);
    }
    static void _LevelFail()  
    {
        Analytics.CustomEvent("level_fail", dict);
    }
    static void _LevelComplete()
    {
        Analytics.CustomEvent("level_complete", dict);
    }
    static void _LevelQuit()
    {
        Analytics.CustomEvent("level_quit", dict);
    }
    static void _LevelUp()
    {
        Analytics.CustomEvent("level_up", dict);
    }
    static void _GameOver()
    {
        Analytics.CustomEvent("game_over");
    }
    static void _SetLevelFunnel(string level)
    {
        Analytics.CustomEvent(level);
    }
}
