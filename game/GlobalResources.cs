/*
 * Keeps the game's many data tables and two shared clip lookups in one process-wide object,
 * reached through the static GLOBAL_RESOURCES field, so any code can read a table without it being
 * passed around. Every instance field is created with new while that single object is built, so
 * each one starts out non-null before any caller can see it. Nothing here loads or fills the
 * containers; that is left to their own types and to other code. dispose tears the object down in
 * one pass: for each field it handles it checks for null, calls that container's own Clear,
 * dispose or Dispose method, then sets the field to null. No method rebuilds the fields, so
 * dispose is the last step, and reads made after it find null in every field it handled.
 */
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

public class GlobalResources
{

	/// <summary>
	/// Static, so it belongs to the type rather than to the singleton. It starts as null, is
	/// assigned only by other code, and dispose never touches it, so its value survives a teardown
	/// of the instance fields.
	/// </summary>
	public static string XlsDatDateInfo;

	/// <summary>
	/// Built by a static field initializer, so the instance exists no later than the first access
	/// to this field. Being readonly, the reference can never be replaced, and with the private
	/// constructor this is the only instance the class ever creates.
	/// </summary>
	public static readonly GlobalResources GLOBAL_RESOURCES =
		new GlobalResources();

	/// <summary>
	/// Private, so no other code can build a second set of containers. The body is empty because
	/// every instance field initializer below runs before it, in declaration order, while
	/// GLOBAL_RESOURCES is being built.
	/// </summary>
	private GlobalResources()
	{

	}

	/// <summary>
	/// Each container field from here on is public and writable, so code outside this class can
	/// swap or null it. dispose acts on whatever object a field holds at the moment it runs, not
	/// necessarily on the one created here.
	/// </summary>
	public AttackCollisionData attackCollisionData	= new AttackCollisionData();

	public AttackCollisionGroupData attackCollisionGroupData = new AttackCollisionGroupData();
	public EffectData effectData = new EffectData();
	public MonsterData monsterData = new MonsterData();
	public NPCData npcData = new NPCData();
	public SkillData skillData = new SkillData();
	public SkillItemData skillItemData = new SkillItemData();
	public SysmotionData sysMotionData = new SysmotionData();
	public FieldMonsterData fieldMonsterData	= new FieldMonsterData();
	public FieldPortalData fieldPortalData		= new FieldPortalData();
	public FieldData fieldData					= new FieldData();
	public ItemData		itemData				= new ItemData();
	public WeaponCategoryData weaponCategoryData			= new WeaponCategoryData();
	/// <summary>
	/// jobData and skillTreeNodeList have no block in dispose, so these two containers stay
	/// reachable through the singleton after teardown.
	/// </summary>
	public JobData jobData = new JobData();
	public SkillTreeNodeList skillTreeNodeList = new SkillTreeNodeList();
	

	
	/// <summary>
	/// These are two instances of the same color type, told apart only by the string passed to
	/// their constructors. What the type does with that string is up to CharactorColorData, so
	/// changing either argument changes that instance's behaviour while the field name stays the
	/// same.
	/// </summary>
	public CharactorColorData charaHairColorList	= new CharactorColorData("HairRGBs");
	public CharactorColorData charaSkinColorList	= new CharactorColorData("SkinRGBs");
	/// <summary>
	/// The parts type follows the same arrangement: two instances that differ only in their
	/// constructor argument. Neither these two nor the two color lists above are handled by
	/// dispose.
	/// </summary>
	public CharactorPartsData charaHairTypeList     = new CharactorPartsData("Hairtypes");
	public CharactorPartsData charaFaceTypeList     = new CharactorPartsData("Facetypes");
	public ShopItemData shopItemData				= new ShopItemData();
	public WordOKData	wordOKData					= new WordOKData();
	public MainTowerTransportData mainTowerTransportData = new MainTowerTransportData();
	public WordNGChatData	wordNGChatData			= new WordNGChatData();
	/// <summary>
	/// Neither this field nor motionData has a block in dispose, unlike skillMotionData just below,
	/// so both keep their containers after teardown.
	/// </summary>
	public MotionMoveData motionMoveData            = new MotionMoveData();
	public MotionData motionData                    = new MotionData();
    public SkillMotionData skillMotionData			= new SkillMotionData();
	public AvatarSymbolData avatarSymbolData = new AvatarSymbolData();
	public HelpBookData	helpBookData				= new HelpBookData();
	public EmotionData emotionData = new EmotionData();
	public TutorialTextData tutorialTextData = new TutorialTextData();
	public ClientRecipesData clientRecipesData		= new ClientRecipesData();

	/// <summary>
	/// String-keyed lookup of Unity animation clips, shared through the singleton. dispose only
	/// drops this reference. The dictionary's entries are never removed here, and the clip assets
	/// themselves are not destroyed by it.
	/// </summary>
	public CompactDictionary<string, AnimationClip> motionAnimClip = new CompactDictionary<string, AnimationClip>();
	/// <summary>
	/// Follows the same lifetime rule as motionAnimClip: any code that kept its own reference to
	/// this dictionary still sees every entry after dispose has run.
	/// </summary>
	public CompactDictionary<string, AudioClip> audioClip	= new CompactDictionary<string, AudioClip>();
	public CharacterCreateSelectionData charCreateSelDat = new CharacterCreateSelectionData();

