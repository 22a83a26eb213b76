/*
 * Shows frame rate on a Text component, averaged over each 0.5 second interval and coloured red
 * below 10, yellow below 30, otherwise green.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDFPS : MonoBehaviour {
    public float updateInterval = 0.5f;

    private float accum;
    private int frames;
    private float timeleft;
    private Text text;

    private void Start() {
        text = GetComponent<Text>();
        timeleft = updateInterval;
        // A value of -1 makes Unity use the platform's default frame rate instead of a fixed cap.
        Application.targetFrameRate = -1;
    }

    private void Update() {
        timeleft -= Time.deltaTime;
        // Each frame adds its own frame rate, scaled by timeScale, and the total is divided by the
        // frame count. For example, 30 frames at 1/60 s with timeScale 1 use up the 0.5 s interval
        // and give 1800/30 = 60 FPS.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
        if (timeleft <= 0.0d) {
            var fps = accum / frames;
            var format = System.String.Format("{0:F2} FPS", fps);
            text.text = format;

            if (fps < 10) {
                text.material.color = Color.red;
            } else if (fps < 30) {
                text.material.color = Color.yellow;
            } else {
                text.material.color = Color.green;
            }
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }

}
