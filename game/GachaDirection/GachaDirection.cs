/*
 * Shared pieces of the gacha drawing: the sorting orders of its layers and the keys of the
 * effects, sounds and timings that its resource table holds for each rarity. A card whose shown
 * rarity (dispRare) is below its real one (rare) gets the reversal effects.
 */
using UnityEngine;

namespace GachaDirection
{
    public static class GachaDirection
    {
        const string EffectRoot = "Effect/Gacha/";

        /// <summary>Draws every renderer under obj at the given sorting order.</summary>
        public static void SetSortingOrder(GameObject obj, int order)
        {
            foreach (Renderer renderer in obj.GetComponentsInChildren<Renderer>(true))
            {
                renderer.sortingOrder = order;
            }
        }

        /// <summary>Gives obj its own canvas, drawn at the given sorting order.</summary>
        public static void SetCanvasSortingOrder(GameObject obj, int order)
        {
            Canvas canvas = obj.GetComponent<Canvas>();
            if (canvas == null)
            {
                canvas = obj.AddComponent<Canvas>();
            }
            canvas.overrideSorting = true;
            canvas.sortingOrder = order;
        }

        public static string GetBacksideEffectPath(int rare)
        {
            return EffectRoot + "CardBack_" + rare;
        }

        public static string GetReversalBacksideEffectPath(int rare)
        {
            return EffectRoot + "CardBackReversal_" + rare;
        }

        public static string GetOpenEffectPath(int rare, int dispRare)
        {
            return EffectRoot + (rare != dispRare ? "CardOpenReversal_" : "CardOpen_") + rare;
        }

        public static string GetOpenSE(int rare, int dispRare)
        {
            return EffectRoot + (rare != dispRare ? "OpenSEReversal_" : "OpenSE_") + rare;
        }

        public static string GetFlashEffectPath(int rare, int dispRare)
        {
            return EffectRoot + (rare != dispRare ? "FlashReversal_" : "Flash_") + rare;
        }

        /// <summary>How long the effect plays: its longest animation clip, else defaultTime.</summary>
        public static float GetEventTime(GameObject effect, float defaultTime)
        {
            if (effect == null)
            {
                return defaultTime;
            }
            float time = 0f;
            foreach (Animation anim in effect.GetComponentsInChildren<Animation>(true))
            {
                foreach (AnimationState state in anim)
                {
                    if (state.clip != null && state.clip.length > time)
                    {
                        time = state.clip.length;
                    }
                }
            }
            return time > 0f ? time : defaultTime;
        }
    }
}
