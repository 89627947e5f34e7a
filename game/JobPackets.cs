/*
 * Job packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks the server to change to job job_no; the answer comes back as JobChangeRespons, both tagged
/// JOB_CHANGE.
/// </summary>
public class JobChangeRequest : RequestPacket<JobChangeRespons>
{
    public override PacketType packetType { get { return PacketType.JOB_CHANGE; } }
    public int job_no;

    /// <summary>
    /// Private, so code outside this class must build the request through the constructor that
    /// takes job_no.
    /// </summary>
    private JobChangeRequest()
    {
    }

    public JobChangeRequest(int job_no)
    {
        this.job_no = job_no;
    }
}

/// <summary>
/// Answer to a job change, carrying the server's result and a takeOff integer.
/// </summary>
public class JobChangeRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.JOB_CHANGE; } }
    public ServerApiResult result;
    public int takeOff;
}

/// <summary>
/// Sends a job number together with a master skill item number under JOB_MODIFY; only a result
/// comes back.
/// </summary>
public class JobModifyRequest : RequestPacket<JobModifyResponse>
{
    public override PacketType packetType { get { return PacketType.JOB_MODIFY; } }
    public int job_no;
    public int master_skillitem_no;

    /// <summary>
    /// Private, so code outside this class must pass both numbers through the public constructor.
    /// </summary>
    private JobModifyRequest()
    {
    }

    public JobModifyRequest(int job_no, int master_skillitem_no)
    {
        this.job_no = job_no;
        this.master_skillitem_no = master_skillitem_no;
    }
}

public class JobModifyResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.JOB_MODIFY; } }
    public ServerApiResult result;
}

/// <summary>
/// Has no fields: the packet type alone makes the request, and its public parameterless constructor
/// is the only one.
/// </summary>
public class JobStrageRequest : RequestPacket<JobStrageRespons>
{
    public override PacketType packetType { get { return PacketType.JOB_STRAGE; } }

    public JobStrageRequest()
    {
    }
}

public class JobStrageRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.JOB_STRAGE; } }
    /// <summary>
    /// One JobStrageInfo for each entry in the server's answer.
    /// </summary>
    public JobStrageRespons.JobStrageInfo[] infoS;

    /// <summary>
    /// Per job: its number, its experience, its master skill item number and whether its skills are
    /// complete.
    /// </summary>
    public class JobStrageInfo
    {
        public bool is_skill_complete;
        public int job_exp;
        public int job_no;
        public int master_skillitem_no;
    }
}
