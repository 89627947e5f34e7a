/*
 * Shows or hides a row's selection number and shifts the row right by m_indent_space while
 * selected, returning it to local x 0 otherwise.
 */
using UnityEngine;

public class BarNameIndent : MonoBehaviour
{
    /// <summary>インデントするスペース</summary>
    [SerializeField]
    private float m_indent_space;
    /// <summary>番号を表すラベル</summary>
    [SerializeField]
    private UILabel m_index_label;

    public void SetIndentEnabled(bool is_enabled)
    {
        m_index_label.gameObject.SetActive(is_enabled);
        transform.SetLocalPosX(is_enabled ? m_indent_space : 0f);
    }

    public void SetIndexText(int index)
    {
        m_index_label.text = index.ToString();
    }
}
