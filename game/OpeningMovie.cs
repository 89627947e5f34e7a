/*
 * The opening movie of the logo scene: a video player from Resources ("Movie/OpeningMovie");
 * loadedClip tells when it is ready, Play shows it on the UI camera, and OnPlayEnd runs when it
 * has played through (at once when there is no movie).
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Video;

public class OpeningMovie : MonoBehaviour
{
    const string MOVIE_PATH = "Movie/OpeningMovie";

    public bool loadedClip { get; private set; }
    public bool looping;
    public Action OnPlayEnd;

    VideoPlayer m_VideoPlayer;

    public static OpeningMovie Create()
    {
        return new GameObject("OpeningMovie").AddComponent<OpeningMovie>();
    }

    void Awake()
    {
        GameObject prefab = Resources.Load<GameObject>(MOVIE_PATH);
        if (prefab != null)
        {
            GameObject obj = Instantiate(prefab);
            obj.transform.SetParent(transform, false);
            m_VideoPlayer = obj.GetComponent<VideoPlayer>();
        }
        loadedClip = true;
    }

    public void Play()
    {
        StartCoroutine(PlayTask());
    }

    IEnumerator PlayTask()
    {
        if (m_VideoPlayer != null)
        {
            m_VideoPlayer.isLooping = looping;
            m_VideoPlayer.targetCamera = UGUI.CanvasManager.instance.uiCamera;
            m_VideoPlayer.Play();
            yield return null;
            while (m_VideoPlayer != null && m_VideoPlayer.isPlaying)
            {
                yield return null;
            }
        }
        if (OnPlayEnd != null)
        {
            OnPlayEnd();
        }
    }
}
