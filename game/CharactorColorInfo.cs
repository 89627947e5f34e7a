/*
 * One colour table row, giving an id and a name to a UnityEngine colour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharactorColorInfo
{
    public UnityEngine.Color color;
    public int id;
    public string name;
}
