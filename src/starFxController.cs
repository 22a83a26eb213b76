/*
 * Shows a star rating. A coroutine first sets three star renderers to a full or empty material
 * according to the earned amount. It then switches on the star effect objects one at a time, a
 * fixed delay apart. Finish hides all three effects again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class starFxController : MonoBehaviour
{
    public GameObject[] starFX;
    public Renderer[] starRenderer;
    public Material fullStarMat;
    public Material emptyStartMat;
    public int ea;
    private int _currentEa;
    public float delay;
    private float _currentDelay;
    private bool _isEnd;

    public IEnumerator FireStars(int amount)
    {
        _currentDelay = delay;
        _currentEa = 0;
        _isEnd = false;

        for (var j = 0; j < 3; j++) //deactivate and set empty material
        {
            starFX[j].SetActive(false);
            // Stars below the amount get the full material; for example, amount 2 fills stars 0
            // and 1 and leaves star 2 empty.
            starRenderer[j].material = amount > j ? fullStarMat : emptyStartMat;
        }

        while (!_isEnd)
        {
            _currentDelay -= Time.deltaTime;
            if (_currentDelay <= 0)
            {
                // The count of effects lit comes from ea, not amount. For example, with ea 3 and
                // delay 0.5, effects appear at about 0.5, 1.0 and 1.5 seconds, and the loop ends
                // near 2.0 seconds.
                if (_currentEa != ea)
                {
                    _currentDelay = delay;
                    starFX[_currentEa].SetActive(true);
                    _currentEa += 1;
                }
                else
                {
                    _isEnd = true;
                    _currentDelay = delay;
                    _currentEa = 0;
                }
            }

            yield return null;
        }
    }

    internal void Finish()
    {
        for (var j = 0; j < 3; j++)
        {
            starFX[j].SetActive(false);
        }
    }
}
