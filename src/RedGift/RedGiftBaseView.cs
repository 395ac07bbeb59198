/*
 * Base for every red gift view, giving Show and Hide that toggle the GameObject, announce the
 * change on the injected dispatcher and then call a hook that subclasses override.
 */
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;

namespace RedGift
{
    public class RedGiftBaseView : View
    {
        [Inject]
        public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher eventDispatcher { get; set; }

        /// <summary>
        /// The object is activated before ViewShow is dispatched, so listeners see the view active;
        /// OnOpen runs last.
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);
            eventDispatcher.Dispatch(RedGiftEvents.ViewShow, this);
            OnOpen();
        }

        protected virtual void OnOpen()
        {
        }

        /// <summary>
        /// Deactivation happens before ViewClosing is sent, then OnClose runs.
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
            eventDispatcher.Dispatch(RedGiftEvents.ViewClosing, this);
            OnClose();
        }


        protected virtual void OnClose()
        {
        }
    }
}
