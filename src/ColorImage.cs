using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Color image.
/// This script is used to update the colour of the target image component according to
/// the selected colour.
/// </summary>
[RequireComponent(typeof(Image))]
public class ColorImage : MonoBehaviour
{
    #region Public Properties

    /// <summary>
    /// The reference to the color picker. When the picker's colour changes, this image's colour will be updated accordingly.
    /// </summary>
    public ColorPicker picker;

    #endregion

    #region Private Variables

    // Target image
    private Image image;

    #endregion

    #region Class Lifecycle

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
        image = GetComponent<Image>();

        // Listens from Awake so the image updates from the picker's first change.
        picker.onValueChanged.AddListener(ColorChanged);	
	}

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
        // Removed on destroy so the picker does not keep calling a destroyed image.
        picker.onValueChanged.RemoveListener(ColorChanged);
    }

    #endregion

    #region Private Methods

    //This sets the image color, thus updating the UI on any change in the ColorPicker
    private void ColorChanged(Color newColor)
    {
        image.color = newColor;
    }

    #endregion
}
