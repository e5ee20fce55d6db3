/*
 * Temporarily swaps the material of each renderer under this object to blinkMaterial and back.
 * Start records every child renderer with its material at that moment in two parallel lists. Blink
 * starts one Blinker coroutine at a time, which alternates BlinkOn and BlinkOff each interval and
 * finally restores the recorded materials by index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MaterialBlinker : MonoBehaviour
{
    public Material blinkMaterial;
	
    /// <summary>
    /// Counts toggles, not on/off pairs: with 3 the sequence is on, off, on, then the cleanup after
    /// the loop turns it off. That takes three intervals, about 1 second at the default interval.
    /// </summary>
    public int blinkCount = 3;
    public float blinkIntervalSeconds = 0.33333334f;

 	private bool _isBlinking;

    private readonly List<Renderer> _rendererList = new List<Renderer>();
    /// <summary>
    /// Holds the material of the _rendererList entry with the same index; BlinkOff relies on the
    /// two lists staying aligned.
    /// </summary>
    private readonly List<Material> _matList = new List<Material>();

    private void Start()
    {
        BridaFen.Assert.True(blinkMaterial != null, string.Format("{0} can't blink: material is not set", name));
        BridaFen.Assert.True(blinkCount > 0, string.Format("{0} won't blink: count is zero", name));

        var rendererArray = new List<Renderer>(GetComponentsInChildren<Renderer>());
        foreach(var renderer in rendererArray)
        {
            _rendererList.Add(renderer);
            _matList.Add(renderer.material);
        }

        BridaFen.Assert.True(_rendererList.Count == _matList.Count, string.Format("{0} renderer count != material count?!", name));
    }

    public void Blink()
    {
        // A call made while a blink is running is ignored, not queued.
        if (!_isBlinking)
        {
            StartCoroutine(Blinker());
        }
    }

    IEnumerator Blinker()
    {
        _isBlinking = true;

        var counter = 0;
        var isBlinkOn = false;

        // Stops early if blinkMaterial is cleared mid-blink; the cleanup below still restores the
        // recorded materials.
        while (counter < blinkCount && blinkMaterial != null)
        {
            counter++;

            isBlinkOn = !isBlinkOn;
            if (isBlinkOn)
            {
                BlinkOn();
            }
            else
            {
                BlinkOff();
            }

            yield return new WaitForSeconds(blinkIntervalSeconds);
        }

        // An odd number of toggles leaves the blink on, so it is turned off here before the flag
        // clears.
        if (isBlinkOn)
        {
            BlinkOff();
        }

        _isBlinking = false;
    }

    void BlinkOn()
    {
        if (blinkMaterial == null)
            return;

        foreach(var renderer in _rendererList)
        {
            if(renderer != null)
            {
                renderer.material = blinkMaterial;
            }
        }
    }

    void BlinkOff()
    {
        for(var i = 0; i < _rendererList.Count; i++)
        {
            var renderer = _rendererList[i];
            if(renderer != null)
            {
                renderer.material = _matList[i];
            }
        }
    }
}
