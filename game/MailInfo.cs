/*
 * One mail's fields in a struct, so each copy holds its own values; group takes MailGroup values
 * such as GUILD_SEND or FRIEND, which MailMakeWindow2 posts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct MailInfo
{
    public int appended_item_count;
    public int appended_item_no;
    public DateTime create_time;
    public MailGroup group;
    public bool isConverseAttachmentMail;
    public bool is_already_read;
    public bool is_conserve;
    public bool is_failed;
    public long mail_no;
    public string messsage;
    public string player_name;
    public int player_no;
    public bool protected_flg;
    public int src_append_item_no;
    public string title;
}
