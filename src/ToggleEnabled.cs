using UnityEngine;

/// <summary>
/// Makes a button reachable by clicks or not: NGUI only delivers clicks to enabled colliders.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class ToggleEnabled : MonoBehaviour
{
    public void Enable()
    {
        GetComponent<Collider>().enabled = true;
    }

    public void Disable()
    {
        GetComponent<Collider>().enabled = false;
    }
}
