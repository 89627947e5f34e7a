/*
 * Plain data row for one job: the job panels name each button after id, label it with name and
 * show descript beside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class JobElement
{
    public AvatarDisplay basicAvatarDisplayMan;
    public AvatarDisplay basicAvatarDisplayWoman;
    public int defAttackSkillNo;
    public string descript;
    public int formerJobId;
    public int id;
    public int jobRank;
    public string name;
    public string shortname;
    public byte weaponCategory;
}
