using UnityEngine;

/// <summary>
/// Opens, hides and looks up panels by key. A panel is made once by the ViewFactory and reused
/// afterwards.
/// </summary>
public class PopupMediator
{
    [Inject]
    public ViewFactory viewFactory { get; set; }

    /// <summary>
    /// The key of the panel opened last; Hall (0) until a panel is opened.
    /// </summary>
    public PanelKeys currentPanelName { get; private set; }

    /// <summary>
    /// Shows the panel on top of the others and returns it; null when it cannot be made.
    /// </summary>
    public Panel OpenPanel(PanelKeys key)
    {
        var panel = GetPanel<Panel>(key);
        if (panel == null)
        {
            panel = viewFactory.CreateView(key) as Panel;
            if (panel == null)
            {
                return null;
            }
        }
        panel.Show();
        panel.transform.SetAsLastSibling();
        currentPanelName = key;
        Debug.LogFormat("[PopupMediator] OpenPanel {0}", key);
        return panel;
    }

    public void HidePanel(PanelKeys key)
    {
        var panel = GetPanel<Panel>(key);
        if (panel != null)
        {
            panel.Hide();
        }
    }

    /// <summary>
    /// The panel made or registered under the key, or null; it is not made here.
    /// </summary>
    public T GetPanel<T>(PanelKeys key) where T : Panel
    {
        return viewFactory.GetView(key) as T;
    }
}
