using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SysmotionElement
{
    public AnimationClip animClip;
    public string motion_name;
    public string motion_type;
    public int sex_no;
    public int voiceStartTime;
    public string voiceType;
    public byte weapon_category;
    /// <summary>Gets the element's motion clip (kept once loaded) and hands it to dst, before the coroutine returns.</summary>
    public Coroutine GetAnimationClip(System.Action<AnimationClip> dst)
    {
        return CommonUtilBase.StartCoroutine(LoadAnimationClip(dst));
    }

    System.Collections.IEnumerator LoadAnimationClip(System.Action<AnimationClip> dst)
    {
        if (animClip == null)
        {
            var clips = GlobalResources.GLOBAL_RESOURCES.motionAnimClip;
            if (!clips.TryGetValue(motion_name, out animClip))
            {
                // loaded at once: a caller such as SheatheMotionPlay reads the clip right after asking for it
                animClip = Resources.Load<AnimationClip>("Motion/" + motion_name);
                if (animClip != null) clips[motion_name] = animClip;
            }
        }
        if (dst != null) dst(animClip);
        yield break;
    }
}
