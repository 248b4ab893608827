/*
 * Animates a loading text that cycles through three, zero, one and two dots every quarter second
 * of real time, unaffected by time scale. It stops once the component is no longer active and
 * enabled.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PulsingDots : MonoBehaviour
{
    [SerializeField]
    private Text text;

    private void Start()
    {
        StartCoroutine(UpdateOnTimer(0.25f));
    }

    private IEnumerator UpdateOnTimer(float t)
    {
        int n = 3;
        while (isActiveAndEnabled)
        {
            yield return new WaitForSecondsRealtime(t);
            text.text = new string(Enumerable.Repeat('.', n).ToArray());
            n = (n + 1) % 4;
        }
    }
}
