/*
 * Component with empty Start and Update that adds no behaviour.
 */
using UnityEngine;

public class CSCameraMoveTag : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
