/*
 * One row of the sheathe table; sheath_datas has one entry per GameConstants.ST_BONE_TYPE value,
 * in order, filled after loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SheatheSettingsElement
{
    public SheatheSettingsElement.SheatheData[] sheath_datas;
    public class SheatheData
    {
        public Vector3 set_position;
        public UnityEngine.Vector3 set_rotation;
        public float set_start_time;
        public string storage_name;
    }
}
