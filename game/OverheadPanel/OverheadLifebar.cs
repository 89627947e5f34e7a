/*
 * Finds or makes its Name, Guild and HpFill children, fills the labels from owner, and scales
 * HpFill along x to the HP rate. Init runs on first use from SetVisible or UpdateHpRate when its
 * parts are still missing, so a later Init call only refreshes the texts and the bar. With no
 * owner set, the guild text is empty, the name keeps its old text and the bar stays full.
 */
using UnityEngine;
using UnityEngine.UI;

namespace OverheadPanel
{
    /// <summary>
    /// The name, guild name and HP bar of an overhead panel; the bar's fill is scaled to the
    /// owner's HP rate (stHpRate, 0 to 100).
    /// </summary>
    public class OverheadLifebar : MonoBehaviour
    {
        [HideInInspector]
        public FieldPlayerController owner;

        Text m_NameLabel;
        Text m_GuildLabel;
        RectTransform m_HpFill;

        /// <summary>
        /// Returns the child called name with a T on it. A missing child is created with a
        /// RectTransform, so asking for RectTransform then finds the one just made.
        /// </summary>
        T Part<T>(string name) where T : Component
        {
            Transform child = transform.Find(name);
            if (child == null)
            {
                child = new GameObject(name, typeof(RectTransform)).transform;
                child.SetParent(transform, false);
            }
            return child.GetComponent<T>() ?? child.gameObject.AddComponent<T>();
        }

        public void Init()
        {
            m_NameLabel = Part<Text>("Name");
            m_GuildLabel = Part<Text>("Guild");
            m_HpFill = Part<RectTransform>("HpFill");
            if (owner != null && owner.fieldPlayer != null)
            {
                m_NameLabel.text = owner.fieldPlayer.playerName;
            }
            m_GuildLabel.text = owner != null ? owner.guildName : string.Empty;
            UpdateHpRate();
        }

        public void SetVisible(bool visible)
        {
            if (m_NameLabel == null)
            {
                Init();
            }
            m_NameLabel.gameObject.SetActive(visible);
            m_GuildLabel.gameObject.SetActive(visible && !string.IsNullOrEmpty(m_GuildLabel.text));
        }

        public void UpdateHpRate()
        {
            if (m_HpFill == null)
            {
                Init();
            }
            // stHpRate counts in percent: 45 gives an x scale of 0.45, values above 100 clamp to 1
            // and values below 0 clamp to 0.
            float rate = owner != null ? Mathf.Clamp01(owner.stHpRate / 100f) : 1f;
            m_HpFill.localScale = new Vector3(rate, 1f, 1f);
        }
    }
}
