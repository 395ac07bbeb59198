/*
 * Keeps one audio object that lasts across scenes and has two sources: a looping music source and
 * an effect source for one-shot clips. StartPlayMusic loads a clip either over HTTP with
 * UnityWebRequest or from Resources, and PlayMusic then puts it on the music source. HTTP results
 * reach PlayMusic through Loom.RunOnMainThread. The musicVolume property sets both sources at
 * once, and SetMusicMute only sets it to 0 or 1. Awake publishes the instance through the static
 * Instance property.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(AudioSource))]
public class AudioPlayer : MonoBehaviour
{
    /// <summary>
    /// Assigned in every Awake, so the most recently awoken instance wins; it is null until some
    /// Awake has run.
    /// </summary>
    static AudioPlayer _instance;

    public static AudioPlayer Instance
    {
        get { return _instance; }
    }

    public AudioSource MusicSource; //背景音乐音源
    public AudioSource EffectSource; //游戏音效音源
    public AudioClip bgm;
    public AudioClip success;
    public AudioClip fail;
    public AudioClip Access;
    public AudioClip Clear;
    public AudioClip Reward;
    public AudioClip Knock;

    private LoadCallback _lastCallback;
    private string _lastMusicRes;
    /// <summary>
    /// Holds the last value given to musicVolume and reads 0 until the setter first runs, whatever
    /// the sources' own volumes are.
    /// </summary>
    private float _musicVolume;
    
    public void Awake()
    {
        _instance = this;

        Debug.LogFormat("persistentDataPath: {0}", Application.persistentDataPath);

        // 切换场景时不销毁游戏物体
        DontDestroyOnLoad(gameObject);
    }

    //播放音效的方法
    public void PlayEffect(AudioClip clip)
    {
        // Unassigned clips are skipped without any call to the effect source.
        if (clip != null)
        {
            EffectSource.PlayOneShot(clip);
        }
    }

    /// <summary>
    /// 播放音频文件
    /// </summary>
    /// <param name="audioClipName">音频名称枚举</param>
    public void PlayAudio(AudioClipName audioClipName)
    {
        // Only these four names are mapped to clips; any other value plays nothing.
        switch (audioClipName)
        {
            //成功
            case AudioClipName.Access:
                PlayEffect(Access);
                break;
            //清除
            case AudioClipName.Clear:
                PlayEffect(Clear);
                break;
            //奖励
            case AudioClipName.Reward:
                PlayEffect(Reward);
                break;
            case AudioClipName.Knock:
                PlayEffect(Knock);
                break;
        }
    }

    /// <summary>
    /// 设置背景音乐AudioSource组件mute属性
    /// </summary>
    /// <param name="isMute">true代表静音，false代表放音</param>
    public void SetMusicMute(bool isMute)
    {
        if (isMute)
        {
            // Muting goes through musicVolume, so it silences the effect source too, and unmuting
            // always restores full volume 1 rather than an earlier level.
            musicVolume = 0;
        }
        else
        {
            musicVolume = 1;
        }
    }

    public float musicVolume {
        get {
            return _musicVolume;
        }

        set {
            // The same value goes to both the music and the effect source.
            _musicVolume = value;
            MusicSource.volume = _musicVolume;
            EffectSource.volume = _musicVolume;
        }
    }

    /// <summary>
    /// A location starting with HTTP_PREFIX is fetched over the network; any other location is
    /// treated as a Resources path. Playback starts when loading completes: at once for Resources,
    /// later for HTTP.
    /// </summary>
    public void StartPlayMusic(String res) {
        _lastMusicRes = res;
        LoadAudioClipFromLocation(res, PlayMusic);
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public void PlayMusic(AudioClip audioClip) {
        // A null clip logs a warning and returns, so the music already playing keeps going.
        if (audioClip == null) {
            Debug.LogWarning("Play Music audioClip null");
        }

        if (audioClip == null) {
            return;
        }

        var ms = MusicSource;
        if (ms.isPlaying) {
            ms.Stop();
        }

        // Loop is set on every call, so background music repeats until StopMusic or the next
        // PlayMusic.
        ms.loop = true;
        ms.clip = audioClip;
        ms.Play();
    }

    /// <summary>
    /// 停止播放背景音乐
    /// </summary>
    public void StopMusic()
    {
        if (MusicSource.isPlaying)
        {
            MusicSource.Stop();
        }
    }

    /// <summary>
    /// Coroutine loader; StartPlayMusic uses LoadAudioClipFromLocation instead, so this runs only if started
    /// elsewhere.
    /// </summary>
    IEnumerator LoadAudioClip(String res, LoadCallback callback) {
        var uri = res;
        Debug.LogFormat("Load Resource uri. {0}", uri);
        // The response is always decoded as MPEG, whatever the file extension.
        var request = UnityWebRequestMultimedia.GetAudioClip(uri, AudioType.MPEG);

        yield return request.SendWebRequest();

        if (request.isNetworkError || request.isHttpError) {
            Debug.LogErrorFormat("Load Resource Network Error. {0}", request.error);
            // The callback gets null on network and HTTP errors; callers must accept a null clip.
            callback.Invoke(null);
        } else {
            var song = DownloadHandlerAudioClip.GetContent(request);
            callback.Invoke(song);
        }
        // The request is disposed only after the callback has run.
        request.Dispose();
    }

    private void LoadAudioClipFromLocation(String location, LoadCallback onLoadCompleted) {
        Debug.LogFormat("Load Resource location. {0}", location);
        // The prefix check is case-sensitive and exact.
        if (location.StartsWith(SongResourceLoader.HTTP_PREFIX)) {
            var operation = UnityWebRequestMultimedia.GetAudioClip(location, AudioType.MPEG);
            // Completion is handled by this class's onLoadCompleted method, which plays the result
            // through PlayMusic.
            operation.SendWebRequest().completed += this.onLoadCompleted;
        } else {
            // Resources.Load takes paths without extensions, so the part after the last dot is
            // cut: "Audio/Commons/bgm.mp3" becomes "Audio/Commons/bgm".
            var index = location.LastIndexOf(".", StringComparison.Ordinal);
            if (index > -1) {
                location = location.Substring(0, index);
            }

            var audio = Resources.Load<AudioClip>(location);

            // Runs synchronously, before StartPlayMusic returns; a path with no asset loads null,
            // and PlayMusic then only logs a warning.
            onLoadCompleted.Invoke(audio);
        }
    }

    private void onLoadCompleted(AsyncOperation operation) {
        // The cast holds because this handler is attached only to the operation returned by
        // SendWebRequest.
        var request = ((UnityWebRequestAsyncOperation) operation).webRequest;
        if (request.isNetworkError || request.isHttpError) {
            Debug.LogErrorFormat("Load Resource Network Error. {0}", request.error);
            // Passing null makes PlayMusic log a warning and keep the current music.
            PlayMusic(null);
        } else {
            var song = DownloadHandlerAudioClip.GetContent(request);
            // The clip is taken out before the Dispose below, and playback is queued to run on the
            // main thread.
            Loom.RunOnMainThread(() => {
                PlayMusic(song);
            });
        }
        // The clip is taken out above, so the request and its download handler can go.
        request.Dispose();
    }
}
