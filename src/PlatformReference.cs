/*
 * Holds a reference to a ZoiTileScript so that it can be reached from this object.
 */
using UnityEngine;

public class PlatformReference : MonoBehaviour
{
    public ZoiTileScript reference;
}
