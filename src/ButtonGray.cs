/*
 * Switches a button's image between a gray material and its default look.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonGray : MonoBehaviour
{
    public Button _btn;
    public Material grayMaterial;

    public void SetGray(bool isGray)
    {
        if(isGray)
        {
            _btn.image.material = grayMaterial;
        }
        else
        {
            Debug.LogError(_btn.gameObject.name);
            // Null makes the image fall back to its default material.
            _btn.image.material = null;
        }
    }
}
