using UnityEngine;

/// <summary>
/// Color picker tester.
/// Simple script to demonstrate connecting a color picker to a renderer and vice versa.
/// </summary>
public class ColorPickerTester : MonoBehaviour
{
    public Renderer renderer;
    public ColorPicker picker;
    public Color Color = Color.red;

    // Use this for initialization
    void Start()
    {
        // Picker changes are copied into both the material and Color.
        picker.onValueChanged.AddListener(color =>
        {
            renderer.material.color = color;
            Color = color;
        });

        // The renderer takes the picker's colour first; setting CurrentColor then fires the
        // listener, so Color wins and both end up matching.
        renderer.material.color = picker.CurrentColor;
        picker.CurrentColor = Color;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
