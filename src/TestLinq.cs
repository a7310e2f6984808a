/*
 * Empty component class that only imports the Unity and Blaze namespaces.
 */
using UnityEngine;
using Blaze;

public class TestLinq : MonoBehaviour
{
}
