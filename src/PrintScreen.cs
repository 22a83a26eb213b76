/*
 * Stays alive across scene loads and, on each Space press, saves a screenshot under a folder named
 * by prefix and a size label picked from screen width, unless fullFileName overrides the path.
 */
using UnityEngine;

public class PrintScreen : MonoBehaviour
{
    public string prefix = "TELDAVIA";
    public string fullFileName = "";
    public int counter = 0;
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Capture();
        }

    }

    void Capture()
    {
        counter++;
        string size = Screen.width + "x" + Screen.height;
        string prettySize = "12.9";
        // Width 2208 gives 5.5, 2688 gives 6.5, any other width keeps 12.9.
        if (Screen.width == 2208)
        {
            prettySize = "5.5";
        }
        if (Screen.width == 2688)
        {
            prettySize = "6.5";
        }

        // Example: a 2688x1242 screen with counter 3 gives {prefix}/6.5/{prefix}_2688x1242_3.png
        // under Docs/AppStore.
        string filename = $"Docs/AppStore/{prefix}/{prettySize}/{prefix}_{size}_{counter}.png";
        if (!string.IsNullOrEmpty(fullFileName))
        {
            // A set fullFileName is reused on every press, so each capture goes to the same path
            // while counter still rises.
            filename = fullFileName;
        }

        Debug.Log(filename);

        ScreenCapture.CaptureScreenshot(filename);
    }
}
