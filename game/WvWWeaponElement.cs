/*
 * One WvW weapon row: boarding emotion id, camera distance and height limits, X and Y rotation
 * speeds and limits, and the weapon skill table id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class WvWWeaponElement
{
    public int boardingEmotionID;
    public float defaultCameraDistance;
    public float maxCameraDistance;
    public int maxCameraHegiht;
    public float minCameraDistance;
    public float minCameraHegiht;
    public float rotateXLowerLimit;
    public float rotateXSpeed;
    public float rotateXUpperLimit;
    public float rotateYLowerLimit;
    public float rotateYSpeed;
    public float rotateYUpperLimit;
    public int weaponSkillTableId;
}
