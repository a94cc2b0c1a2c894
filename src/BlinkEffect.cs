/*
 * Shows the BG image in a given colour, black by default, fading it out over one second before
 * deactivating; the first started instance becomes the static instance.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class BlinkEffect : MonoBehaviour {

	public static BlinkEffect instance;

	public Image BG;

	private void Start () {

		if (instance == null) {
			instance = this;
		}

		gameObject.SetActive (true);
	}

	public void ActivateBlinkEffect( Color? _color = null ) {

		Color colorToPass = _color == null ? Color.black : (Color)_color;

		gameObject.SetActive (true);

		// Stops running tweens without completing them, so a repeated call restarts the fade.
		BG.DOKill(false);
		BG.color = colorToPass;

		BG.DOFade(0f,1f).OnComplete(DisableObj);
	}

	void DisableObj() {
		gameObject.SetActive (false);
	}
}
