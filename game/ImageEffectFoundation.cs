/*
 * Base of the full-screen image effects on the main camera (sepia, swirl). A subclass names its
 * shader; the base makes the effect's material from it, runs a value from one number to another
 * over a time (SetAnim / CalcAnim / GetAnimState / IsAnimFinish), lets the subclass write its
 * values into the material (RenderImageEffect) and draws the screen through it. SetBegin puts an
 * effect on the main camera (or reuses the one there) and sets it up; SetFinish removes it.
 */
using System;
using UnityEngine;

public abstract class ImageEffectFoundation : MonoBehaviour
{
    protected abstract string ShaderPath { get; }

    protected Material EffectMaterial { get; private set; }

    float m_AnimTime;
    float m_AnimElapsed;
    float m_AnimFrom;
    float m_AnimTo;

    protected bool IsAnimFinish { get; private set; } = true;

    protected abstract void AwakeImageEffect();

    protected abstract void RenderImageEffect();

    protected virtual void Awake()
    {
        Shader shader = Resources.Load<Shader>(ShaderPath);
        EffectMaterial = new Material(shader != null ? shader : Shader.Find(ShaderPath));
        AwakeImageEffect();
    }

    protected virtual void OnDestroy()
    {
        if (EffectMaterial != null)
        {
            Destroy(EffectMaterial);
        }
    }

    /// <summary>Runs the value from from to to during time seconds.</summary>
    protected void SetAnim(float time, float from, float to)
    {
        m_AnimTime = time;
        m_AnimElapsed = 0f;
        m_AnimFrom = from;
        m_AnimTo = to;
        IsAnimFinish = false;
    }

    /// <summary>Advances the value by the frame time.</summary>
    protected void CalcAnim()
    {
        if (IsAnimFinish)
        {
            return;
        }
        m_AnimElapsed += Time.deltaTime;
        if (m_AnimElapsed >= m_AnimTime)
        {
            m_AnimElapsed = m_AnimTime;
            IsAnimFinish = true;
        }
    }

    protected float GetAnimState()
    {
        float rate = m_AnimTime > 0f ? m_AnimElapsed / m_AnimTime : 1f;
        return Mathf.Lerp(m_AnimFrom, m_AnimTo, rate);
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        RenderImageEffect();
        Graphics.Blit(source, destination, EffectMaterial);
    }

    /// <summary>Puts effect T on the main camera (reusing one already there) and sets it up.</summary>
    protected static void SetBegin<T>(Action<T> setup) where T : ImageEffectFoundation
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return;
        }
        T effect = cam.GetComponent<T>();
        if (effect == null)
        {
            effect = cam.gameObject.AddComponent<T>();
        }
        setup(effect);
    }

    /// <summary>Removes effect T from the main camera.</summary>
    protected static void SetFinish<T>() where T : ImageEffectFoundation
    {
        Camera cam = Camera.main;
        T effect = cam != null ? cam.GetComponent<T>() : null;
        if (effect != null)
        {
            Destroy(effect);
        }
    }
}
