using UnityEngine;
namespace GuildRoom
{
    public enum WindowType
    {
        kFacility,
        kEnterFacilityYesNo,
        kTimeLimitWarning,
        kRentalContinuation,
        kContinuationMasterSubMasterCheck,
        kContinuationResult,
        kContinuationComplete,
        kContinuationFailure,
        kRental,
        kRentalMasterSubMasterCheck,
        kRentalComfirmation,
        kRentalResult,
        kRentalComplete,
        kRentalFailure,
        /// <summary>
        /// 区画増築
        /// </summary>
        kCompartmentFrameExtension,
        /// <summary>
        /// 区画増築成功
        /// </summary>
        kCompartmentFrameExtensionSuccess,
        /// <summary>
        /// 区画増築失敗
        /// </summary>
        kCompartmentFrameExtensionFailure,
        /// <summary>
        /// インテリアウィンドウ
        /// </summary>
        kHousing,
        /// <summary>
        /// 家具倉庫
        /// </summary>
        kFurnitureWarehouse,
        /// <summary>
        /// ガレージ作成家具
        /// </summary>
        kFurnitureCreate,
        /// <summary>
        /// 所持家具一覧
        /// </summary>
        kPossessionFurnitureList,
        /// <summary>
        /// 事前に材料を選択
        /// </summary>
        kMaterialSelect,
        /// <summary>
        /// 家具作成確認
        /// </summary>
        kCreateComfirmation,
        /// <summary>
        /// 家具作成開始成功
        /// </summary>
        kCreateStartSuccess,
        /// <summary>
        /// 家具作成開始失敗オブジェクトは使っていない
        /// </summary>
        kCreateStartFailure,
        /// <summary>
        /// 家具作成開始失敗
        /// </summary>
        kCreateStartFailure1,
        /// <summary>
        /// 時短アイテム選択
        /// </summary>
        kShorteningItemSelect,
        /// <summary>
        /// 時短アイテムを買う
        /// </summary>
        kShorteningItemBuy,
        /// <summary>
        /// 時短アイテムを使う
        /// </summary>
        kShorteningItemUse,
        /// <summary>
        /// 時短アイテムロック
        /// </summary>
        kShorteningItemLock,
        /// <summary>
        /// 時短失敗
        /// </summary>
        kShorteningFailure,
        /// <summary>
        /// 家具製作完了
        /// </summary>
        kCreateComplite,
        /// <summary>
        /// ガレージ移設枠拡張
        /// </summary>
        kCreateFrameExtension,
        /// <summary>
        /// ガレージ移設枠拡張成功
        /// </summary>
        kCreateFrameExtensionSuccess,
        /// <summary>
        /// ガレージ移設枠拡張失敗
        /// </summary>
        kCreateFrameExtensionFailure,
        /// <summary>
        /// 家具売却
        /// </summary>
        kFurnitureSale,
        /// <summary>
        /// 家具売却情報プレビュー
        /// </summary>
        kFurnitureSaleStatusPreview,
        /// <summary>
        /// 家具売却確認
        /// </summary>
        kFurnitureSaleConfirmation,
        /// <summary>
        /// 家具売却成功
        /// </summary>
        kFurnitureSaleSuccess,
        /// <summary>
        /// 家具売却失敗
        /// </summary>
        kFurnitureSaleFailure,
        /// <summary>
        /// 家具売却失敗(倉庫中の家具が１つもない)
        /// </summary>
        kFurnitureSaleFailure1,
        /// <summary>
        /// 部屋レイアウト変更
        /// </summary>
        kInteriorChange,
        /// <summary>
        /// 部屋レイアウト変更失敗(一つも配置していない)
        /// </summary>
        kInteriorChangeFailure1,
    }
}
