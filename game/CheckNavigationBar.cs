/*
 * Receiver of the device's navigation bar notices, added to the plug-in receiver object at start.
 * The notices come from the device's plug-in, which a desktop run has none of; nothing of it is
 * called from the game's own code.
 */
using UnityEngine;

public class CheckNavigationBar : MonoBehaviour
{
}
