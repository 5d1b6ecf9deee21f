using UnityEngine;

/// <summary>
/// The body's animator; Arrow tells an upper from a lower body hit by these two colliders.
/// </summary>
public class PngAnimator : MonoBehaviour
{
    public Collider upperBody;
    public Collider lowerBody;
}
