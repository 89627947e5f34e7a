/*
 * Camera settings holder: GetPlayerRunSpeed returns 0 for any argument, and dispose does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class FixedCameraSettingsData
{
    public float GetPlayerRunSpeed(int a0) {  return default; }
    public void dispose() {  }
}
