/*
 * One owned pet; PetSellConfirmMenu sends its pet_uid, and PetChooseMenu shows pet_no and st_lv.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct PetData
{
    public bool lock_flg;
    public int pet_no;
    public long pet_uid;
    public int st_exp;
    public int st_lv;
    public int taking_character_no;
    public int taking_mode;
}
