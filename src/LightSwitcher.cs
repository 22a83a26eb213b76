/*
 * Cross-fades sun and player light by the player's x position between two markers, shaped by a
 * curve, with each light scaled against its starting intensity.
 */
using UnityEngine;
using Teldavia;

public class LightSwitcher : MonoBehaviour
{
    public Transform sunLightOn;
    public Transform sunLightOff;
    public Light playerLight;
    public Light sunLight;
    private float maxSunLight;
    private float maxPlayerLight;

    public AnimationCurve lightAttenuation;
    public Transform player;
    void Start()
    {
        player = PlayerController.instance.transform;
        // Intensities at start become the maxima the curve scales, so they must be set before
        // play.
        maxSunLight = sunLight.intensity;
        maxPlayerLight = playerLight.intensity;

    }

    // Update is called once per frame
    void Update()
    {
        float x = player.position.x;
        float on = sunLightOn.position.x;
        float off = sunLightOff.position.x;
        // Example: off at x=0, on at x=10, player at x=5 gives n=0.5; clamping holds positions
        // past either marker at 0 or 1.
        float n = (x - off) / (on - off);
        n = Mathf.Clamp01(n);
        float intensity = lightAttenuation.Evaluate(n);
        sunLight.intensity = intensity * maxSunLight;
        // The player light always gets the remainder, so the two shares add to one.
        playerLight.intensity = (1 - intensity) * maxPlayerLight;
    }
}
