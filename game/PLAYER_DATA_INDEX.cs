/// <summary>The chat settings page's texts in the option manager's texts (OptionWindowManager.m_TextDict), keyed by
/// OptionWindowManager.TEXT_KEY.</summary>
public enum PLAYER_DATA_INDEX
{
    CHAT_LOG_SETTING_ALPHA_TEXT = (int)OptionWindowManager.TEXT_KEY.CH_ALPHA,
    CHAT_LOG_SETTING_CHARA_SIZE_BUTTON_BIG = (int)OptionWindowManager.TEXT_KEY.LARGE,
    CHAT_LOG_SETTING_CHARA_SIZE_BUTTON_MIDDLE = (int)OptionWindowManager.TEXT_KEY.MIDDLE,
    CHAT_LOG_SETTING_CHARA_SIZE_BUTTON_SMALL = (int)OptionWindowManager.TEXT_KEY.SMALL,
    CHAT_LOG_SETTING_CHARA_SIZE_TEXT = (int)OptionWindowManager.TEXT_KEY.C_SIZE_TYPE,
    CHAT_LOG_SETTING_TITLE = (int)OptionWindowManager.TEXT_KEY.CHAT_SET_TITLE
}
