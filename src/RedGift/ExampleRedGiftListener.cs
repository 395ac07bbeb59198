/*
 * Sample listener that allows every quest state to be shown and runs the accept callback at once.
 */
using System;

namespace RedGift
{
    public class ExampleRedGiftListener : RedGiftListenerLike
    {
        private Action _onSuccess;

        public bool PreShowAccept(ScRedGiftQuestState state)
        {
            return true;
        }

        /// <summary>
        /// The callback runs synchronously on the caller's thread; a null onSuccess throws
        /// NullReferenceException.
        /// </summary>
        public void OnAcceptQuest(Action onSuccess)
        {
            onSuccess.Invoke();
        }
    }
}
