using UnityEngine;

/// <summary>
/// Node cell on the board; the highlight setter only records the value and flags a deferred visual
/// update, it never touches the background object directly.
/// </summary>
public class ChessboardNodeView : MonoBehaviour
{
    private bool _highlight = false;

    public bool highlight
    {
        get { return _highlight; }
        set
        {
            _highlight = value;
            _delayedUpdateVisuals = true;
        }
    }

    private GameObject _highlightBg;
    private bool _delayedUpdateVisuals = false;
    public ContactFilter2D collideLayers;

    Collider2D _collider;
    private float _time;

    private void Awake()
    {
        _highlightBg = transform.Find("HighlightBg").gameObject;
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void UpdateVisuals()
    {
        _highlightBg.SetActive(highlight);
    }

    /// <summary>
    /// Shows the background when isHighLight is false and hides it when true, the inverse of
    /// UpdateVisuals.
    /// </summary>
    public void SetHighLight(bool isHighLight)
    {
        _highlightBg.SetActive(!isHighLight);
    }
    
    /// <summary>
    /// Leaving any trigger clears the stored collider and the highlight, which only marks visuals
    /// for a deferred update.
    /// </summary>
    public void OnTriggerExit2D(Collider2D col)
    {
        _collider = null;
        highlight = false;
    }
}
