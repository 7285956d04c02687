/*
 * An empty MonoBehaviour whose component does nothing on its object.
 */
using UnityEngine;

public class Tutorials : MonoBehaviour
{
}
