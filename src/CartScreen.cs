/*
 * Starts hidden and registers the first instance; EnableScreen shows it, and the back button hides
 * it and re-enables the menu.
 */
using UnityEngine;

public class CartScreen : MonoBehaviour
{
	public static CartScreen instance;

	private void Start()
	{
		if (instance == null)
		{
			instance = this;
		}
		gameObject.SetActive(false);
	}

	public void EnableScreen()
	{
		gameObject.SetActive(true);
	}

	public void BackBtnClick()
	{
		gameObject.SetActive(false);
		Menu.instance.EnableObj(_isEnable: true);
	}
}