	public GuildSkillData guildSkillData = new GuildSkillData();
    public PvRuleData pvRuleData = new PvRuleData();

	public AchievementData achievementData = new AchievementData();
	public ConstData constData = new ConstData();

	/// <summary>
	/// serverMappingInfoList and fieldSpecialInfoList have no dispose block and survive teardown.
	/// fieldEntranceData, declared between them, is cleared and nulled there.
	/// </summary>
	public ServerMappingInfoList serverMappingInfoList=new ServerMappingInfoList();
	public FieldEntranceData fieldEntranceData = new FieldEntranceData();
	public FieldSpecials fieldSpecialInfoList = new FieldSpecials();
    public ItemLevelData itemLevelData = new ItemLevelData();
	public AISkillSetData aiSkillSetData = new AISkillSetData();
	public GuildStyleData guildStyleData = new GuildStyleData();
	public NpcTextData npcTextData = new NpcTextData();
	public QuestData questData = new QuestData();
    public EvolutionDungeonData evoDungeonData = new EvolutionDungeonData();
    public BuffExData buffExData = new BuffExData();
    public SecondFeatureSettingData secondFeatureSettingData = new SecondFeatureSettingData();
	public OfficialPvData officialPvData = new OfficialPvData();
	public OfficialPvRulesData officialPvRuleData = new OfficialPvRulesData();
	public GuildStyleLevelData guildStyleLevelData = new GuildStyleLevelData();
	public ItemAvatarSetsData itemAvatarSetsData = new ItemAvatarSetsData();
    public WeaponTypeData wepTypeData = new WeaponTypeData();
	public GuildRankUpData guildRankUpData			= new GuildRankUpData();
    public LoginBonussData loginBonussData					= new LoginBonussData();
    public SlotBuffData slotBuffData = new SlotBuffData();
	public RandomFieldMonsterData randomFieldMonsterData = new RandomFieldMonsterData();
	public ElementData elementData = new ElementData();
	public SiegeFortsData siegeFortsData = new SiegeFortsData();
	public SiegeTimeTableData siegeTimeTableData = new SiegeTimeTableData();
	public SiegeObjectData siegeObjectData = new SiegeObjectData();
	public WebViewUrlData webViewUrlData = new WebViewUrlData();
	public HairSalonColorListData hairSalonColorData = new HairSalonColorListData();
	public HairSalonTypeListData hairSalonTypeData = new HairSalonTypeListData();
	public HairSalonFaceListData hairSalonFaceTypeData = new HairSalonFaceListData();
	public HairSalonSkinColorListData hairSalonSkinColorData = new HairSalonSkinColorListData();
	public CollectBookItemData collectBookItemData = new CollectBookItemData();
	public OfficialPvTournamentData officialPvTournamentData = new OfficialPvTournamentData();
	public ChallengeDungeonData challeDungeonData = new ChallengeDungeonData();
	public ChallengeDungeonFloorData challeDungeonFloorData = new ChallengeDungeonFloorData();
	public SheatheSettingsData sheatheSettingsData = new SheatheSettingsData();
	public TechnicalBattleData technicalBattleData = new TechnicalBattleData();
	public TechnicalBattleRewardData technicalBattleRewardData = new TechnicalBattleRewardData();
	public TechnicalBattleRankingRewardData technicalBattleRankingRewardData = new TechnicalBattleRankingRewardData();
	public CharacterCreateEquipData charaCreateEquips = new CharacterCreateEquipData();
	public AddSpecialTextToName addSpecialTextToName = new AddSpecialTextToName();
	public PetsData petsData = new PetsData();
	public PetLevelsData petLevelsData = new PetLevelsData();
	public PetCollectsData petCollectsData = new PetCollectsData();
	public MonsterCollectsData monsterCollectsData = new MonsterCollectsData();
	public MonsterDropData monsterDropData = new MonsterDropData();
	public WvWObjectData	wvwObjectData			= new WvWObjectData();
	public WvWTransportData wvwTransportData = new WvWTransportData();
	public WvWControlObjectMenuData wvwControlObjectMenuData = new WvWControlObjectMenuData();
	public WvWFieldData wvwFieldData = new WvWFieldData();
	public WvWTimeTableData wvwTimeTableData = new WvWTimeTableData();
	public WvWRankData wvwRankData = new WvWRankData();
	public UserRaidData userRaidData = new UserRaidData();
	public GuildGuardianData guildGuardianData = new GuildGuardianData();
	public PetFoodItemData petFoodItemData = new PetFoodItemData();
	public GuardianLevelsData guardianLevelsData = new GuardianLevelsData();
	public GuildGuardianInfoListData guildGuardianInfoListData = new GuildGuardianInfoListData();
	public GuildGuardianFacilityData guildGuardianFacilityData = new GuildGuardianFacilityData();
	public GuildGuardianFacilityExpData guildGuardianFacilityExpData = new GuildGuardianFacilityExpData();
	public ItemArousalsData itemArousalData = new ItemArousalsData();
	public StatusUpDefsData statusUpDefsData = new StatusUpDefsData();
	public GameGachasData gameGachasData = new GameGachasData();
	public AvatarRecycle2Data avatarRecycle2Data = new AvatarRecycle2Data();
	public MonsterRaceData monsterRaceData = new MonsterRaceData();
	public ItemTypeEnhanceData itemTypeEnhanceData = new ItemTypeEnhanceData();
	public BuffIconData buffIconData = new BuffIconData();
	public TipsData tipsData = new TipsData();
	public LeaguePointRewardData leaguePointRewardData = new LeaguePointRewardData();
	public LeaguePvRankingRewardData leaguePvRankingRewardData = new LeaguePvRankingRewardData();
	public LeagueGvRankingRewardData leagueGvRankingRewardData = new LeagueGvRankingRewardData();
	public FixedCameraSettingsData fixedCameraSettingsData = new FixedCameraSettingsData();
	public GuildRoomFacilityData guildRoomFacilityData = new GuildRoomFacilityData();
	public GuildRoomFarmLevelUpData guildRoomFarmLevelUpData = new GuildRoomFarmLevelUpData();
	public GuildRoomRentalSectionData guildRoomRentalSectionData = new GuildRoomRentalSectionData();
	public GuildRoomFacilityLevelUpData guildRoomFacilityLevelUpData = new GuildRoomFacilityLevelUpData();
	public GuildRoomSeedItemData guildRoomSeedItemData = new GuildRoomSeedItemData();
	public GuildRoomSeedLotteryData guildRoomSeedLotteryData = new GuildRoomSeedLotteryData();
	public GuildRoomFarmPlacementData guildRoomFarmPlacementData = new GuildRoomFarmPlacementData();
	public GuildRoomFarmEffectData guildRoomFarmEffectData = new GuildRoomFarmEffectData();
	public FurnitureData furnitureData = new FurnitureData();
	public PreviewSettingData previewSettingData = new PreviewSettingData();
	public FurniturePlacementData furniturePlacementData = new FurniturePlacementData();
	public GuildRoomHouseCategoryData guildRoomHouseCategoryData = new GuildRoomHouseCategoryData();
	public GuildRoomHouseLevelUpData guildRoomHouseLevelUpData = new GuildRoomHouseLevelUpData();
	public GuildRoomHouseRecipeData guildRoomHouseRecipeData = new GuildRoomHouseRecipeData();
	public GuildRoomHouseSlotData guildRoomHouseSlotData = new GuildRoomHouseSlotData();
	public VoiceData voiceSettingsData = new VoiceData();
	public SwitchActionData switchActionData = new SwitchActionData();
	public EmotionEffectData emotionEffectData = new EmotionEffectData();
	public TutorialMovieData tutorialMovieData = new TutorialMovieData();
	public DefaultShortcutData defaultShortcutData = new DefaultShortcutData();
	public AppTutorialMovieData appTutorialMovieData = new AppTutorialMovieData();
	public FixedShortcutData fixedShortcutData = new FixedShortcutData();
	public FixedShortcutSettingsData fixedShortcutSettingsData = new FixedShortcutSettingsData();
	public FieldStatusData fieldStatusData = new FieldStatusData();
	public FieldObjectData fieldObjectData = new FieldObjectData();
	public CustomNPCData customNPCData = new CustomNPCData();
	public MyRoomRecipeData myRoomRecipeData = new MyRoomRecipeData();
	public MyRoomRecipeCategoryData myRoomRecipeCategoryData = new MyRoomRecipeCategoryData();
	public MyRoomShopItemData myRoomShopItemData = new MyRoomShopItemData();
	public MyRoomShopItemCategoryData myRoomShopItemCategoryData = new MyRoomShopItemCategoryData();
	public MyRoomTypeData myRoomTypeData = new MyRoomTypeData();
	public MyRoomHousingStatusData myRoomHousingStatusData = new MyRoomHousingStatusData();
	public MyRoomSizeData myRoomSizeData = new MyRoomSizeData();
	public MyRoomFurniturePlacementData myRoomFurniturePlacementData = new MyRoomFurniturePlacementData();
	public MyRoomLevelUpTableData myRoomLevelUpTableData = new MyRoomLevelUpTableData();
	public ReincarnationTriggerData reincarnationTriggerData = new ReincarnationTriggerData();
	public ReincarnationLevelCostData reincarnationLevelCostData = new ReincarnationLevelCostData();
	public ReincarnationBonusData reincarnationBonusData = new ReincarnationBonusData();
	public NPCUrlData npcUrlData = new NPCUrlData();
	public ItemElementFixEquipData itemElementFixEquipData = new ItemElementFixEquipData();
	public GuideLineData guideLineData = new GuideLineData();
	public ItemAstraStockExpData itemAstraStockExpData = new ItemAstraStockExpData();
	public SkillCoolTimeReduceExcludeData skillCoolTimeReduceExcludeData = new SkillCoolTimeReduceExcludeData();
	public NPCFilterData npcFilterData = new NPCFilterData();
	public QuestTransportRequestEquipData questTransportRequestEquipData = new QuestTransportRequestEquipData();
	public QuestGroupData questGroupData = new QuestGroupData();
	public WvWForceObjectData wvwForceObjectData = new WvWForceObjectData();
	public ItemExchangeCategoryData itemExchangeCategoryData = new ItemExchangeCategoryData();
	public ItemExchangeLineupData itemExchangeLineupData = new ItemExchangeLineupData();
	public MyRoomModelRoomData myRoomModelRoomData = new MyRoomModelRoomData();
	public RecoveryInvalidFieldData recoveryInvalidFieldData = new RecoveryInvalidFieldData();
	public ReincarnationBonusSkillData reincarnationBonusSkillData = new ReincarnationBonusSkillData();
	public LeagueRankingRewardData leagueRankingRewardData = new LeagueRankingRewardData();
	public RecycleShopData recycleShopData = new RecycleShopData();
	public ReachLevelMessageData reachLevelMessageData = new ReachLevelMessageData();
	public WvWWeaponData wvwWeaponData = new WvWWeaponData();
	public WvWWeaponSkillTableData wvwWeaponSkillTableData = new WvWWeaponSkillTableData();
	public SkillBoostTableData skillBoostTableData = new SkillBoostTableData();
	public ContentInviteData contentInviteData = new ContentInviteData();
	public JobDefaultShortcutData jobDefaultShortcutData = new JobDefaultShortcutData();
	public JobDefaultSkillData jobDefaultSkillData = new JobDefaultSkillData();
	public JobExampleAvatarData jobExampleAvatarData = new JobExampleAvatarData();
	/// <summary>
	/// Of the fields from here to the end of the list, only pickupEventData, cameraZoomData,
	/// cameraShakeData and eventDefinesData are released in dispose. The rest keep their containers
	/// after teardown.
	/// </summary>
	public DefenseData defenseData = new DefenseData();
	public DefenseMissionData defenseMissionData = new DefenseMissionData();
	public DefenseRewardData defenseRewardData = new DefenseRewardData();
	public DefenseRankingRewardData defenseRankingRewardData = new DefenseRankingRewardData();
	public RescueableQuestData rescueableQuestData = new RescueableQuestData();
	public CampaignData campaignData = new CampaignData();
	public UnitCampaignData unitCampaignData = new UnitCampaignData();
	public AvatarsData avatarsData = new AvatarsData();
	public RoutineCampaignData routineCampaignData = new RoutineCampaignData();
	public PickupEventData pickupEventData = new PickupEventData();
	public SummonEventData summonEventData = new SummonEventData();
	public ObjectCollisionData objectCollisionData = new ObjectCollisionData();
	public TotalPointRankingEventData totalPointRankingEventData = new TotalPointRankingEventData();
	public TotalPointRankingEventRoomData totalPointRankingEventRoomData = new TotalPointRankingEventRoomData();
	public TotalPointRankingEventRankingRewardData totalPointRankingEventRankingRewardData = new TotalPointRankingEventRankingRewardData();
	public TotalPointRankingEventPointRewardData totalPointRankingEventPointRewardData = new TotalPointRankingEventPointRewardData();
	public CameraZoomData cameraZoomData = new CameraZoomData();
	public CameraShakeData cameraShakeData = new CameraShakeData();
	public StampData stampData = new StampData();
	public EventDefinesData eventDefinesData = new EventDefinesData();
	


