/*
 * Scales this object with the camera's orthographic size each frame, e.g. size 15 gives scale 1.5.
 */
using UnityEngine;

public class CheckBackground : MonoBehaviour
{
    [SerializeField]
    private Transform ThisTransform;
    [SerializeField]
    private Camera MainCamera;

    private void Start()
    {
        
    }

    private void Update ()
    {
        ThisTransform.localScale = Vector3.one * MainCamera.orthographicSize /10;
    }
}
