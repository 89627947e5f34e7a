/*
 * The effect at a character's feet (dust or splash while it walks on the ground): it is set up
 * for characters that show it, follows the character's position at ground height each update,
 * and is removed with the character.
 */
using UnityEngine;

namespace Effect
{
    public class LowerBodyEffectController
    {
        const string EFFECT_PATH = "effect/LowerBodyEffect";

        bool m_Enable;
        bool m_IsOwn;
        GameObject m_Effect;

        /// <summary>enable: the character shows the effect; isOwn: it is the own player.</summary>
        public void Setting(bool enable, bool isOwn)
        {
            m_Enable = enable;
            m_IsOwn = isOwn;
        }

        public void Update(FieldPlayerController owner, float groundY)
        {
            if (!m_Enable || owner == null)
            {
                return;
            }
            if (m_Effect == null)
            {
                GameObject prefab = Resources.Load<GameObject>(EFFECT_PATH);
                if (prefab == null)
                {
                    m_Enable = false;
                    return;
                }
                m_Effect = Object.Instantiate(prefab);
            }
            Vector3 pos = owner.transform.position;
            m_Effect.transform.position = new Vector3(pos.x, groundY, pos.z);
        }

        public void Dispose()
        {
            if (m_Effect != null)
            {
                Object.Destroy(m_Effect);
                m_Effect = null;
            }
            m_Enable = false;
        }
    }
}
