/*
 * Plays the background music each time the hall is entered, listening on the context dispatcher
 * from its post-construct step.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

public class SoundController
{

    /// <summary>
    /// Read from AudioPlayer.Instance on every use rather than kept.
    /// </summary>
    AudioPlayer _audioPlayer { get { return AudioPlayer.Instance; } }

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }

    [PostConstruct]
    public void Initialize()
    {
        dispatcher.AddListener(NotificationType.HallEntered, OnHallEntered);
    }

    private void OnHallEntered()
    {
        _audioPlayer.PlayMusic(_audioPlayer.bgm);
    }
}
