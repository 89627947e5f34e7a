/*
 * Maps the chosen graphics quality preset to detail levels for player, OPC, map, monster and
 * image, and keeps a user-editable custom set in PlayerPrefs. The fixed presets are rebuilt on
 * each read. The custom set is cached in m_CustomElements after its first load and written back as
 * integer enum values, one key per category. CurrentElements is the entry point: it reads
 * SelectQuality and returns the matching preset, the custom set or the default. Custom values pass
 * through GetNormalizationElements on both load and assignment, so most categories keep only
 * certain levels.
 */
using UnityEngine;

public class GraphicsQualityDetailAccess
{
    /// <summary>
    /// Values are stored in PlayerPrefs in their integer form (HIGHEST 0 to LOW 3), so renumbering
    /// or reordering them would change the meaning of settings already saved.
    /// </summary>
    public enum DETAIL_CATEGORY {
        HIGHEST = 0,
        HIGH,
        MIDDLE,
        LOW,
    };

    public struct DetailElements
    {
        /** プレイヤー */
        public DETAIL_CATEGORY player;
        /** OPCキャラ */
        public DETAIL_CATEGORY opc;
        /** マップ */
        public DETAIL_CATEGORY map;
        /** モンスター */
        public DETAIL_CATEGORY monster;
        /** 画像 */
        public DETAIL_CATEGORY image;
    }

    public OptionGraphicSettingWindow.GraphicsQuality SelectQuality
    {
        get;
        set;
    }

    /// <summary>
    /// Marker key, set to 1 once a custom set has been written; the CustomElements getter treats
    /// its absence as the first use and seeds PlayerPrefs with the defaults.
    /// </summary>
    private static readonly string CUSTOM_EXIST = "Exists_GraphicsQualityDetail_Custom"; //有無判定

    private static readonly string PLAYER_KEY = "GraphicQualityDetail_Player"; //プレイヤー
    private static readonly string OPC_KEY = "GraphicQualityDetail_OPC";//OPC
    private static readonly string MAP_KEY = "GraphicQualityDetail_Map"; //マップ
    private static readonly string MONSTER_KEY = "GraphicQualityDetail_Monster"; //モンスター
    private static readonly string IMAGE_KEY = "GraphicQualityDetail_Image"; //画像

    private DetailElements HighestElements
    {
        get
        {
            DetailElements elements;

            elements.player = DETAIL_CATEGORY.HIGHEST;
            elements.opc = DETAIL_CATEGORY.HIGHEST;
            elements.map = DETAIL_CATEGORY.HIGHEST;
            elements.monster = DETAIL_CATEGORY.HIGHEST;
            elements.image = DETAIL_CATEGORY.HIGHEST;
            return elements;
        }
    }

    /// <summary>
    /// Also serves as DefaultElements, so a change here alters the fallback for unmatched presets,
    /// for first-time custom settings and for normalization.
    /// </summary>
    private DetailElements HighElements
    {
        get
        {
            DetailElements elements;

            elements.player = DETAIL_CATEGORY.HIGHEST;
            elements.opc = DETAIL_CATEGORY.HIGH;
            elements.map = DETAIL_CATEGORY.LOW;
            elements.monster = DETAIL_CATEGORY.LOW;
            elements.image = DETAIL_CATEGORY.HIGHEST;
            return elements;
        }
    }

    private DetailElements MiddleElements
    {
        get
        {
            DetailElements elements;

            elements.player = DETAIL_CATEGORY.HIGHEST;
            elements.opc = DETAIL_CATEGORY.MIDDLE;
            elements.map = DETAIL_CATEGORY.LOW;
            elements.monster = DETAIL_CATEGORY.LOW;
            elements.image = DETAIL_CATEGORY.LOW;
            return elements;
        }
    }

    private DetailElements LowElements
    {
        get
        {
            DetailElements elements;

            elements.player = DETAIL_CATEGORY.LOW;
            elements.opc = DETAIL_CATEGORY.LOW;
            elements.map = DETAIL_CATEGORY.LOW;
            elements.monster = DETAIL_CATEGORY.LOW;
            elements.image = DETAIL_CATEGORY.LOW;
            return elements;
        }
    }

