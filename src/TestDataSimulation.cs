using UnityEngine;
using UnityEngine.UI;

public class TestDataSimulation : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void changeLevel(InputField myChenge)
    {
        // int.Parse throws FormatException on empty or non-numeric input, so the debug field must
        // hold a whole number.
        Main.level= int.Parse(myChenge.text);
    }

    public void changebubbles(InputField myChenge)
    {
        // double.Parse uses the current culture, so the decimal separator expected depends on the
        // device locale.
        Main.bubbles = double.Parse(myChenge.text);
    }
}
