/*
 * Defines prefix constants for song locations and a request type that carries a loaded AudioClip.
 * AudioPlayer checks HTTP_PREFIX to decide whether a location is fetched over the network.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class SongResourceRequest : AsyncOperation {
    public AudioClip audioClip;
}

public class SongResourceLoader {
    // respath://xxxx.mp3
    public const string RESOURCE_PREFIX = "respath://";

    // persistentpath://xxxx.mp3
    public const string PERSISTENT_PREFIX = "persistentpath://";

    // http://host.example/xxxx.mp3
    public const string HTTP_PREFIX = "http://";

    public void GetResource(string location) {
        var isResources = location.StartsWith(RESOURCE_PREFIX);
    }
}

class LocalResourceLoader {
    public void GetResource(string location) {
        var audioClip = Resources.Load(location);
    }
}
