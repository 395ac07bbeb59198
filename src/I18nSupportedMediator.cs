using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base for mediators whose labels show localised strings. Bound labels get their message at
/// once and, with LocaleChangedSupport on, again whenever the locale setting changes.
/// </summary>
public abstract class I18nSupportedMediator : EventMediator
{
    [Inject]
    public MessageSourceAccessor messageSourceAccessor { get; set; }

    private readonly Dictionary<Text, string> _labelCodes = new Dictionary<Text, string>();
    private bool _localeChangedSupport;

    /// <summary>
    /// On: listens for NotificationType.Setting_LocaleChanged on the context dispatcher.
    /// </summary>
    public bool LocaleChangedSupport
    {
        set
        {
            if (value == _localeChangedSupport)
            {
                return;
            }
            _localeChangedSupport = value;
            if (value)
            {
                dispatcher.AddListener(NotificationType.Setting_LocaleChanged, OnLocaleChangedEvent);
            }
            else
            {
                dispatcher.RemoveListener(NotificationType.Setting_LocaleChanged, OnLocaleChangedEvent);
            }
        }
    }

    protected void BindLabelText(Text label, string code)
    {
        _labelCodes[label] = code;
        label.text = getString(code);
    }

    protected void BindLabelText(Button button, string code)
    {
        BindLabelText(button.GetComponentInChildren<Text>(), code);
    }

    protected void BindLabelText(GameObject go, string code)
    {
        BindLabelText(go.GetComponent<Text>(), code);
    }

    protected string getString(string code)
    {
        return messageSourceAccessor.GetMessage(code);
    }

    private void OnLocaleChangedEvent(IEvent evt)
    {
        OnLocaleChanged((string)evt.data);
    }

    /// <summary>
    /// Refreshes every bound label in the new locale.
    /// </summary>
    protected virtual void OnLocaleChanged(string locale)
    {
        foreach (var pair in _labelCodes)
        {
            pair.Key.text = getString(pair.Value);
        }
    }

    public override void OnRemove()
    {
        LocaleChangedSupport = false;
    }
}
