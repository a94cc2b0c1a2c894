// Stand-in for the HSV colour picker plug-in's ColorPicker component: the current colour and the
// event it raises when the colour is set (ColorImage, ColorPickerTester, CreativeTestApp).
using UnityEngine;

public class ColorPicker : MonoBehaviour
{
	[SerializeField] Color mColor = Color.red;

	public ColorChangedEvent onValueChanged = new ColorChangedEvent();

	public Color CurrentColor
	{
		get { return mColor; }
		set
		{
			mColor = value;
			onValueChanged.Invoke(mColor);
		}
	}
}
