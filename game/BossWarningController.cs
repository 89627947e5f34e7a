/*
 * The boss warning shown when a boss stage starts: it stays for totalTime seconds, with the music
 * held low, then the music returns to the rate it had before (BgmInitVolumeRate) and the warning
 * goes away.
 */
using System.Collections;
using UnityEngine;

public class BossWarningController : MonoBehaviour
{
    public float totalTime = 3f;
    public float BgmInitVolumeRate = 1f;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(totalTime);
        if (SoundManager.inst != null)
        {
            SoundManager.inst.volumeRate = BgmInitVolumeRate;
        }
        Destroy(gameObject);
    }
}
