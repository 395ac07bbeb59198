using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

/// <summary>
/// Service locator over the root context's injection binder, for code that is not injected itself.
/// The root context is the first one constructed (AppContext).
/// </summary>
public static class StrangeIocUtils
{
    private static MVCSContext context
    {
        get { return (MVCSContext)Context.firstContext; }
    }

    public static T GetInstance<T>()
    {
        return context.injectionBinder.GetInstance<T>();
    }

    public static T GetInstance<T>(object name)
    {
        return context.injectionBinder.GetInstance<T>(name);
    }

    /// <summary>
    /// The context-wide dispatcher, the same one mediators and commands get as dispatcher.
    /// </summary>
    public static IEventDispatcher GetContextDispatcher()
    {
        return GetInstance<IEventDispatcher>(ContextKeys.CONTEXT_DISPATCHER);
    }
}
