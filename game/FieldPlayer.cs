/*
 * Identity of a character on the field (the own player, another player, a monster, an NPC):
 * number, name, kind, team, seat, guild and alliance, height, and a link to its controller. It
 * also fades the character: SetAlpha hands the alpha to UpdateAlphaTask, which by default sets
 * the alpha of the renderers' material colours (copies made on the first change, released by
 * TerminateMaterialController).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FieldPlayer : MonoBehaviour
{
    public int playerNo;
    public string playerName = string.Empty;
    public GameConstants.PlayerType playerType;
    public GameConstants.TeamType teamType;
    /// <summary>The seat, kept by its controller (FieldPlayerController.seatId, which the managers set).</summary>
    public SeatNo SeatId
    {
        get { return FieldPlayerCtrl != null ? FieldPlayerCtrl.seatId : m_SeatId; }
        set { if (FieldPlayerCtrl != null) FieldPlayerCtrl.seatId = value; else m_SeatId = value; }
    }
    SeatNo m_SeatId;
    public int guildNo;
    public int alliNo;
    /// <summary>Height of the character, for labels and effects above it.</summary>
    public float tall = 2f;
    /// <summary>Set to send the next collision to the server even when it would be skipped.</summary>
    public bool force_send_collision;

    /// <summary>Applies an alpha (and the shader to draw it with, null for the current one).</summary>
    public Action<float, Shader> UpdateAlphaTask;

    public float alpha { get; private set; } = 1f;

    public FieldPlayerController FieldPlayerCtrl { get; private set; }

    readonly List<Material> m_Materials = new List<Material>();

    void Awake()
    {
        UpdateAlphaTask = ApplyAlphaToMaterials;
        FieldPlayerCtrl = GetComponent<FieldPlayerController>();
    }

    /// <summary>The own player.</summary>
    public void Init(PlayerController player)
    {
        FieldPlayerCtrl = player;
        playerType = GameConstants.PlayerType.ME;
        teamType = GameConstants.TeamType.GOOD;
    }

    public void Init(GameConstants.PlayerType type, GameConstants.TeamType team)
    {
        if (FieldPlayerCtrl == null)
        {
            FieldPlayerCtrl = GetComponent<FieldPlayerController>();
        }
        playerType = type;
        teamType = team;
    }

    public void SetAlpha(float value)
    {
        alpha = Mathf.Clamp01(value);
        if (UpdateAlphaTask != null)
        {
            UpdateAlphaTask(alpha, null);
        }
    }

    void ApplyAlphaToMaterials(float value, Shader shader)
    {
        if (m_Materials.Count == 0)
        {
            foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
            {
                m_Materials.AddRange(r.materials);
            }
        }
        foreach (Material mat in m_Materials)
        {
            if (mat == null)
            {
                continue;
            }
            if (shader != null)
            {
                mat.shader = shader;
            }
            Color c = mat.color;
            c.a = value;
            mat.color = c;
        }
    }

    /// <summary>Releases the material copies made for fading.</summary>
    public void TerminateMaterialController()
    {
        foreach (Material mat in m_Materials)
        {
            if (mat != null)
            {
                Destroy(mat);
            }
        }
        m_Materials.Clear();
    }
}
