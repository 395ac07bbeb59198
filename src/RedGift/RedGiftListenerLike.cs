using System;

namespace RedGift {
    /// <summary>
    /// The game's hook into the red gift flow: it decides whether the accept panel may pop up and
    /// what must happen (e.g. a rewarded ad) before a packet is opened.
    /// </summary>
    public interface RedGiftListenerLike {
        bool PreShowAccept(ScRedGiftQuestState state);

        void OnAcceptQuest(Action onSuccess);
    }
}
