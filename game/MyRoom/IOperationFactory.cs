/*
 * Single factory for the room feature's operations. Most of its methods return either an
 * Acquisition type, whose shown interfaces expose data plus an UpdateStart coroutine, or a Manager
 * type, whose shown interfaces pair settable inputs with a coroutine that reports a
 * ServerApiResult. Its return types are not all from MyRoom: GuildRoom and MyRoomEnter interfaces
 * also come out of it.
 */
namespace MyRoom
{
    public interface IOperationFactory
    {
        IFurnitureListAcquisition CreateFurnitureListAcquisition();
        IFurnitureCategoryListAcquisition CreatePurchaseCategoryListAcquisition();
        IFurnitureProductListAcquisition CreateFurniureProductListAcquisition();
        IPossessionMoneyAcquisition CreatePossessionMoneyAcquisition();
        ILevelAcquisition CreateHousingLevelAcquisition();
        IFurnitureWarehouseStackAcquisition CreateFurnitureWarehouseStackAcquisition();
        ICreateingRecipeListAcquisition CreateCreatingRecipeListAcquisition();
        ICreateCategoryListAcquisition CreateCreateCategoryListAcquisition();
        IRecipeListAcquisition CreateRecipeListAcquisition();
        IDeliverItemListAcquisition CreateDeliverItemListAcquisition();
        IChangeRoomListAcquisition CreateChangeRoomListAcquisition();
        IPurchaseRoomListAcquisition CreatePurchaseRoomListAcquisition();
        IApprovedListAcquisition CreateApprovedListAcquisition();
        /// <summary>
        /// Returns the same interface as CreateFurnitureListAcquisition, so garage furniture and
        /// the ordinary furniture list are read through one contract.
        /// </summary>
        IFurnitureListAcquisition CreateGarageFurnitureAcquisition();
        IPermissionLimitAcquisition CreatePermissionLimitAcquisition();
        /// <summary>
        /// This is the only method here that returns a factory rather than an acquisition or a
        /// manager.
        /// </summary>
        IStatusPreviewInfoFactory CreateFurnitureStatusPreviewInfoFactory();
        IModelRoomListAcquisition CreateModelRoomListAcquisition();
        IFurnitureBuyManager CreateFurnitureBuyManager();
        ICreateFurnitureAcceptManager CreateCreateFurnitureAcceptManager();
        IFurnitureCreateManager CreateFurnitureCreateManager();
        IDeliverManager CreateDeliverManager();
        IRoomBuyManager CreateRoomBuyManager();
        IRoomChangeManager CreateRoomChangeManager();
        /// <summary>
        /// This and CreateGoLayoutMapManager return GuildRoom interfaces.
        /// </summary>
        GuildRoom.IFurnitureSaleManager CreateFurnitureSaleManager();
        GuildRoom.IGoLayoutMapManager CreateGoLayoutMapManager();
        IPermissionManager CreatePermissionManager();
        IPublishSettingManager CreatePublishSettingManager();
        MyRoomEnter.IRoomEnterManager CreateRoomEnterManager();
        IGoModelRoomManager CreateGoModelRoomManager();
    }
}
