/*
 * Base mediator that gives subclasses an AddView helper for registering their view in the injected
 * ViewRegistry under a key.
 */
using strange.extensions.mediation.impl;

public class BasedMediator : EventMediator {
    [Inject]
    public ViewRegistry viewRegistry {get;set;}

    protected void AddView(object name, View view) {
        viewRegistry.AddView(name, view);
    }
}
