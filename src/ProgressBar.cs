using UnityEngine;

/// <summary>
/// A horizontal bar: value 0..1 scales the fill's width from its pivot.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    public Transform fill;

    private float _value;

    public float value
    {
        get { return _value; }
        set
        {
            _value = Mathf.Clamp01(value);
            if (fill != null)
            {
                fill.localScale = new Vector3(_value, 1, 1);
            }
        }
    }
}
