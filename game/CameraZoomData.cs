/*
 * A table of CameraZoomElement rows; find delegates to FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CameraZoomData : DatTable<CameraZoomElement>
{
    public CameraZoomElement find(object a0) { return FindRow(a0); }
}
