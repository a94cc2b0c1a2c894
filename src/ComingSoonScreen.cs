/*
 * Shows a brief screen that hides itself one second after being enabled and then requests a
 * cross-promotion display.
 */
using UnityEngine;

public class ComingSoonScreen : MonoBehaviour
{
	public static ComingSoonScreen instance;

	private void Start()
	{
		if (instance == null)
		{
			instance = this;
		}
		gameObject.SetActive(false);
	}

	public void EnableScreen(bool _isEnable)
	{
		gameObject.SetActive(_isEnable);
		if (_isEnable)
		{
			Invoke("DeactivateObj", 1f);
		}
	}

	private void DeactivateObj()
	{
		EnableScreen(_isEnable: false);
		VoodooSauce.ShowCrossPromo(null, null);
	}
}
