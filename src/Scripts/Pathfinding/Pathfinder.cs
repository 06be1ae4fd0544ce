using UnityEngine;

/// <summary>
/// The track's path finder; the karts only hold it
/// </summary>
public class Pathfinder : MonoBehaviour
{
}
