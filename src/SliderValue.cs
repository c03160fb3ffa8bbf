/*
 * Writes a value with two decimals into a Text label, starting from the attached Slider's value in
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderValue : MonoBehaviour
{
    [SerializeField]
    Text text;

    private void Awake()
    {
        SetValue(GetComponent<Slider>().value);
    }

    public void SetValue(float value)
    {
        text.text = value.ToString("0.00");
    }
}
