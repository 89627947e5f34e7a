// Stand-in for the MediaPlayerCtrl movie plug-in: no decoding, picture or sound. Load makes the movie
// ready on the next frame (OnReady), Play plays it, and with no frames to show it ends on the frame
// after (OnEnd). Stop returns to the stopped state, UnLoad forgets the movie; the volume is kept.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }
    public enum MEDIAPLAYER_ERROR { MEDIA_ERROR_NOT_VALID_FOR_PROGRESSIVE_PLAYBACK = 200, MEDIA_ERROR_IO = -1004, MEDIA_ERROR_MALFORMED = -1007, MEDIA_ERROR_TIMED_OUT = -110, MEDIA_ERROR_UNSUPPORTED = -1010, MEDIA_ERROR_SERVER_DIED = 100, MEDIA_ERROR_UNKNOWN = 1 }

    public delegate void VideoEnd();
    public delegate void VideoReady();
    public delegate void VideoError(MEDIAPLAYER_ERROR errorCode, MEDIAPLAYER_ERROR errorCodeExtra);

    public VideoReady OnReady;
    public VideoEnd OnEnd;
    public VideoError OnVideoError;

    /// <summary>Folder where downloaded movies are kept.</summary>
    public string saveFileRoot;
    string fileName;

    MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
    bool loading;

    public float Volume { get; private set; } = 1f;

    public MEDIAPLAYER_STATE GetCurrentState() { return state; }

    public void Load(string fileName)
    {
        this.fileName = fileName;
        state = MEDIAPLAYER_STATE.NOT_READY;
        loading = true;
    }

    public void Play()
    {
        if (state == MEDIAPLAYER_STATE.READY || state == MEDIAPLAYER_STATE.PAUSED || state == MEDIAPLAYER_STATE.STOPPED || state == MEDIAPLAYER_STATE.END)
            state = MEDIAPLAYER_STATE.PLAYING;
    }

    public void Stop()
    {
        if (state == MEDIAPLAYER_STATE.PLAYING || state == MEDIAPLAYER_STATE.PAUSED) state = MEDIAPLAYER_STATE.STOPPED;
    }

    public void UnLoad()
    {
        fileName = null;
        loading = false;
        state = MEDIAPLAYER_STATE.NOT_READY;
    }

    public void SetVolume(float volume) { Volume = volume; }

    void Update()
    {
        if (loading)
        {
            loading = false;
            state = MEDIAPLAYER_STATE.READY;
            if (OnReady != null) OnReady();
        }
        else if (state == MEDIAPLAYER_STATE.PLAYING)
        {
            state = MEDIAPLAYER_STATE.END;
            if (OnEnd != null) OnEnd();
        }
    }
}
