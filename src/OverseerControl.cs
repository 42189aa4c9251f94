/*
 * Empty behaviour: Start and Update have no bodies, so it does nothing.
 */
using UnityEngine;

public class OverseerControl : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
