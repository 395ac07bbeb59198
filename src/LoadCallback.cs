/*
 * Callback that receives an audio clip once it has been loaded.
 */
using UnityEngine;

public delegate void LoadCallback(AudioClip audioClip);
