/*
 * One facility row: its name titles the farm windows and the harvest bag window, beside cost,
 * type, description, the rental day range and whether it is always open.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildRoomFacilityElement
{
    public GuildRoomFarmLevelUpElement GetLevelUpTableInExp(int a0) {  return default; }
    public GuildRoomFarmLevelUpElement GetLevelUpTableInLevel(int a0) {  return default; }
    public int cost;
    public string description;
    public bool is_permanent_open;
    public int max_rental_day;
    public int min_rental_day;
    public string name;
    public int type;
}
