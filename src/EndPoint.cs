using UnityEngine;

/// <summary>
/// Marks the end of a route.
/// </summary>
public class EndPoint : MonoBehaviour
{
}
