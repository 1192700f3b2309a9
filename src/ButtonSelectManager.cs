using UnityEngine;
using UnityEngine.UI;

public class ButtonSelectManager : MonoBehaviour
{
    public Button[] buttons;

    // Start is called before the first frame update
    void Start()
    {
        // Gives keyboard and gamepad navigation a starting point. The array must not be empty.
        buttons[0].Select();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SelectButton(int index)
    {
        buttons[index].Select();
    }
}
