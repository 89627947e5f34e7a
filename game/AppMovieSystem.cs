/*
 * Short explanatory movies of the app that play when something happens for the first time (an
 * achievement, a level, a full bag ...): HandleRequest is told what happened (phenomenon and its
 * value); each phenomenon/value pair is taken once per device (PlayerPrefs "AppMovie_<p>_<v>"), and
 * the pending ones are kept in order for the movie window to show.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppMovieSystem
{
    static AppMovieSystem s_Instance;

    public static AppMovieSystem GetInstance()
    {
        if (s_Instance == null)
        {
            s_Instance = new AppMovieSystem();
        }
        return s_Instance;
    }

    /// <summary>Requests not shown yet, oldest first.</summary>
    public readonly Queue<KeyValuePair<MovieSystem.Phenomenon, int>> pending = new Queue<KeyValuePair<MovieSystem.Phenomenon, int>>();

    public void HandleRequest(MovieSystem.Phenomenon phenomenon, int value)
    {
        string key = "AppMovie_" + (int)phenomenon + "_" + value;
        if (PlayerPrefs.GetInt(key, 0) != 0)
        {
            return;
        }
        PlayerPrefs.SetInt(key, 1);
        pending.Enqueue(new KeyValuePair<MovieSystem.Phenomenon, int>(phenomenon, value));
    }
}
