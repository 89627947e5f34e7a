/*
 * One preview's camera: position, rotation, orthographic flag with view size, and dolly in and out
 * limits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PreviewSettingElement
{
    public float DollyInLimit;
    public float DollyOutLimit;
    public void PreviewSetting(object a0) {  }
    public UnityEngine.Vector3 camera_position;
    public UnityEngine.Vector3 camera_rotation;
    public bool is_orthographic;
    public float view_size;
}
