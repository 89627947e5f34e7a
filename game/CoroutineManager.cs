/*
 * Declares an empty MonoBehaviour; all its behavior comes from the Unity base class.
 */
using UnityEngine;

public class CoroutineManager : MonoBehaviour {}
