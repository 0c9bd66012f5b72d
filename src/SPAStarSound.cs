/*
 * Plays one sound clip once, when the object first starts.
 */
using UnityEngine;

public class SPAStarSound : MonoBehaviour
{
    void Start()
    {
        CCSound.Play("1.05");
    }
}
