/*
 * A field-player controller for the character-select screen, with empty per-frame updates.
 */
using UnityEngine;

public class CharacterSelectPlayer : FieldPlayerController
{
    protected override void Start()
    {
        Init();
        if (shadowObj)
        {
            shadowObj.transform.localPosition = Vector3.zero;
        }
    }
    void Update()
    {
    }
    void FixedUpdate(){
    }

    /// <summary>
    /// Sheathes, then draws, then flags the weapon sheathed and plays the standby motion.
    /// </summary>
    public void ChangeSheatheState()
    {
        SheatheWeapon(true);
        SheatheWeapon(false);
        isSheathe = true;
        isSheathMotion = false;
        AnimPlayWrapper(GetSysMotion(ActionAnimationType.Standby));
    }
}