    /// <summary>
    /// Customの項目情報を取得あるいは設定する
    /// </summary>
    /// <value>The custom elements.</value>
    /// <remarks>
    /// Customの設定がまだ保存されていなければ、デフォルトの項目情報で初期化して保存する。
    /// </remarks>
    public DetailElements CustomElements
    {
        // Three cases: with no marker yet, the defaults are cached and written together with the
        // marker; with the marker present but nothing cached, the values are read, normalized and
        // cached; otherwise the cached value is returned without touching PlayerPrefs.
        get{
            if(!PlayerPrefs.HasKey(CUSTOM_EXIST))
            { //まだ一度もCustomの設定が保存されていない
                m_CustomElements = DefaultElements;

                PlayerPrefs.SetInt(PLAYER_KEY, (int)m_CustomElements.Value.player);
                PlayerPrefs.SetInt(OPC_KEY, (int)m_CustomElements.Value.opc);
                PlayerPrefs.SetInt(MAP_KEY, (int)m_CustomElements.Value.map);
                PlayerPrefs.SetInt(MONSTER_KEY, (int)m_CustomElements.Value.monster);
                PlayerPrefs.SetInt(IMAGE_KEY, (int)m_CustomElements.Value.image);
                PlayerPrefs.SetInt(CUSTOM_EXIST, 1);
            }else if(!m_CustomElements.HasValue)
            { //Customで最後に設定した結果をPlayerPrefsから取得
                DetailElements fromPrefs;

                // The stored integer is cast without a range check. For every category except opc,
                // values other than HIGHEST and LOW are replaced in GetNormalizationElements. A
                // missing key reads as 0, which is HIGHEST.
                fromPrefs.player = (DETAIL_CATEGORY)PlayerPrefs.GetInt(PLAYER_KEY);
                fromPrefs.opc = (DETAIL_CATEGORY)PlayerPrefs.GetInt(OPC_KEY);
                fromPrefs.map = (DETAIL_CATEGORY)PlayerPrefs.GetInt(MAP_KEY);
                fromPrefs.monster = (DETAIL_CATEGORY)PlayerPrefs.GetInt(MONSTER_KEY);
                fromPrefs.image = (DETAIL_CATEGORY)PlayerPrefs.GetInt(IMAGE_KEY);

                m_CustomElements = GetNormalizationElements(fromPrefs);
                // Nullable Equals compares the wrapped struct field by field, so PlayerPrefs is
                // rewritten only when normalization changed something, e.g. a stored map of MIDDLE
                // becoming LOW.
                if(!m_CustomElements.Equals(fromPrefs))
                {
                    PlayerPrefs.SetInt(PLAYER_KEY, (int)m_CustomElements.Value.player);
                    PlayerPrefs.SetInt(OPC_KEY, (int)m_CustomElements.Value.opc);
                    PlayerPrefs.SetInt(MAP_KEY, (int)m_CustomElements.Value.map);
                    PlayerPrefs.SetInt(MONSTER_KEY, (int)m_CustomElements.Value.monster);
                    PlayerPrefs.SetInt(IMAGE_KEY, (int)m_CustomElements.Value.image);
                }
            }

            return m_CustomElements.Value;
        }
        set{
            // Normalizing first means a request for player MIDDLE is stored as HIGHEST, the
            // default player level.
            DetailElements doSetValue = GetNormalizationElements(value);

            // Reading CustomElements here first loads or seeds the cached value, so assigning a
            // set equal to the current one writes nothing.
            if(!CustomElements.Equals(doSetValue))
            {
                m_CustomElements = doSetValue;

                PlayerPrefs.SetInt(PLAYER_KEY, (int)m_CustomElements.Value.player);
                PlayerPrefs.SetInt(OPC_KEY, (int)m_CustomElements.Value.opc);
                PlayerPrefs.SetInt(MAP_KEY, (int)m_CustomElements.Value.map);
                PlayerPrefs.SetInt(MONSTER_KEY, (int)m_CustomElements.Value.monster);
                PlayerPrefs.SetInt(IMAGE_KEY, (int)m_CustomElements.Value.image);

                if(!PlayerPrefs.HasKey(CUSTOM_EXIST))
                {
                    PlayerPrefs.SetInt(CUSTOM_EXIST, 1);
                }
            }
        }
    }

    /// <summary>
    /// プレイヤー・マップ・モンスター・画像の項目が「最高」でも「ロー」でもなければ、
    /// デフォルトの項目情報の値に置き換える。
    /// </summary>
    /// <returns>The normalization elements.</returns>
    /// <param name="elements">正規化対象</param>
    private DetailElements GetNormalizationElements(DetailElements elements)
    {
        // Player, map, monster and image accept only HIGHEST or LOW; anything else falls back to
        // the matching HighElements value. So map and monster become LOW, and player and image
        // become HIGHEST. The opc field is returned as given.
        DetailElements defautlValues = DefaultElements;

        if(!(elements.player == DETAIL_CATEGORY.HIGHEST || elements.player == DETAIL_CATEGORY.LOW))
        {//プレイヤー
            elements.player = defautlValues.player;
        }

        if(!(elements.map == DETAIL_CATEGORY.HIGHEST || elements.map == DETAIL_CATEGORY.LOW))
        {//マップ
            elements.map = defautlValues.map;
        }

        if(!(elements.monster == DETAIL_CATEGORY.HIGHEST || elements.monster == DETAIL_CATEGORY.LOW))
        {//モンスター
            elements.monster = defautlValues.monster;
        }

        if(!(elements.image == DETAIL_CATEGORY.HIGHEST || elements.image == DETAIL_CATEGORY.LOW))
        {//画像
            elements.image = defautlValues.image;
        }

        return elements;
    }

    public DetailElements CurrentElements
    {
        get
        {
            // A SelectQuality value with no case here falls through to DefaultElements.
            switch(SelectQuality)
            {
                case OptionGraphicSettingWindow.GraphicsQuality.HIGHEST:
                    return HighestElements;
                case OptionGraphicSettingWindow.GraphicsQuality.HIGH:
                    return HighElements;
                case OptionGraphicSettingWindow.GraphicsQuality.MIDDLE:
                    return MiddleElements;
                case OptionGraphicSettingWindow.GraphicsQuality.LOW:
                    return LowElements;
                case OptionGraphicSettingWindow.GraphicsQuality.CUSTOM:
                    return CustomElements;
            }
            return DefaultElements;
        }
    }

    public DetailElements DefaultElements
    {
        get
        {
            return HighElements;
        }
    }

    /// <summary>
    /// Null until the first CustomElements read. Afterwards it holds the last normalized custom
    /// set, and later reads no longer consult PlayerPrefs.
    /// </summary>
    private DetailElements? m_CustomElements = null;
}
