/*
 * Sets the slider's x scale from a percentage, so 100 is full width and 0 collapses it.
 */
using UnityEngine;

public class HpBar : MonoBehaviour
{
    [SerializeField] GameObject sliderObj;

    public void UpdateBar(float percentage) 
    {
        sliderObj.transform.localScale = new Vector3(percentage / 100, 1, 1);
    }
}
