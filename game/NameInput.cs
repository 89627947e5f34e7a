/*
 * Keeps an NGUI name field within its maxChars limit and truncates the text whenever it is
 * submitted or changed.
 */
using UnityEngine;

/// <summary>
/// キャラサイト入力テキスト
/// </summary>
public class NameInput : MonoBehaviour
{
    [SerializeField] private UIInput m_nameInput;

	private void Awake()
	{
		m_nameInput.onSubmit = (string m) =>
		{ 
			CheckTextLegth ();

		}; 
	}

    // 入力文字変更イベント
    private void OnInputChanged()
    {
        CheckTextLegth ();
    }

    private void CheckTextLegth()
    {
        // The limit is compared against EastAsianWidth.GetStringByte's measure of the text, not
        // its plain character count.
        if (EastAsianWidth.GetStringByte(m_nameInput.text) > m_nameInput.maxChars)
        {
            // 表示されている文字列が規定以上ならば表示文字が最大文字数以上でも最大文字数分までを表示する (AnchorTextWindowに移植)
            if (m_nameInput.text.Length > m_nameInput.maxChars)
            {
                // When the character count itself is over the limit, the text is cut to maxChars
                // characters. Otherwise EastAsianWidth.Substring trims it to the limit.
                m_nameInput.text = m_nameInput.text.Substring(0, m_nameInput.maxChars);
            } else {
                m_nameInput.text = EastAsianWidth.Substring(0, m_nameInput.maxChars, m_nameInput.text);
			}
        }
    }
} // class NameInput
