/*
 * The game's holder of the crash report service: the component whose presence marks that crash
 * reports are set up for this run.
 */
using UnityEngine;

public class SmartBeatService : MonoBehaviour
{
}
