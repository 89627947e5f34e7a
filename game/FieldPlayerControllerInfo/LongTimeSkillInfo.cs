/*
 * Plain value record pairing a skill element id with an end time and a world position.
 */
using UnityEngine;

namespace FieldPlayerControllerInfo
{
    public struct LongTimeSkillInfo
    {
        public int skillElemId;
        public float endTime;   
        public Vector3 pos;
    }
}
