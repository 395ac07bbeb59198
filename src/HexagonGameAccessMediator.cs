/*
 * Registers the game access panel under PanelKeys.GameAccess and runs its Init once the mediator
 * is registered.
 */
using UnityEngine;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;

public class HexagonGameAccessMediator : BasedMediator
{
    [Inject]
    public HexagonGameAccessPanel view { set; get; }
    
    
    public override void OnRegister()
    {
        AddView(PanelKeys.GameAccess, view);
        view.Init();
    }
}
