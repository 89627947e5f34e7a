/*
 * A table of CameraShakeElement rows; find delegates to FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CameraShakeData : DatTable<CameraShakeElement>
{
    public CameraShakeElement find(object a0) { return FindRow(a0); }
}
