/*
 * Shows frames per second in a text element, recomputed every frequency seconds by an endless
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class FPSCounter : MonoBehaviour {
    public Text FPSText;
    public float frequency = 0.25f;
    public int FramesPerSec { get; protected set; }

    // Use this for initialization
    void Start () {
        StartCoroutine (FPS ());
    }

    private IEnumerator FPS () {
        for (;;) {
            // Capture frame-per-second
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            // The wait uses scaled time, while the span is measured with realtimeSinceStartup.
            yield return new WaitForSeconds (frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            // Display it
            FramesPerSec = Mathf.RoundToInt (frameCount / timeSpan);
            FPSText.text = "" + FramesPerSec;
        }
    }
}
