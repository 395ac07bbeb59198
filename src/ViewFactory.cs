using System;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Keeps the panel definitions (key to view type and prefab) and the panels already made. A panel
/// is built from its prefab under UIRoot the first time it is asked for.
/// </summary>
public class ViewFactory : ViewRegistry
{
    private class ViewDef
    {
        /// <summary>
        /// A Resources path (ViewCfg) or a prefab GameObject (HexagonSetup.viewDefinitions).
        /// </summary>
        public object prefabOrLocation;
    }

    private readonly Dictionary<object, ViewDef> _viewDefs = new Dictionary<object, ViewDef>();
    private readonly Dictionary<object, object> _views = new Dictionary<object, object>();

    /// <summary>
    /// Mediators register their view here, so a panel made elsewhere is found by its key too.
    /// </summary>
    public void AddView(object name, object view)
    {
        _views[name] = view;
    }

    /// <summary>
    /// A later definition for the same key replaces the earlier one.
    /// </summary>
    public void AddViewDef(object name, Type type, object prefabOrLocation)
    {
        _viewDefs[name] = new ViewDef { prefabOrLocation = prefabOrLocation };
    }

    public object GetView(object name)
    {
        object view;
        _views.TryGetValue(name, out view);
        return view;
    }

    /// <summary>
    /// Instantiates the panel's prefab under UIRoot, named like the prefab (HexagonGamePanel is
    /// looked up by that name), and returns the view it carries. Returns null when
    /// the key has no definition or the prefab is missing.
    /// </summary>
    public View CreateView(object name)
    {
        ViewDef def;
        if (!_viewDefs.TryGetValue(name, out def))
        {
            Debug.LogErrorFormat("[ViewFactory] No view definition for {0}", name);
            return null;
        }
        var prefab = def.prefabOrLocation as GameObject;
        if (prefab == null && def.prefabOrLocation is string)
        {
            prefab = Resources.Load((string)def.prefabOrLocation, typeof(GameObject)) as GameObject;
        }
        if (prefab == null)
        {
            Debug.LogErrorFormat("[ViewFactory] Prefab not found for {0}: {1}", name, def.prefabOrLocation);
            return null;
        }
        var go = Object.Instantiate(prefab, GameObject.Find("UIRoot").transform);
        go.name = prefab.name;
        var view = go.GetComponent<View>();
        _views[name] = view;
        return view;
    }
}
