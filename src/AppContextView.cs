using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;

/// <summary>
/// Entry point. MANUAL_LAUNCH holds off startup until the explicit Launch call.
/// </summary>
public class AppContextView : ContextView
{
    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        context = new AppContext(this, ContextStartupFlags.MANUAL_LAUNCH);
        context.Launch();
    }
}
