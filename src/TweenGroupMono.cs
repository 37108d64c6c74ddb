/*
 * Forwards Play calls on this component to its assigned TweenGroup.
 */
using UnityEngine;

public class TweenGroupMono : MonoBehaviour
{
    public TweenGroup group;

    public void Play()
    {
        group.Play();
    }
}
