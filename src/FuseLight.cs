/*
 * Removes its own object 1.2 seconds after it starts, leaving the effect briefly visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FuseLight : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(WaitToDestroy());
    }

    private IEnumerator WaitToDestroy()
    {
        yield return new WaitForSeconds(1.2f);
        Destroy(this.gameObject);
    }
}
