/*
 * Stamp row: an id, an image name and an unlock type with one value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class StampElement
{
    public int id;
    public string imageName;
    public StampElement.UnlockType unlockType;
    public enum UnlockType
    {
        ALLWAYS
    }
}