	/// <summary>
	/// Releases the containers in one top-to-bottom pass and leaves each handled field null, while
	/// GLOBAL_RESOURCES itself stays the same non-null object. There is no lock, so callers must
	/// ensure no other code reads these fields during or after the call. Such a read finds null,
	/// and a member access on it throws NullReferenceException. Fields with no block here keep
	/// their containers. A field added to the class is released only once a block for it is written
	/// here, with the release call its type declares.
	/// </summary>
	public void dispose()
	{

		// The guard lets this block run even when the field is already null, whether from an
		// earlier dispose call or from other code writing the public field. Nulling after the
		// release drops the singleton's hold, so the container can be garbage-collected once
		// nothing else refers to it. It also makes a repeat call skip the block.
		if(attackCollisionData != null) {
			// If this or any later release call throws, the pass stops right there. The throwing
			// field is not nulled, because the assignment comes after the call, and every block
			// below it is left untouched, still holding its container.
			attackCollisionData.Clear();
			attackCollisionData	= null;
		}
		if(attackCollisionGroupData != null) {
			attackCollisionGroupData.Clear();
			attackCollisionGroupData = null;
		}
		if(effectData != null) {
			// The types name their release method in three ways, Clear, dispose and Dispose. The
			// call in each block has to be the exact one that type declares, and the surrounding
			// check, call and null steps are identical in every block.
			effectData.dispose();
			effectData	= null;
		}

		// Worked case for a repeated call: the first dispose finds monsterData non-null, runs
		// Clear and nulls it. A second dispose finds null and skips the block, so Clear runs once
		// in total.
		if(monsterData != null) {
			// Code that copied this reference earlier, into a local or another field, still holds
			// the same object after this Clear, not null. That code keeps working against whatever
			// state Clear leaves behind rather than failing with a null reference.
			monsterData.Clear();
			monsterData = null;
		}
		
		if(npcData != null) {
			npcData.dispose();
			npcData = null;
		}
		
		if(weaponCategoryData != null) {
			weaponCategoryData.dispose();
			weaponCategoryData = null;
		}
		if(skillMotionData != null) {
			skillMotionData.Clear();
			skillMotionData = null;
		}
		if(skillData != null) {
			skillData.Clear();
			skillData = null;
		}
		if(skillItemData != null) {
			skillItemData.Clear();
			skillItemData = null;
		}
		if(sysMotionData != null) {
			sysMotionData.dispose();
			sysMotionData = null;
		}
		if(fieldMonsterData != null) {
			fieldMonsterData.Clear();
			fieldMonsterData	= null;
		}
		if (fieldPortalData != null) {
			fieldPortalData.dispose();
			fieldPortalData	= null;
		}
		if(fieldData != null) {
			fieldData.Clear();
			fieldData = null;
		}
		if(itemData != null) {
			// Dispose with a capital D on this type. C# treats dispose and Dispose as different
			// method names, so the casing in each block must match its type exactly or the call
			// will not compile.
			itemData.Dispose();
			itemData = null;
		}
		if(weaponCategoryData != null) {
			weaponCategoryData.dispose();
			weaponCategoryData = null;
		}
		if(shopItemData != null) {
			shopItemData.Clear();
			shopItemData = null;
		}
		if(wordOKData != null) {
			wordOKData.dispose();
			wordOKData = null;
		}
		if(mainTowerTransportData != null) {
			mainTowerTransportData.dispose();
			mainTowerTransportData = null;
		}
		if(wordNGChatData != null) {
			wordNGChatData.dispose();
			wordNGChatData = null;
		}
		if(avatarSymbolData != null) {
			avatarSymbolData.dispose();
			avatarSymbolData = null;
		}
		if(helpBookData != null) {
			helpBookData.dispose();
			helpBookData = null;
		}
		if (emotionData != null) {
			emotionData.dispose();
			emotionData = null;
		}
		if(tutorialTextData != null) {
			tutorialTextData.Clear();
			tutorialTextData	= null;
		}
		if(clientRecipesData != null) {
			clientRecipesData.Dispose();
			clientRecipesData	= null;
		}

		// Each block's release call follows its own type. guildSkillData here goes through Clear
		// while pvRuleData just below goes through dispose, and a call's position in the list says
		// nothing about which name applies.
		if(guildSkillData != null) {
			guildSkillData.Clear();
			guildSkillData = null;
		}
		if(pvRuleData != null) {
			pvRuleData.dispose();
			pvRuleData	= null;
		}
		if(achievementData != null) {
			achievementData.dispose();
			achievementData = null;
		}
		if(constData != null) {
			constData.dispose();
			constData	= null;
		}

		if(fieldEntranceData != null) {
			fieldEntranceData.Clear();
			fieldEntranceData = null;
		}
		if(itemLevelData != null) {
			itemLevelData.Clear();
			itemLevelData = null;
		}
		if(aiSkillSetData != null) {
			aiSkillSetData.dispose();
			aiSkillSetData = null;
		}
		if(guildStyleData != null) {
			guildStyleData.Dispose();
			guildStyleData = null;
		}
		if(npcTextData != null)
		{
			npcTextData.dispose();
			npcTextData = null;
		}
		if (questData != null)
		{
			questData.Clear();
			questData = null;
		}
		if (evoDungeonData != null)
		{
			evoDungeonData.Clear();
			evoDungeonData = null;
		}
		if (buffExData != null) {
			buffExData.dispose();
			buffExData = null;
		}
		if (secondFeatureSettingData != null) {
			secondFeatureSettingData.Clear();
			secondFeatureSettingData = null;
		}
		if (officialPvData != null) {
			officialPvData.Clear();
			officialPvData = null;
		}
		if (officialPvRuleData != null) {
			officialPvRuleData.Dispose();
			officialPvRuleData = null;
		}
		if (guildStyleLevelData != null) {
			guildStyleLevelData.Dispose();
			guildStyleLevelData = null;
		}
		if (itemAvatarSetsData != null) {
			itemAvatarSetsData.dispose();
			itemAvatarSetsData = null;
		}
		if (wepTypeData != null) {
			wepTypeData.dispose();
		}
		if (guildRankUpData != null) {
			guildRankUpData.Dispose();
			guildRankUpData	= null;
		}
		if (loginBonussData != null) {
			loginBonussData.dispose();
			loginBonussData = null;
		}
		if (slotBuffData != null) {
			slotBuffData.Clear();
			slotBuffData = null;
		}
		if (elementData != null) {
			elementData.Clear();
			elementData = null;
		}
		if (siegeFortsData != null) {
			siegeFortsData.dispose();
			siegeFortsData = null;
		}
		if (siegeTimeTableData != null) {
			siegeTimeTableData.dispose();
			siegeTimeTableData = null;
		}
		if (siegeObjectData != null) {
			siegeObjectData.Clear();
			siegeObjectData = null;
		}
		if (webViewUrlData != null) {
			webViewUrlData.dispose();
			webViewUrlData = null;
		}
		if (hairSalonColorData != null) {
			hairSalonColorData.Dispose();
			hairSalonColorData = null;
		}
		if (hairSalonTypeData != null) {
			hairSalonTypeData.Dispose();
			hairSalonTypeData = null;
		}
		if (hairSalonFaceTypeData != null) {
			hairSalonFaceTypeData.Dispose();
			hairSalonFaceTypeData = null;
		}
		if (hairSalonSkinColorData != null) {
			hairSalonSkinColorData.Dispose();
			hairSalonSkinColorData = null;
		}
		if (collectBookItemData != null) {
			collectBookItemData.Dispose();
			collectBookItemData = null;
		}
		if (officialPvTournamentData != null) {
			officialPvTournamentData.Dispose();
			officialPvTournamentData = null;
		}
		if (challeDungeonData != null) {
			challeDungeonData.Dispose();
			challeDungeonData = null;
		}
		if (challeDungeonFloorData != null) {
			challeDungeonFloorData.Dispose();
			challeDungeonFloorData = null;
		}
		if (sheatheSettingsData != null) {
			sheatheSettingsData.dispose();
			sheatheSettingsData = null;
		}
		if (technicalBattleData != null) {
			technicalBattleData.Clear();
			technicalBattleData = null;
		}
		if (technicalBattleRewardData != null) { 
			technicalBattleRewardData.dispose(); 
			technicalBattleRewardData = null; 
		}
		if (technicalBattleRankingRewardData != null) {
			technicalBattleRankingRewardData.Clear();
			technicalBattleRankingRewardData = null;
		}
		if (addSpecialTextToName != null) {
			addSpecialTextToName.dispose();
			addSpecialTextToName = null;
		}
		if (petsData != null) {
			petsData.Clear();
			petsData = null;
		}
		if (petLevelsData != null) {
			petLevelsData.Clear();
			petLevelsData = null;
		}
		if (petCollectsData != null) {
			petCollectsData.Clear();
			petCollectsData = null;
		}
		if (monsterCollectsData != null) {
			monsterCollectsData.Clear();
			monsterCollectsData = null;
		}
		// This uses Dispose while the neighbouring pet and monster-collect containers use Clear.
		// Swapping the name in either direction fails to compile unless that type also declares
		// the other method.
		if (monsterDropData != null) {
			monsterDropData.Dispose();
			monsterDropData = null;
		}
		if (wvwObjectData != null) {
			wvwObjectData.Clear();
			wvwObjectData	= null;
		}
		if (wvwTransportData != null) {
			wvwTransportData.Clear();
			wvwTransportData = null;
		}
		if (wvwControlObjectMenuData != null) {
			wvwControlObjectMenuData.Clear();
			wvwControlObjectMenuData = null;
		}
		if (wvwFieldData != null) {
			wvwFieldData.Clear();
			wvwFieldData	= null;
		}
		if (wvwRankData != null) {
			wvwRankData.Clear();
			wvwRankData = null;
		}
		if (userRaidData != null) {
			userRaidData.Clear();
			userRaidData = null;
		}
		// Among the guardian-related blocks, each uses Dispose except petFoodItemData, which is
		// released through Clear.
		if (guildGuardianData != null) {
			guildGuardianData.Dispose();
			guildGuardianData = null;
		}
		if (petFoodItemData != null) {
			petFoodItemData.Clear();
			petFoodItemData = null;
		}
		if (guardianLevelsData != null) {
			guardianLevelsData.Dispose();
			guardianLevelsData = null;
		}
		if (guildGuardianInfoListData != null) {
			guildGuardianInfoListData.Dispose();
			guildGuardianInfoListData = null;
		}
		if (guildGuardianFacilityData != null) {
			guildGuardianFacilityData.Dispose();
			guildGuardianFacilityData = null;
		}
		if (guildGuardianFacilityExpData != null) {
			guildGuardianFacilityExpData.Dispose();
			guildGuardianFacilityExpData = null;
		}
		if (itemArousalData != null) {
			itemArousalData.Clear();
			itemArousalData = null;
		}
		if (statusUpDefsData != null) {
			statusUpDefsData.dispose();
			statusUpDefsData = null;
		}
		if (gameGachasData != null) {
			gameGachasData.Clear();
			gameGachasData = null;
		}
		if (avatarRecycle2Data != null) {
			avatarRecycle2Data.Dispose();
			avatarRecycle2Data = null;
		}
		if (itemTypeEnhanceData != null) {
			itemTypeEnhanceData.dispose();
			itemTypeEnhanceData = null;
		}
		if (buffIconData != null) {
			buffIconData.Clear();
			buffIconData = null;
		}
		if (tipsData != null) {
			tipsData.dispose();
			tipsData = null;
		}
		if (leaguePointRewardData != null) {
			leaguePointRewardData.Dispose();
			leaguePointRewardData = null;
		}
		if (leaguePvRankingRewardData != null)
		{
			leaguePvRankingRewardData.Dispose();
			leaguePvRankingRewardData = null;
		}
		if (leagueGvRankingRewardData != null)
		{
			leagueGvRankingRewardData.Dispose();
			leagueGvRankingRewardData = null;
		}
		if (fixedCameraSettingsData != null) {
			fixedCameraSettingsData.dispose();
			fixedCameraSettingsData = null;
		}
		if (guildRoomFacilityData != null) {
			guildRoomFacilityData.dispose();
			guildRoomFacilityData = null;
		}
		if (guildRoomFarmLevelUpData != null) {
			guildRoomFarmLevelUpData.dispose();
			guildRoomFarmLevelUpData = null;
		}
		if (guildRoomFacilityLevelUpData != null) {
			guildRoomFacilityLevelUpData.dispose();
			guildRoomFacilityLevelUpData = null;
		}
		if (guildRoomRentalSectionData != null) {
			guildRoomRentalSectionData.dispose();
			guildRoomRentalSectionData = null;
		}
		if (guildRoomSeedItemData != null) {
			guildRoomSeedItemData.dispose();
			guildRoomSeedItemData = null;
		}
		if (guildRoomSeedLotteryData != null) {
			guildRoomSeedLotteryData.dispose();
			guildRoomSeedLotteryData = null;
		}
		// The farm placement and farm effect containers are released with Clear, while the other
		// guild-room containers around them go through dispose.
		if (guildRoomFarmPlacementData != null) {
			guildRoomFarmPlacementData.Clear();
			guildRoomFarmPlacementData = null;
		}
		if (guildRoomFarmEffectData != null) {
			guildRoomFarmEffectData.Clear();
			guildRoomFarmEffectData = null;
		}
		if (furnitureData != null) {
			furnitureData.dispose();
			furnitureData = null;
		}
		if (furniturePlacementData != null) {
			furniturePlacementData.dispose();
			furniturePlacementData = null;
		}
		if (previewSettingData != null) {
			previewSettingData.dispose();
			previewSettingData = null;
		}
		if (guildRoomHouseCategoryData != null) {
			guildRoomHouseCategoryData.dispose();
			guildRoomHouseCategoryData = null;
		}
		if (guildRoomHouseLevelUpData != null) {
			guildRoomHouseLevelUpData.dispose();
			guildRoomHouseLevelUpData = null;
		}
		if (guildRoomHouseRecipeData != null) {
			guildRoomHouseRecipeData.dispose();
			guildRoomHouseRecipeData = null;
		}
		if (guildRoomHouseSlotData != null) {
			guildRoomHouseSlotData.dispose();
			guildRoomHouseSlotData = null;
		}
		if (voiceSettingsData != null) {
			voiceSettingsData.Dispose();
			voiceSettingsData = null;
		}
		if (switchActionData != null) {
			switchActionData.dispose();
			switchActionData = null;
		}
		if (emotionEffectData != null) {
			emotionEffectData.dispose();
			emotionEffectData = null;
		}
		if (tutorialMovieData != null) {
			tutorialMovieData.dispose();
			tutorialMovieData = null;
		}
		if (appTutorialMovieData != null) {
			appTutorialMovieData.dispose();
			appTutorialMovieData = null;
		}
		if (fieldStatusData != null) {
			fieldStatusData.dispose();
			fieldStatusData = null;
		}
		if (fieldObjectData != null) {
			fieldObjectData.Dispose();
			fieldObjectData = null;
		}
		if (customNPCData != null) {
			customNPCData.Dispose();
			customNPCData = null;
		}
		// The category container is released before the recipe container here, and the shop
		// category before the shop items below. That is the reverse of their declaration order. No
		// block reads another field, so within this method each release stands on its own.
		if (myRoomRecipeCategoryData != null) {
			myRoomRecipeCategoryData.Dispose();
			myRoomRecipeCategoryData = null;
		}
		if (myRoomRecipeData != null) {
			myRoomRecipeData.Dispose();
			myRoomRecipeData = null;
		}
		if (myRoomShopItemCategoryData != null) {
			myRoomShopItemCategoryData.Dispose();
			myRoomShopItemCategoryData = null;
		}
		if (myRoomShopItemData != null) {
			myRoomShopItemData.Dispose();
			myRoomShopItemData = null;
		}
		if (myRoomTypeData != null) {
			myRoomTypeData.Dispose();
			myRoomTypeData = null;
		}
		if (myRoomHousingStatusData != null) {
			myRoomHousingStatusData.Dispose();
			myRoomHousingStatusData = null;
		}
		if (myRoomSizeData != null) {
			myRoomSizeData.Dispose();
			myRoomSizeData = null;
		}
		if (myRoomFurniturePlacementData != null) {
			myRoomFurniturePlacementData.Dispose();
			myRoomFurniturePlacementData = null;
		}
		if (myRoomLevelUpTableData != null) {
			myRoomLevelUpTableData.Dispose();
			myRoomLevelUpTableData = null;
		}
		if (reincarnationTriggerData != null) {
			reincarnationTriggerData.Dispose();
			reincarnationTriggerData = null;
		}
		if (reincarnationLevelCostData != null) {
			reincarnationLevelCostData.Dispose();
			reincarnationLevelCostData = null;
		}
		if (reincarnationBonusData != null) {
			reincarnationBonusData.Dispose();
			reincarnationBonusData = null;
		}
		if (npcUrlData != null) { 
			npcUrlData.dispose(); 
			npcUrlData = null; 
		}
		if (itemElementFixEquipData != null) {
			itemElementFixEquipData.Dispose();
			itemElementFixEquipData = null;
		}
		if (guideLineData != null)
		{
			guideLineData.Dispose();
			guideLineData = null;
		}
		if (itemAstraStockExpData != null)
		{
			itemAstraStockExpData.Dispose();
			itemAstraStockExpData = null;
		}
		if (skillCoolTimeReduceExcludeData != null) {
			skillCoolTimeReduceExcludeData.dispose();
			skillCoolTimeReduceExcludeData = null;
		}
		if (npcFilterData != null)
		{
			npcFilterData.Dispose();
			npcFilterData = null;
		}
		if (questTransportRequestEquipData != null)
		{
			questTransportRequestEquipData.Dispose();
			questTransportRequestEquipData = null;
		}
		if (questGroupData != null) {
			questGroupData.Dispose();
			questGroupData = null;
		}
		if (wvwForceObjectData != null) {
			wvwForceObjectData.Dispose();
			wvwForceObjectData = null;
		}
		if (itemExchangeCategoryData != null)
		{
			itemExchangeCategoryData.Dispose();
			itemExchangeCategoryData = null;
		}
		if (itemExchangeLineupData != null)
		{
			itemExchangeLineupData.Dispose();
			itemExchangeLineupData = null;
		}
		if (myRoomModelRoomData != null)
		{
			myRoomModelRoomData.Dispose();
			myRoomModelRoomData = null;
		}
		if (reincarnationBonusSkillData != null) {
			reincarnationBonusSkillData.Dispose();
			reincarnationBonusSkillData = null;
		}
		if (leagueRankingRewardData != null)
		{
			leagueRankingRewardData.Dispose();
			leagueRankingRewardData = null;
		}
		if (recycleShopData != null)
		{
			recycleShopData.Dispose();
			recycleShopData = null;
		}
		if (reachLevelMessageData != null)
		{
			reachLevelMessageData.Dispose();
			reachLevelMessageData = null;
		}
		if (helpBookData != null) {
			helpBookData.dispose();
			helpBookData = null;
		}
		if (wvwWeaponData != null) {
			wvwWeaponData.Dispose();
			wvwWeaponData = null;
		}
		if (wvwWeaponSkillTableData != null) {
			wvwWeaponSkillTableData.Dispose();
			wvwWeaponSkillTableData = null;
		}
		if (skillBoostTableData != null) {
			skillBoostTableData.Dispose();
			skillBoostTableData = null;
		}
		if (jobDefaultShortcutData != null) {
			jobDefaultShortcutData.Dispose();
			jobDefaultShortcutData = null;
		}
		if (jobDefaultSkillData != null) {
			jobDefaultSkillData.Dispose();
			jobDefaultSkillData = null;
		}
		if (jobExampleAvatarData != null) {
			jobExampleAvatarData.Dispose();
			jobExampleAvatarData = null;
		}
		if (pickupEventData != null) {
			pickupEventData.Clear();
			pickupEventData = null;
		}
		if (cameraZoomData != null) {
			cameraZoomData.Dispose();
			cameraZoomData = null;
		}
		if (cameraShakeData != null) {
			cameraShakeData.Dispose();
			cameraShakeData = null;
		}
		// This is the last container block. After it only the two clip dictionaries remain, and
		// they get no release call; the two lines below simply drop them.
		if (eventDefinesData != null)
		{
			eventDefinesData.Clear();
			eventDefinesData = null;
		}
		


		// Dropped without clearing. The dictionary object stays intact for any other holder of it,
		// and this assignment destroys none of the AnimationClip assets it contains.
		motionAnimClip	= null;
		// Same treatment as the line above. dispose then returns with no result and no record of
		// which blocks actually ran, so a caller cannot tell a first call from a repeated one.
		audioClip		= null;
	}

}
