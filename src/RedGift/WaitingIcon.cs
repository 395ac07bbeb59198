/*
 * Small icon shown while a quest is still pending; tapping it asks for the accept view. The
 * mediator shows it and starts or stops its animation from quest state events.
 */
using UnityEngine;
using UnityEngine.UI;
using v2;

namespace RedGift
{
    public class WaitingIcon : RedGiftBaseView
    {
        public Animation Animation;
        public Button Button;

        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
        public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher contextDispatcher { get; set; }

        public void Init()
        {
            // The request goes to the context dispatcher, where the mediator opens the accept view
            // and closes the other views.
            Button.onClick.AddListener(() => { contextDispatcher.Dispatch(RedGiftEvents.AcceptOpenReq); });
            // Starts still; the mediator turns the animation on only for a waiting quest state.
            SetAnimationPlay(false);
        }

        public void SetAnimationPlay(bool value)
        {
            if (value)
            {
                Animation.Play();
            }
            else
            {
                Animation.Stop();
            }
        }
    }
}
