using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Test harness that wires three buttons to the wheel.
/// </summary>
public class WheelBase : MonoBehaviour
{

    public Wheel wheel;
    public Button btn_generate, btn_spin, btn_clear;
    // Start is called before the first frame update
    void Start()
    {
        btn_spin.onClick.AddListener(spinClicked);
        btn_generate.onClick.AddListener(generateClicked);
        btn_clear.onClick.AddListener(clearClicked);
    }

    // Update is called once per frame
    void Update()
    {

    }


    void generateClicked()
    {
        wheel.generate();
    }
    void spinClicked()
    {
        // Always targets the prize whose text is "5". If the wheel has none, the previous selected
        // value is reused.
        wheel.spinTo(5);
    }
    void clearClicked()
    {
        wheel.clear();
    }
}
