/*
 * Scene root that builds the red gift context as soon as the object wakes.
 */
using strange.extensions.context.impl;

namespace RedGift
{
    public class RedGiftContextView : ContextView
    {
        void Awake()
        {
            context = new RedGiftContext(this);
        }
    }
}
