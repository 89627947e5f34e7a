/*
 * Holds the choices for one salon category (hair type, hair color, face type or skin color) and
 * the player's selection among them. CreateElemntList filters global master data by quest clears
 * and, for hair and face types, by the avatar's sex. SelectCurrentCharaSetting then picks the
 * entry that matches the avatar's current value and records its place in pages of ten bars. The
 * setup methods push the selection into the list bars, the price bar and the preview avatar.
 * IsChanged, SendChangeID and the price and item texts all compare the selection with the avatar's
 * current value, read through GetSalonKindTargetID. Build the list before selecting, and select
 * before using any member that reads SelectElement.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 各ヘアサロンカテゴリクラス
/// </summary>
public class HairSalonCategory
{
    #region Constructor, Destructor
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="kind">カテゴリ</param>
    public HairSalonCategory(HairSalonMenu.SalonCategory kind)
    {
        // The list starts empty and nothing is selected. The page number starts at 1 because pages
        // are counted from 1, as SelectCurrentCharaSetting also stores them.
        this.SalonCategory = kind;
        this.ElementList = new List<IHairSatonTypeElement>();
        this.BeforeSelectBarIndex = 0;
        this.BeforeSelectPage = 1;
        this.SelectElement = null;
    }
    #endregion

    #region Property
    /// <summary>
    /// カテゴリ
    /// </summary>
    public HairSalonMenu.SalonCategory SalonCategory { get; private set; }

    /// <summary>
    /// バーのリスト
    /// </summary>
    List<IHairSatonTypeElement> ElementList { get; set; }

    /// <summary>
    /// 選択したもの
    /// </summary>
    public IHairSatonTypeElement SelectElement { get; private set; }

    /// <summary>
    /// 選択前のバー番号
    /// </summary>
    public int BeforeSelectBarIndex { get; private set; }

    /// <summary>
    /// 選択前の番号
    /// </summary>
    public int BeforeSelectPage { get; private set; }

    /// <summary>
    /// リストのカウント
    /// </summary>
    public int ElementListCount
    {
        get
        {
            // Returns 0 instead of throwing if the list were ever null.
            return (this.ElementList != null ? this.ElementList.Count : 0);
        }
    }

    /// <summary>
    /// 検索、選択
    /// </summary>
    public bool IsSelected
    {
        get
        {
            return (this.SelectElement != null);
        }
    }

    /// <summary>
    /// 変更があるかどうか検索
    /// </summary>
    public bool IsChanged
    {
        get
        {
            // True only when something is selected and its ID differs from the avatar's current
            // value. For example, if the current hair type is 3, selecting 3 gives false and
            // selecting 4 gives true.
            return (IsSelected && (this.GetSalonKindTargetID() != this.SelectElement.ID));
        }
    }

    /// <summary>
    /// Serverに送るID
    /// </summary>
    public int SendChangeID
    {
        get
        {
            // This is the value sent when nothing changed: 0 for most categories and -1 for face
            // type.
            int unitChangeID = 0;

            // 表情は-1を送信する
            if (this.SalonCategory == HairSalonMenu.SalonCategory.FaceType)
            {
                unitChangeID = -1;
            }
            
            // Example: in the face category, keeping the current face sends -1, and picking a
            // different face with ID 7 sends 7.
            return (this.IsChanged ? this.SelectElement.ID : unitChangeID);
        }
    }
    #endregion

    #region Method
    /// <summary>
    /// ユーザーデータからリストを作成
    /// </summary>
    /// <param name="questClearNoList"></param>
    public void CreateElemntList(HashSet<int> questClearNoList)
    {
        // Cleared first so that calling this again rebuilds the list instead of appending
        // duplicates.
        this.ElementList.Clear();

        // プレイヤーの性別を取得
        int playerSex = PlayerController.inst.GetAvatar.sex_no;

        // デバッグ用にすべて選択できるようにする
        bool IsAllSelect = (HairSalonManager.IsDebug && GameSystemBase.isDevelopServer);

        switch (this.SalonCategory)
        {
            case HairSalonMenu.SalonCategory.HairType:
                var hairType = GlobalResources.GLOBAL_RESOURCES.hairSalonTypeData.elements;
                foreach (HairSalonTypeListElement ele in hairType)
                {
                    // The hair part info is looked up by hair_type_id so that its sex can be
                    // compared with the player's sex_no.
                    var charaPartsInfo = GlobalResources.GLOBAL_RESOURCES.charaHairTypeList.Find(info => info.id == ele.hair_type_id);
                    bool isSexSelect = (playerSex == charaPartsInfo.sex);
                    // クエストIDを満たしているか
                    bool isCleared = (ele.clear_quest == 0 || questClearNoList.Contains(ele.clear_quest));

                    // IsAllSelectが真ならチェックしない
                    if ((isSexSelect && isCleared) || IsAllSelect)
                    {
                        this.ElementList.Add(ele);
                    }
                }
                break;
            // Colors have no sex filter; only the quest requirement applies.
            case HairSalonMenu.SalonCategory.HairColor:
                var hairColor = GlobalResources.GLOBAL_RESOURCES.hairSalonColorData.elements;
                foreach (HairSalonColorListElement ele in hairColor)
                {
                    // クエストIDを満たしているか
                    bool isCleared = (ele.clear_quest == 0 || questClearNoList.Contains(ele.clear_quest));

                    // IsAllSelectが真ならチェックしない
                    if (isCleared || IsAllSelect)
                    {
                        this.ElementList.Add(ele);
                    }
                }
                break;
            case HairSalonMenu.SalonCategory.FaceType:
                var faceType = GlobalResources.GLOBAL_RESOURCES.hairSalonFaceTypeData.elements;
                foreach (HairSalonFaceListElement ele in faceType)
                {
                    var charaPartsInfo = GlobalResources.GLOBAL_RESOURCES.charaFaceTypeList.Find(info => info.id == ele.face_type_id);
                    // As with hair types, face types are limited to the player's sex.
                    bool isSexSelect = (playerSex == charaPartsInfo.sex);
                    // クエストIDを満たしているか
                    bool isCleared = (ele.clear_quest == 0 || questClearNoList.Contains(ele.clear_quest));

                    // IsAllSelectが真ならチェックしない
                    if ((isSexSelect && isCleared) || IsAllSelect)
                    {
                        this.ElementList.Add(ele);
                    }
                }
                break;
            case HairSalonMenu.SalonCategory.SkinColor:
                var skinColor = GlobalResources.GLOBAL_RESOURCES.hairSalonSkinColorData.elements;
                foreach (HairSalonSkinColorListElement ele in skinColor)
                {
                    // クエストIDを満たしているか
                    bool isCleared = (ele.clear_quest == 0 || questClearNoList.Contains(ele.clear_quest));

                    // IsAllSelectが真ならチェックしない
                    if (isCleared || IsAllSelect)
                    {
                        this.ElementList.Add(ele);
                    }
                }
                break;
        }

    }

    /// <summary>
    /// 現在のユーザーデータから初期選択
    /// </summary>
    public void SelectCurrentCharaSetting()
    {
        // These defaults leave the position at page 1, bar 0 when the current value is not in the
        // list.
        int barIndex = 0;
        int page = 0;

        // The list must not be empty: when no entry matches, the first element is taken, and
        // indexing an empty List throws.
        this.SelectElement = null;

        // 先に選択中のもの検索
        for (int i = 0; i < this.ElementList.Count; ++i)
        {
            if (this.GetSalonKindTargetID() == this.ElementList[i].ID)
            {
                // Bars come in pages of ten. For example, list index 23 gives bar 3 on zero-based
                // page 2, which is stored below as page 3.
                barIndex = i % 10;
                page = i / 10;

                this.SelectElement = this.ElementList[i];
                break;
            }
        }
        // 未選択だった場合
        if (this.SelectElement == null)
        {
            // 先頭を選択する
            this.SelectElement = this.ElementList[0];
        }

        this.BeforeSelectBarIndex = barIndex;
        // The page is stored counting from 1, matching the constructor's default.
        this.BeforeSelectPage = page + 1;
    }

    /// <summary>
    /// 対象要素を選択
    /// </summary>
    /// <param name="elecctElement"></param>
    public void SetSelectElement(IHairSatonTypeElement elecctElement)
    {
        // The value is not checked. Passing null makes IsSelected false and IsChanged false.
        this.SelectElement = elecctElement;
    }

    /// <summary>
    /// バーのセットアップ
    /// </summary>
    /// <param name="bar"></param>
    /// <param name="index"></param>
    public void SetupBar(HairSalonBar bar, int index)
    {
        // Index is a position in the filtered list; bars past its end are hidden, so a last page
        // with fewer than ten entries shows fewer bars.
        if (index < this.ElementList.Count)
        {
            bar.gameObject.SetActive(true);
            // The color is reset with false before the element is assigned, so a reused bar does
            // not carry over the state of its previous entry.
            bar.ChangeColor(false);
            bar.SetSalonElement(this.SalonCategory, this.ElementList[index]);
        }
        else
        {
            bar.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// プライスバーに選択したものをセットアップ
    /// </summary>
    /// <param name="priceBar"></param>
    public void SetupPriceBarElement(HairSalonPriceBar priceBar)
    {
        string kindName = string.Empty;
        // The display name comes from the HairSalonMenu lookup for the category, keyed by the
        // selected ID, so SelectElement must be set. An unmatched category leaves the name empty.
        switch (this.SalonCategory)
        {
            case HairSalonMenu.SalonCategory.HairType:
                kindName = HairSalonMenu.GetHairTypeInfo(this.SelectElement.ID).name;
                break;
            case HairSalonMenu.SalonCategory.HairColor:
                kindName = HairSalonMenu.GetHairColorInfo(this.SelectElement.ID).name;
                break;
            case HairSalonMenu.SalonCategory.FaceType:
                kindName = HairSalonMenu.GetFaceTypeInfo(this.SelectElement.ID).name;
                break;
            case HairSalonMenu.SalonCategory.SkinColor:
                kindName = HairSalonMenu.GetSkinColorInfo(this.SelectElement.ID).name;
                break;
        }

        // When the selection equals the current value, -1 is passed in place of a price; for
        // example, reselecting the current hair color passes -1.
        int nowMoney = (this.IsChanged ? this.SelectElement.Price : -1);

        priceBar.TypeNameText = kindName;
        priceBar.SetPrice(nowMoney);
    }

    /// <summary>
    /// プライスバーにアイテム必要数を表示
    /// </summary>
    /// <param name="priceBarList"></param>
    /// <param name="dic"></param>
    public void SetupPriceBarItem(HairSalonPriceBar priceBarList, CompactDictionary<int, bool> dic)
    {
        var elem = this.SelectElement;
        // The item notice is shown only when the dictionary knows the selected entry's item number
        // and the selection differs from the current value. The dictionary's bool then picks the
        // success text or the failure text.
        if(dic.ContainsKey(elem.ItemNo) && this.IsChanged)
        {
            ItemElement itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(elem.ItemNo);
            priceBarList.ItemNoticeLabelEnable = true;
            if (dic[elem.ItemNo])
            {
                // The item text is the name, "x" and the count; for example, a count of 2 gives
                // the name followed by "x2".
                priceBarList.ItemNoticeText = string.Format(StringTable.GetStringTable(StringTable.TableData.HAIR_SALON_MENU_BUY_ITEM),
                    itemEle.jpName + "x" + elem.ItemCount);
            }
            else
            {
                priceBarList.ItemNoticeText = string.Format(StringTable.GetStringTable(StringTable.TableData.HAIR_SALON_MENU_BUY_ITEM_FAIL),
                    itemEle.jpName + "x" + elem.ItemCount);
            }
        }
        else
        {
            priceBarList.ItemNoticeLabelEnable = false;
        }
    }

    /// <summary>
    /// キャラクターに反映
    /// </summary>
    /// <param name="avaterDisplay"></param>
    public void SetupCharaModel(AvatarDisplay avaterDisplay)
    {
        // Each "_org" field gets the master ID, while its pair gets the resource ID or color from
        // the same lookup, so the preview avatar matches what SendChangeID would send.
        switch (this.SalonCategory)
        {
            case HairSalonMenu.SalonCategory.HairType:
                avaterDisplay.hair_id_org = HairSalonMenu.GetHairTypeInfo(this.SelectElement.ID).id;
                avaterDisplay.hair_id = HairSalonMenu.GetHairTypeInfo(this.SelectElement.ID).resourceId;
                break;
            case HairSalonMenu.SalonCategory.HairColor:
                avaterDisplay.hair_color_id_org = HairSalonMenu.GetHairColorInfo(this.SelectElement.ID).id;
                avaterDisplay.hair_color = HairSalonMenu.GetHairColorInfo(this.SelectElement.ID).color;
                break;
            case HairSalonMenu.SalonCategory.FaceType:
                avaterDisplay.face_id_org = HairSalonMenu.GetFaceTypeInfo(this.SelectElement.ID).id;
                avaterDisplay.face_id = HairSalonMenu.GetFaceTypeInfo(this.SelectElement.ID).resourceId;
                break;
            case HairSalonMenu.SalonCategory.SkinColor:
                avaterDisplay.body_color_id_org = HairSalonMenu.GetSkinColorInfo(this.SelectElement.ID).id;
                avaterDisplay.body_color = HairSalonMenu.GetSkinColorInfo(this.SelectElement.ID).color;
                break;
        }
    }

    /// <summary>
    /// 以前の選択情報をセット
    /// </summary>
    /// <param name="beforeSelectPage"></param>
    /// <param name="beforeSelectBarIndex"></param>
    public void SetBeforeSelect(int beforeSelectPage, int beforeSelectBarIndex)
    {
        // Lets the caller restore a list position it saved itself, overriding the one found by
        // SelectCurrentCharaSetting.
        this.BeforeSelectPage = beforeSelectPage;
        this.BeforeSelectBarIndex = beforeSelectBarIndex;
    }

    /// <summary>
    /// カテゴリと元IDから現在のユーザーの値を取得
    /// </summary>
    /// <returns></returns>
    int GetSalonKindTargetID()
    {
        // Reads the avatar's current "_org" ID for this category. Any other category value returns
        // 0.
        switch (this.SalonCategory)
        {
            case HairSalonMenu.SalonCategory.HairType:
                return PlayerController.inst.GetAvatar.hair_id_org;
            case HairSalonMenu.SalonCategory.HairColor:
                return PlayerController.inst.GetAvatar.hair_color_id_org;
            case HairSalonMenu.SalonCategory.FaceType:
                return PlayerController.inst.GetAvatar.face_id_org;
            case HairSalonMenu.SalonCategory.SkinColor:
                return PlayerController.inst.GetAvatar.body_color_id_org;
        }
        return 0;
    }
    #endregion

}
