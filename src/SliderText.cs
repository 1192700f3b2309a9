using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class SliderText : MonoBehaviour
{
    public Text text;
    public string unit = "%";
    public int multipliar = 1;
    public uint decimalPoint;
    Slider slider;

    // Start is called before the first frame update
    void Start()
    {
        slider = GetComponent<Slider>();
        // The format string sets the fixed decimal count: value 0.5, multipliar 100 and
        // decimalPoint 0 give "50%".
        text.text = ((slider.value *multipliar).ToString("F" + decimalPoint)) + unit;

    }

    // Update is called once per frame
    void Update()
    {
        text.text = ((slider.value * multipliar).ToString("F" + decimalPoint)) + unit;
    }
}
