/*
 * A row of the UserRaidData table, holding portal_pos, reward_pos and reward_rot.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UserRaidElement
{
    public int portal_pos;
    public UnityEngine.Vector3 reward_pos;
    public int reward_rot;
}
