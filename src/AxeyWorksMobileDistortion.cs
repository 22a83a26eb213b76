/*
 * Each frame, moves the x and y wave values of the _WaveAndDistance material vector in opposite
 * directions. The step is random and scaled by the vector's w component.
 */
using UnityEngine;

public class AxeyWorksMobileDistortion : MonoBehaviour {

    Material Material;

    void Start()
    {
        // The material accessor returns this renderer's own material instance, so other objects
        // are not changed.
        Material = GetComponent<Renderer>().material;
    }

    void Update()
    {
        Vector4 waveAndDistance = Material.GetVector("_WaveAndDistance");
        float distanceFromPlayer = waveAndDistance.w;

        float moveValue = Time.deltaTime * 0.1f * distanceFromPlayer * Random.value;
        waveAndDistance.x += moveValue; waveAndDistance.y -= moveValue; 

        Material.SetVector("_WaveAndDistance", waveAndDistance);
    }
}
