/*
 * Declares the shared enumerations, small data structs and two response delegates of the Creatures
 * namespace. None of these types carries logic, so their behaviour comes only from the integer
 * values they hold. Many enums end in a Count member with no initializer, which C# sets to one
 * more than the member before it. Several enums start at None = -1 and a few skip zero entirely.
 * Any int can be cast to these enums without a check, so an out-of-range value passes silently.
 * The structs are public-field value types whose defaults are zero, false or null.
 */
namespace Creatures {
/// <summary>
/// Count has no initializer, so it becomes GemCheck (7) + 1 = 8, which equals the number of members
/// including None.
/// </summary>
public enum GachaInducement{
	None = 0,
	EnterDungeonCheck = 1,
	EnterShopCheck = 2,
	DungeonFailCheck = 3,
	DungeonContinueCheck = 4,
	FirstDungeonClearCheck = 5,
	FirstRegionClearCheck = 6,
	GemCheck = 7,
	Count,
}
/// <summary>
/// Count becomes 5 (High 4 + 1), one more than the highest real gacha kind.
/// </summary>
public enum GachaType{
	None = 0,
	Normal = 1,
	Material = 2,
	Premium = 3,
	High = 4,
	Count,
}
/// <summary>
/// Count becomes 14 (GainMixRecipe 13 + 1), and members 1 to 13 are contiguous with no gaps.
/// </summary>
public enum GainType{
	None = 0,
	GainEventGacha = 1,
	GainPrimiumGacha = 2,
	GainCpGacha = 3,
	GainBuyInVipShop = 4,
	GainBuyInEventShop = 5,
	GainBuyInGuildShop = 6,
	GainBuyInRaid = 7,
	GainTowerReward = 8,
	GainEvolve = 9,
	GainFusion = 10,
	GainBuyInHardShop = 11,
	GainSpecialRoulette = 12,
	GainMixRecipe = 13,
	Count,
}
/// <summary>
/// There is no None member, so default(GambleType) and an unset field read as NoRetry (0); there is
/// no Count either.
/// </summary>
public enum GambleType{
	NoRetry = 0,
	Retry = 1,
	EventGamble = 2,
}
public enum GameContents{
	None = 0,
	RuinsMenu = 1,
	AdventMenu = 2,
	GuildMenu = 3,
	PvpMenu = 4,
	RaidMenu = 5,
	ChallengeArenaMenu = 6,
	ChallengeTowerMenu = 7,
	HardModeMenu = 8,
	ItemMenu = 9,
	Count,
}
/// <summary>
/// LoadSuccess is 1, not 0, so a default or unset value reads as None rather than as a successful
/// load.
/// </summary>
public enum GameDataError{
	None = 0,
	LoadSuccess = 1,
	NotSameVersion = 2,
	Mirgation = 3,
	Exception = 4,
}
/// <summary>
/// There is no Count member, and the values run contiguously from None (0) to
/// GameSaveDataForProcess (9).
/// </summary>
public enum GameDataType{
	None = 0,
	Account = 1,
	Chat = 2,
	Mail = 3,
	Option = 4,
	Replay = 5,
	OneDay = 6,
	UserData = 7,
	GameSaveDataForCreature = 8,
	GameSaveDataForProcess = 9,
}
/// <summary>
/// OFF is 0 and ON is 1, so a default value is OFF and casting the int 1 yields ON.
/// </summary>
public enum GameOptionState{
	OFF = 0,
	ON = 1,
}
/// <summary>
/// Count becomes 9; tutorial members 1 to 8 are contiguous after None.
/// </summary>
public enum GameTutorial{
	None = 0,
	TutorialFirstRuins = 1,
	TutorialFirstAdvent = 2,
	TutorialFirstGuild = 3,
	TutorialFirstPvP = 4,
	TutorialFirstRaid = 5,
	TutorialFirstChArena = 6,
	TutorialFirstChTower = 7,
	TutorialItemGachaBegin = 8,
	Count,
}
/// <summary>
/// The letter grades rise in value as they fall in rank, from S = 1 to D = 5, so a numeric
/// less-than puts S before D.
/// </summary>
public enum GradeType{
	None = 0,
	S = 1,
	A = 2,
	B = 3,
	C = 4,
	D = 5,
	Count,
}
/// <summary>
/// Both fields default to 0 when the struct is created with default or new().
/// </summary>
public struct GuildAbilitySkillData{
	public int _skillId;
	public int _skillLevel;
}
public enum GuildAbilityType{
	None = 0,
	AttackAbility = 1,
	DefenceAbility = 2,
	AssistAbility = 3,
	ConvenienceAbility = 4,
	Count,
}
/// <summary>
/// The six creature-donate members run from 8 to 13 in order, so the nth donation maps to 7 + n;
/// for example, the third gives 10. Count becomes 19.
/// </summary>
public enum GuildExpFunction{
	None = 0,
	ApConsume = 1,
	BpConsume = 2,
	GoldDonate = 3,
	BronzeAmmonDonate = 4,
	SilverAmmonDonate = 5,
	GoldAmmonDonate = 6,
	GuildAttendance = 7,
	CreatureDonateFirst = 8,
	CreatureDonateSecond = 9,
	CreatureDonateThird = 10,
	CreatureDonateForth = 11,
	CreatureDonateFifth = 12,
	CreatureDonateSixth = 13,
	StageModeClear = 14,
	InfiniteTowerEnter = 15,
	BloodyArenaEnter = 16,
	RaidEnter = 17,
	PvpWin = 18,
	Count,
}
/// <summary>
/// Master has the smallest nonzero value, so a higher rank has a lower number: Master 1 &lt;
/// Officer 2 &lt; Normal 3. Kickout is 4 and Count becomes 5.
/// </summary>
public enum GuildMemberLevel{
	None = 0,
	Master = 1,
	Officer = 2,
	Normal = 3,
	Kickout = 4,
	Count,
}
public enum GuildQuestFunction{
	None = 0,
	ChallengeArenaEnter = 1,
	ChallengeTowerEnter = 2,
	ClearStageDungeon = 3,
	WinThePvp = 4,
	DonateCreature = 5,
	DonateGold = 6,
	EnterGuildRaid = 7,
	ChallengeArenaWaveClear = 8,
	Count,
}
public enum GuildUpgradeGoal{
	None = 0,
	Donate_Cp = 1,
	Donate_Gold = 2,
	PVP_Win = 3,
	Raid_Clear = 4,
	User_Exp = 5,
	Count,
}
/// <summary>
/// NONE is -1, so default(ITEMPOPUP_SIMPLEINFO_TYPE) is DEFAULT (0), not NONE.
/// </summary>
public enum ITEMPOPUP_SIMPLEINFO_TYPE{
	NONE = -1,
	DEFAULT = 0,
	EVOLUTION_RESULT = 1,
	INFO = 2,
}
/// <summary>
/// There is no Count member; values stop at Gem250 = 3.
/// </summary>
public enum InduceGachaType{
	None = 0,
	RegionClear = 1,
	Gem150 = 2,
	Gem250 = 3,
}
public enum InducePopupType{
	None = 0,
	GachaInduce = 1,
	PurchaseInduce = 2,
}
/// <summary>
/// There is no None member, so default(InvenHideType) is MaxLevel (0). The values run from 0 to 13
/// with no Count.
/// </summary>
public enum InvenHideType{
	MaxLevel = 0,
	NotMaxLevel = 1,
	NotMaxReinforce = 2,
	DifferentRarity = 3,
	Equipped = 4,
	Upgrade = 5,
	MaterialCreature = 6,
	MaxRarity = 7,
	Lock = 8,
	AttackerType = 9,
	BalanceType = 10,
	DefenderType = 11,
	HealerType = 12,
	MageType = 13,
}
/// <summary>
/// None is -1 and Grade starts at 0, so Count becomes 6 (Race 5 + 1), the number of real sort keys.
/// </summary>
public enum InvenSortType{
	None = -1,
	Grade = 0,
	Rarity = 1,
	Level = 2,
	Elemental = 3,
	Cost = 4,
	Race = 5,
	Count,
}
/// <summary>
/// Each member here is one higher than the InventoryType member of the same kind; for example,
/// InventoryExpansion 1 pairs with CreatureInv 0. There is no DedicatedInv in InventoryType to
/// match 6.
/// </summary>
public enum InventoryExpansionType{
	None = 0,
	InventoryExpansion = 1,
	WeaponInventoryExpansion = 2,
	ProtectionInventoryExpansion = 3,
	AccessoryInventoryExpansion = 4,
	RuneInventoryExpansion = 5,
	DedicatedInventoryExpansion = 6,
	Count,
}
/// <summary>
/// The values are contiguous from 0 to 4 with no None or Count, so default(InventoryType) is
/// CreatureInv.
/// </summary>
public enum InventoryType{
	CreatureInv = 0,
	WeaponInv = 1,
	ProtectionInv = 2,
	AccessoryInv = 3,
	RuneInv = 4,
}
/// <summary>
/// Count becomes 8 (WPA 7 + 1).
/// </summary>
public enum ItemGachaSecondType{
	None = 0,
	All = 1,
	Weapon = 2,
	Protection = 3,
	Accessory = 4,
	Rune = 5,
	Dedicated = 6,
	WPA = 7,
	Count,
}
public enum ItemGachaType{
	None = 0,
	Normal = 1,
	Premium = 2,
	High = 3,
	Count,
}
/// <summary>
/// The first three values match InvenSortType (Grade 0, Rarity 1, Level 2), but Count here becomes
/// 3, not 6.
/// </summary>
public enum ItemInvenSortType{
	None = -1,
	Grade = 0,
	Rarity = 1,
	Level = 2,
	Count,
}
/// <summary>
/// Count becomes 22 (IncreaseDamageByTarget 21 + 1); members 1 to 21 are contiguous.
/// </summary>
public enum ItemOptionType{
	None = 0,
	Counter = 1,
	Evasion = 2,
	Fighter = 3,
	Pierce = 4,
	RecoveryIncrease = 5,
	HotRatio = 6,
	Revive = 7,
	AtkRatio = 8,
	AtkValue = 9,
	DefValue = 10,
	HpValue = 11,
	AtkMulti = 12,
	DefMulti = 13,
	DefRatio = 14,
	HpMulti = 15,
	HpRatio = 16,
	HotValue = 17,
	DamageValue = 18,
	ItemCriticalRatio = 19,
	DamageReduce = 20,
	IncreaseDamageByTarget = 21,
	Count,
}
/// <summary>
/// NONE is -1, so an unset value is DEFAULT (0).
/// </summary>
public enum ItemPopupStyle{
	NONE = -1,
	DEFAULT = 0,
	ITEMBOOK = 1,
	INFO = 2,
	INFO_NOGETINFO = 3,
}
/// <summary>
/// Count becomes 67 (TutorialMix 66 + 1). The expansion members 50 to 55 follow the order of
/// InventoryExpansionType 1 to 6, but the numbers differ by 49. A direct cast between the two enums
/// keeps the integer, so (InventoryExpansionType)ItemType.InventoryExpansion is 50, which names no
/// member.
/// </summary>
public enum ItemType{
	None = 0,
	Ap = 1,
	Bp = 2,
	Cp = 3,
	Gem = 4,
	Gold = 5,
	Gp = 6,
	Cash = 7,
	Creature = 8,
	User_Exp = 9,
	ChangeNickName = 10,
	ChangeGuildName = 11,
	GuildBuff = 12,
	Gacha = 13,
	DeckExpantion = 14,
	InventoryExpantion = 15,
	ContinuePlay = 16,
	RaidLastAttack = 17,
	ExtraEnforce = 18,
	ResetRequestEnforce = 19,
	ResetFriendAccompany = 20,
	RetentionGem = 21,
	OverChat = 22,
	GachaTicket = 23,
	CreatureMix = 24,
	CreateGuild = 25,
	RetentionBox = 26,
	VipRefresh = 27,
	PackageItem = 28,
	CpGacha = 29,
	GoldBuff = 30,
	GemRoulette = 31,
	SweepTicket = 32,
	EventGacha = 33,
	StreakGacha = 34,
	Token = 35,
	RandomToken = 36,
	AgainMix = 37,
	GemSpecialRoulette = 38,
	RetryRoulette = 39,
	SpecialRoulettePoint = 40,
	GuildGold = 41,
	ChangeGuildAbility = 42,
	AchievePackageItem = 43,
	LuckyRubyFestivalItem = 44,
	RaidDown = 45,
	DC = 46,
	RandomDC = 47,
	RP = 48,
	ItemGachaTicket = 49,
	InventoryExpansion = 50,
	WeaponInventoryExpansion = 51,
	ProtectionInventoryExpansion = 52,
	AccessoryInventoryExpansion = 53,
	RuneInventoryExpansion = 54,
	DedicatedInventoryExpansion = 55,
	CreatureItem = 56,
	MixRecipe = 57,
	AD = 58,
	RandomAD = 59,
	ChTwRecharge = 60,
	ChTwSet = 61,
	ItemGacha = 62,
	StreakItemGacha = 63,
	EventItemGacha = 64,
	UnequipItem = 65,
	TutorialMix = 66,
	Count,
}
/// <summary>
/// Count becomes 8 (Japanese 7 + 1).
/// </summary>
public enum Language{
	None = 0,
	Korean = 1,
	English = 2,
	TraditionalCN = 3,
	SimplifiedCN = 4,
	Thai = 5,
	Vietnamese = 6,
	Japanese = 7,
	Count,
}
/// <summary>
/// _language is a string, not the Language enum, so no enum cast applies. Both fields default to
/// null.
/// </summary>
public struct LanguageData{
	public string _language;
	public string _text;
}
/// <summary>
/// Within each tier, the number 3 rank has the lowest value, for example Bronze3 2 &lt; Bronze2 3
/// &lt; Bronze1 4. Values rise up to Master 17, and Count becomes 18.
/// </summary>
public enum LeagueType{
	None = 0,
	Unrank = 1,
	Bronze3 = 2,
	Bronze2 = 3,
	Bronze1 = 4,
	Silver3 = 5,
	Silver2 = 6,
	Silver1 = 7,
	Gold3 = 8,
	Gold2 = 9,
	Gold1 = 10,
	Platinum3 = 11,
	Platinum2 = 12,
	Platinum1 = 13,
	Diamond3 = 14,
	Diamond2 = 15,
	Diamond1 = 16,
	Master = 17,
	Count,
}
/// <summary>
/// BundleStart (2) and BundleEnd (10) have the lowest and highest bundle values, with the
/// per-bundle fields 3 to 9 between them. PatchVersion is 1.
/// </summary>
public enum LineType{
	None = 0,
	PatchVersion = 1,
	BundleStart = 2,
	BundleName = 3,
	BundleLanguage = 4,
	BundleCrc = 5,
	BundleVersion = 6,
	BundleSize = 7,
	BundleUrl = 8,
	AssetName = 9,
	BundleEnd = 10,
}
public enum LogRemainType{
	None = 0,
	GuildLog = 1,
	GuildExpLog = 2,
	GuildGoldLog = 3,
	GuildRaidLog = 4,
	ChatAndGuildLog = 5,
	LuckyRubyFestivalLog = 6,
	Count,
}
/// <summary>
/// By default, _ip and _protocolVersion are null and _port is 0.
/// </summary>
public struct LoginServerInfo{
	public string _ip;
	public int _port;
	public string _protocolVersion;
}
/// <summary>
/// MainTutorialCount is an ordinary member with value 4, placed before Gamble (5). Count is set
/// explicitly to 6, so the two are different numbers.
/// </summary>
public enum MainTutorialNo{
	DoNotStart = -1,
	InGameTutorial = 0,
	CreateCreature = 1,
	DeckSetting = 2,
	BasicTutorialReward = 3,
	MainTutorialCount = 4,
	Gamble = 5,
	Count = 6,
}
/// <summary>
/// Count is set explicitly to 9, which matches PG 8 + 1.
/// </summary>
public enum MarketPlatform{
	None = 0,
	IOS = 1,
	GOOGLE = 2,
	NAVER = 3,
	ONE = 4,
	MYCARD = 5,
	OBLEREX = 6,
	EDITOR = 7,
	PG = 8,
	Count = 9,
}
/// <summary>
/// Count becomes 65 (WelcomeReward 64 + 1). The values are contiguous from 0, so the highest member
/// is Count - 1.
/// </summary>
public enum MessageParsingType{
	None = 0,
	Normal = 1,
	LeagueReward = 2,
	RaidReward = 3,
	NewJoinedMember = 4,
	ChangeGuildMaster = 5,
	ChangeGuildName = 6,
	SummonedComplete = 7,
	SuccessRaid = 8,
	FailRaid = 9,
	JoinRequest = 10,
	AcceptRequest = 11,
	RejectRequest = 12,
	GetGoodCreature = 13,
	LeaveGuild = 14,
	ChangeMemberLevelUp = 15,
	ChangeMemberLevelDown = 16,
	KickOutMember = 17,
	BonusGemMail = 18,
	SupportRequest = 19,
	ReplayShare = 20,
	CreatureMaxLevel = 21,
	AttendanceReward = 22,
	MonthlyReward = 23,
	TutorialRewardMail = 24,
	GuildAttendanceReward = 25,
	ComeBackReward = 26,
	CouponReward = 27,
	StreakAttendanceReward = 28,
	CloseBetaTestReward = 29,
	OpenBetaStartReward = 30,
	ComeBackRetentionReward = 31,
	OpenBetaStartRetentionReward = 32,
	PackageItemMail = 33,
	SupportedCreature = 34,
	GiveKeyCreature = 35,
	ChallengeArenaReward = 36,
	FriendPresent = 37,
	SweepTicketRewrd = 38,
	FriendHelpReward = 39,
	RecommendReward = 40,
	TakeRecommendReward = 41,
	RecommendCumulationReward = 42,
	FirstPurchaseReward = 43,
	HighUpgradeSuccess = 44,
	ChangeGuildLevel = 45,
	LearnGuildAbility = 46,
	ChangeGuildAbility = 47,
	AcquiredPrivateGuildExp = 48,
	AcquiredPrivateGuildGold = 49,
	BuyingGuildItem = 50,
	ReceivingGuildItem = 51,
	MasterAuthoriyAutoDelegation = 52,
	TowerFirstClrearReward = 53,
	LuckyRubyFestivalGainRuby = 54,
	RaidLevelDown = 55,
	TrancendSuccess = 56,
	GiveKeyCreatureReward = 57,
	DamageTotalReward = 58,
	GuildRaidReward = 59,
	ArenaClearReward = 60,
	ArenaWaveReward = 61,
	GetGoodItem = 62,
	ItemEvoSuccess = 63,
	WelcomeReward = 64,
	Count,
}
public enum MixRecipeType{
	None = 0,
	FixedMix = 1,
	LimitedMix = 2,
	Count,
}
/// <summary>
/// There is no member with value 0, so default(MovementType) is 0 and matches no named direction.
/// </summary>
public enum MovementType{
	Left = 1,
	Right = 2,
	Up = 3,
	Down = 4,
}
public enum NetHandlerType{
	None = 0,
	Login = 1,
	Game = 2,
	Chat = 3,
	Arena = 4,
}
/// <summary>
/// None is -1 and real entries start at 0. Count becomes 34 (33 + 1), which equals the number of
/// members excluding None and Count.
/// </summary>
public enum NoParamsFuncType{
	None = -1,
	CloseTutorialHelpText = 0,
	HideArrow = 1,
	CreateDungeonObject = 2,
	CreateNpcEnemy = 3,
	CreatePlayer = 4,
	CreateFriend = 5,
	ApplyLeaderSkill = 6,
	ChangeTurn = 7,
	SetPlayerTurnEffect = 8,
	SetEnemyTurnEffect = 9,
	CombatStateNone = 10,
	ReviveAllPlayerCreature = 11,
	DestroyAllDeadPlayer = 12,
	RunResult = 13,
	ChargingEnergyAllPlayer = 14,
	ShowMoveableMark = 15,
	ShowSelectTileMark = 16,
	CheckDeadEnemyFreeCombat = 17,
	ResetArrowRotation = 18,
	CheckAutoButton = 19,
	GoToMainMenu = 20,
	ForceCloseTutorialButton = 21,
	CheckWithDirection = 22,
	HideContentArrow = 23,
	ContinueTutorial = 24,
	EnableOpenDirection = 25,
	SetGambleDirection = 26,
	ClearTutorialGuildJoin = 27,
	OpenRecommendEventPopup = 28,
	SetWaitForResponseMsg = 29,
	CloseAllPopup = 30,
	ShowStoryArrow = 31,
	SetArrowToGambleDirectionCloseButton = 32,
	CheeckEquipItemForHeroine = 33,
	Count,
}
/// <summary>
/// The Response type is qualified with the lowercase namespace creatures. C# names are
/// case-sensitive, so that namespace is different from the enclosing Creatures one. The delegate
/// receives an int id with the message and returns a bool.
/// </summary>
public delegate bool NotifyDelegate(int rmiId, creatures.Response msg);
public enum OPEN_STYLE{
	NONE = 0,
	FADEIN = 1,
	PUNCHSCALE = 2,
}
public enum ObjectSetType{
	None = 0,
	Construct = 1,
	Consumable = 2,
	FieldSkill = 3,
	Count,
}
public enum ObjectType{
	None = 0,
	ActiveAndDestroy = 1,
	ActiveAndRemain = 2,
	Block = 3,
	CreateAndActive = 4,
	Count,
}
/// <summary>
/// The date is stored as three separate int fields with no range checks, and all three default to
/// 0.
/// </summary>
public struct OneDayCheckData{
	public string _url;
	public int _year;
	public int _month;
	public int _day;
}
/// <summary>
/// None is -1, so default(PRELOAD_FAIL) is FAIL (0). SUCCESS is the highest value at 2.
/// </summary>
public enum PRELOAD_FAIL{
	None = -1,
	FAIL = 0,
	FAIL_LOADGAMEDATA = 1,
	SUCCESS = 2,
}
public enum PRELOAD_TYPE{
	None = -1,
	CREATURE = 0,
	EFFECTCOMBAT = 1,
	EFFECTNGUI = 2,
	EFFECTNGUICOMMON = 3,
	DUNGEONCOMMON = 4,
	SYSTEMPREFAB = 5,
	Count = 6,
}
public enum PackageStandardType{
	None = 0,
	UserRankStandard = 1,
	AcquiredStarStandard = 2,
	Count,
}
/// <summary>
/// None is -1; Count is set explicitly to 68, matching CheckMaterialCreature 67 + 1.
/// </summary>
public enum ParamsFuncType{
	None = -1,
	ChargingEnergy = 0,
	CreateInputPlayer = 1,
	CreateIntputListPlayers = 2,
	CreateInputDungeonObject = 3,
	OpenTalkBox = 4,
	UseSkill = 5,
	UseSkillBySkillId = 6,
	SetMoveTarget = 7,
	SetMoveTargetHealPotion = 8,
	ShowArrowToHealPotion = 9,
	ShowFingerToHealPotion = 10,
	SetIndicateSkillBtn = 11,
	SetTutorialState = 12,
	ShowAnimationText = 13,
	ShowAllUI = 14,
	ChangeCombatState = 15,
	PrintWarningMessage = 16,
	ShowAnimText = 17,
	DeadAllPlayerCreatureBySkill = 18,
	PreLoadCreature = 19,
	SetArrowToInGame = 20,
	ShowAutoButton = 21,
	RunResult = 22,
	SetHP = 23,
	ShowImagePrefab = 24,
	CompleteScenario = 25,
	CompleteTutorial = 26,
	OpenTutorialHelpText = 27,
	ArrowChangeRotation = 28,
	SetArrowToTabBtn = 29,
	SetArrowToTopTabBtn = 30,
	SetArrowToViewButton = 31,
	SetArrowToListViewer = 32,
	SetArrowToFriendSeleteButton = 33,
	SetArrowToCreatureDeck = 34,
	SetArrowToCreaturePopupButton = 35,
	SetArrowToPortraitPopup = 36,
	SetArrowToInventory = 37,
	SetArrowToMaterialCreatureInInventory = 38,
	SetArrowToCreatureInventoryByType = 39,
	SetArrowToCreatureBag = 40,
	SetArrowToDungeonButton = 41,
	SetArrowToEnterDungeon = 42,
	SetArrowToLevelUpAndEvolutionButton = 43,
	SetArrowToSystemPopupButton = 44,
	SetArrowToSkillLevelUpPopupDoneButton = 45,
	SetArrowToRegion = 46,
	SetArrowToDungeon = 47,
	SetArrowToEnterChTowerButton = 48,
	SetArrowToEnterBloodArenaButton = 49,
	SetArrowToChTowerListViewTouch = 50,
	SetArrowToChTowerSweepButtonTouch = 51,
	SetArrowToRaidRewardBtn = 52,
	SetArrowToChArenaRewardButtonTouch = 53,
	SetArrowToShopPopupTabButton = 54,
	SetArrowToListPopup = 55,
	SetArrowToPopupCloseButton = 56,
	SetArrowToViewTouch = 57,
	SetArrowToItemProtectionSlot = 58,
	SetArrowToItemEquipTarget = 59,
	SetArrowToItemEquipButton = 60,
	SetArrowToItemPopupButton = 61,
	SetArrowToShopGambleButton = 62,
	ClosePopup = 63,
	RunUIDirection = 64,
	SetArrowToPos = 65,
	EnableBackCollider = 66,
	CheckMaterialCreature = 67,
	Count = 68,
}
/// <summary>
/// Values start at 1 with no zero member, so a default Parts value is 0 and names nothing.
/// </summary>
public enum Parts{
	Title = 1,
	Next = 2,
	Prev = 3,
	ImageParent = 4,
}
public enum PatternChange{
	None = 0,
	ChanceRate = 1,
	HpRemain = 2,
	StartArea = 3,
	TurnCount = 4,
	Count,
}
public enum PatternType{
	None = 0,
	Shuffle = 1,
	Normal = 2,
	Count,
}
/// <summary>
/// The values are sparse: 1 to 3, then 10, 20 to 22, and so on up to 671. A number in a gap, such
/// as 4, can still be cast here without error but matches no member.
/// </summary>
public enum PopupUINo{
	SystemSmallPopup = 1,
	SearchPopup = 2,
	HelpPopup = 3,
	IconCostValuePopup = 10,
	PortraitSmallPopup = 20,
	PortraitLargePopup = 21,
	PortraitMailPopup = 22,
	InputSmallPopup = 30,
	InputMiddlePopup = 31,
	InputLargePopup = 32,
	BenefitPopup = 40,
	GuildOptionPopup = 51,
	GuildAbilityEquipPopup = 52,
	GuildGoldDonatePopup = 53,
	GuildAttendanceRewardPopup = 54,
	GuildRankingPopup = 55,
	GuildActivityLogListPopup = 56,
	GuildRaidHistoryPopup = 58,
	GuildRaidRankingPoup = 59,
	GuildRaidRewardPopup = 60,
	ShopPopup = 61,
	DailyRewardPopup = 70,
	SkillLevelUpPopup = 80,
	SkillUpgradeLevelUpPopup = 81,
	BuffHelpPopup = 90,
	ChallengeArenaRankingPopup = 91,
	ChallengeArenaRewardPopup = 92,
	ChallengeArenaDeckPopup = 93,
	CreaturePopup = 100,
	GambleDirectionPopup = 101,
	EvolutionDirectionPopup = 102,
	UpgradeDirectionPopup = 103,
	BigGambleDirectionPopup = 104,
	RaidGambleDirectionPopup = 105,
	MixDirectionPopup = 106,
	ReinforceDirectionPopup = 107,
	BigCpGambleDirectionPopup = 108,
	TranscendenceDirectionPopup = 109,
	SpecialMixPopup = 110,
	ItemPopup = 150,
	ItemLevelUpDirectionPopup = 151,
	ItemEvolutionDirectionPopup = 152,
	ItemGambleDirectionPopup = 153,
	ItemBigGambleDirectionPopup = 154,
	CreditPopup = 200,
	BonusRoulettePopup = 300,
	SelectLanguagePopup = 301,
	StarRewardPopup = 303,
	FirstPurchaseEventPopup = 306,
	LevelUpRequestPopup = 310,
	LevelUpSupportPopup = 311,
	StoryModeSelectPopup = 320,
	DungeonHelpPopup = 330,
	GetInfoCreaturePopup = 400,
	RecommendEventPopup = 401,
	InviteSNSFriendsListPopup = 402,
	PurchaseEventPopup = 403,
	NewUserDailyRewardpopup = 404,
	SweepTicketPopup = 500,
	HotTimePopup = 602,
	MailReceiveAllPopup = 603,
	SMSPurchasePopup = 604,
	RaritySelectPopup = 605,
	MultipleSellPopup = 606,
	PopupShop = 607,
	FacebookFriendListPopup = 609,
	RubyBoxPopup = 610,
	CpGachaSelectPopup = 611,
	ChallengeTowerSweepPopup = 612,
	AttainmentPackagePopup = 620,
	PlayTimeRewardPopup = 630,
	AutoLoopSystemPopup = 640,
	PvPAttackChoicePopup = 641,
	LuckyRubyFestivalPopup = 650,
	RaidLevelDownPopup = 660,
	PvPLeagueInfoPoup = 670,
	PvPSeasonRewardPopup = 671,
}
public enum PortraitState{
	Empty = 0,
	Unknown = 1,
	Normal = 2,
	Equipped = 3,
	Checked = 4,
	Upgrade = 5,
	Count,
}
/// <summary>
/// Every field is an int and defaults to 0, including _creatureId.
/// </summary>
public struct PrevCreatureGameData{
	public int _creatureId;
	public int _attack;
	public int _defence;
	public int _critical;
	public int _hp;
	public int _level;
	public int _plusLevel;
	public int _transcendenceLevel;
}
public enum ProductBadgeShow{
	None = 0,
	Recommand = 1,
	First = 2,
	TimeLimit = 3,
	Count,
}
public enum ProductType{
	None = 0,
	Normal = 1,
	Event = 2,
	Vip = 3,
	Hard = 4,
	GuildGift = 5,
	RubyFestival = 6,
	Hell = 7,
	SpecialMixRecipe = 8,
	Advent = 9,
	Raid = 10,
	Count,
}
public enum PurchaseEventType{
	None = 0,
	PurchaseGemEvent = 1,
	UseGemEvent = 2,
	RankEvent = 3,
	AttendanceEvent = 4,
	EventGacha = 5,
	ArenaWaveReward = 6,
}
/// <summary>
/// All six int fields default to 0 and isActive defaults to false, so a default instance reads as
/// inactive.
/// </summary>
public struct PvPHotTimeEvent{
	public int ladderBonus;
	public int goldBonus;
	public int cpBonus;
	public int bpBonus;
	public int startTime;
	public int endTime;
	public bool isActive;
}
public enum PvpMacroChatType{
	None = 0,
	Greeting = 1,
	Apology = 2,
	Praise = 3,
	Thanks = 4,
	Mistakes = 5,
	Pressing = 6,
	Provoke = 7,
	Ridicule = 8,
	Effort = 9,
	Imoticon1 = 10,
	Imoticon2 = 11,
	Imoticon3 = 12,
	Imoticon4 = 13,
	Imoticon5 = 14,
	Imoticon6 = 15,
	Imoticon7 = 16,
	Imoticon8 = 17,
	Imoticon9 = 18,
	Imoticon10 = 19,
	Imoticon11 = 20,
	Imoticon12 = 21,
	Count,
}
public enum PvpMacroType{
	None = 0,
	Text = 1,
	Images = 2,
	Animation = 3,
	Count,
}
public enum PvpRewardFunction{
	None = 0,
	PvpWin = 1,
	Count,
}
public enum RAID_DAMAGERANK{
	RANK_S = 0,
	RANK_A = 1,
	RANK_B = 2,
	RANK_C = 3,
	COUNT = 4,
}
/// <summary>
/// There is no access modifier, so this enum is internal and cannot appear in the public signatures
/// of the other types in the namespace.
/// </summary>
enum REWARD_RECEIVE_TYPE{
	NOT_RECEIVE = 0,
	RECEIVING = 1,
	RECEIVED = 2,
}
public enum RaceType{
	None = 0,
	Beast = 1,
	Devil = 2,
	Dragon = 3,
	Fairy = 4,
	God = 5,
	Human = 6,
	Material = 7,
	Spirit = 8,
	RaidKey = 9,
	Machine = 10,
	Count,
}
/// <summary>
/// _itemType defaults to ItemType.None because that member is 0; _rewardNo and _rewardAmount
/// default to 0.
/// </summary>
public struct RaidRewardData{
	public ItemType _itemType;
	public int _rewardNo;
	public int _rewardAmount;
}
public enum RaidType{
	None = 0,
	Fixed = 1,
	Limit = 2,
	Count,
}
public enum RakingType{
	None = 0,
	Rank = 1,
	Cumulate = 2,
	UserRaidTotalDamage = 3,
	Wave = 4,
	Count,
}
public enum RecommendRewardFunction{
	None = 0,
	RecommendReward = 1,
	RecommendReward1st = 2,
	RecommendReward2nd = 3,
	RecommendReward3rd = 4,
	RecommendReward4th = 5,
	RecommendReward5th = 6,
	Count,
}
public enum RegionState{
	Normal = 0,
	Cleared = 1,
	New = 2,
	Lock = 3,
}
public enum RegionType{
	None = 0,
	Normal = 1,
	Ruins = 2,
	Advent = 3,
	Raid = 4,
	BattleField = 5,
	Tutorial = 6,
	ChallengeArena = 7,
	ChallengeTower = 8,
	Hard = 9,
	Hell = 10,
	Count,
}
public enum RequestUpgradeViewState{
	ReceivedList = 0,
	SelectSupport = 1,
}
public enum ResDirectionType{
	None = 0,
	Area = 1,
	Bag = 2,
	Gold = 3,
	All = 4,
	Count,
}
/// <summary>
/// Unlike NotifyDelegate, this takes only the message, with no id, and returns nothing.
/// </summary>
public delegate void ResponseDelegate(creatures.Response msg);
/// <summary>
/// None is -1, so default(ResultState) is Victory (0), not None. Count becomes 9 (GoNextWave 8 +
/// 1).
/// </summary>
public enum ResultState{
	None = -1,
	Victory = 0,
	Defeat = 1,
	ChallengeArenaTimeOver = 2,
	ChallengeArenaClear = 3,
	Draw = 4,
	Giveup = 5,
	GoNextArea = 6,
	Continue = 7,
	GoNextWave = 8,
	Count,
}
/// <summary>
/// The values jump from 3 to 91, 92 and 99, and there is no zero member, so a default value names
/// no root.
/// </summary>
public enum RootNo{
	UserInfo = 1,
	TabView = 2,
	ContentsView = 3,
	AttachUI = 91,
	PopupUI = 92,
	BackButton = 99,
}
/// <summary>
/// NONE is -1 and MATERIAL to LEGEND run contiguously from 0 to 4. That makes COUNT, set to 5, the
/// number of grades above NONE.
/// </summary>
public enum SELECT_GRADE{
	NONE = -1,
	MATERIAL = 0,
	NORMAL = 1,
	HERO = 2,
	UNIQUE = 3,
	LEGEND = 4,
	COUNT = 5,
}
/// <summary>
/// The members run from 0 to 5 while their names end in 1 to 6; for example, RAIRITY_3 is 2. COUNT
/// is 6.
/// </summary>
public enum SELECT_RAIRITY{
	NONE = -1,
	RAIRITY_1 = 0,
	RAIRITY_2 = 1,
	RAIRITY_3 = 2,
	RAIRITY_4 = 3,
	RAIRITY_5 = 4,
	RAIRITY_6 = 5,
	COUNT = 6,
}
public enum SKILL_VALUETYPE{
	None = 0,
	Value = 1,
	Ratio = 2,
	Multi = 3,
}
/// <summary>
/// Only None exists, so Count becomes 1.
/// </summary>
public enum ScenarioNo{
	None = 0,
	Count,
}
/// <summary>
/// None is -1, so default(SceneList) is Logo (0). Count is set explicitly to 7.
/// </summary>
public enum SceneList{
	None = -1,
	Logo = 0,
	Title = 1,
	Contents = 2,
	Dungeon = 3,
	Loading = 4,
	Create = 5,
	Prologue = 6,
	Count = 7,
}
public enum SceneLoadType{
	None = 0,
	SceneName = 1,
	SceneNum = 2,
}
public enum SecondAbilityState{
	None = 0,
	ByAttack = 1,
	ByPierce = 2,
	ByCounter = 3,
	BySkill = 4,
}
public enum SelectType{
	SellCreature = 0,
	SellCreatureItem = 1,
}
/// <summary>
/// Count is set explicitly to 14, matching PG 13 + 1.
/// </summary>
public enum ServiceNations{
	None = 0,
	KOR = 1,
	USA = 2,
	TWN = 3,
	VNM = 4,
	THA = 5,
	CHN = 6,
	SEA = 7,
	MARKETING = 8,
	AUDIT = 9,
	HWAN = 10,
	JOON = 11,
	Global = 12,
	PG = 13,
	Count = 14,
}
/// <summary>
/// Count becomes 28 (NormalShop 27 + 1); members 1 to 27 are contiguous.
/// </summary>
public enum ShopCategory{
	None = 0,
	Gamble = 1,
	Charge = 2,
	ApBp = 3,
	Vip = 4,
	Guild = 5,
	Event = 6,
	TutorialGamble = 7,
	MycardCharge = 8,
	HardMode = 9,
	GoldShop = 10,
	ChargeVNM = 11,
	ChargeSEA = 12,
	ChargeOne = 13,
	ChargeKorGoogle = 14,
	ChargeKorIOS = 15,
	AdvanceGuild = 16,
	MasterGuild = 17,
	DCShop = 18,
	ChargeGlobal = 19,
	ADShop = 20,
	RpShop = 21,
	ItemGamble = 22,
	TutorialItemGamble = 23,
	Cp = 24,
	TutorialCpGamble = 25,
	ChargePG = 26,
	NormalShop = 27,
	Count,
}
public enum SideType{
	None = 0,
	Ally = 1,
	Both = 2,
	Enemy = 3,
	Count,
}
/// <summary>
/// None is -1, so default(Situation) is Bind (0). Count becomes 3.
/// </summary>
public enum Situation{
	None = -1,
	Bind = 0,
	Stun = 1,
	Disarmament = 2,
	Count,
}
public enum SkillCasterType{
	None = 0,
	Creature = 1,
	Field = 2,
	Object = 3,
	User = 4,
	Guild = 5,
	Count,
}
/// <summary>
/// Count becomes 7 (ActiveAndDebuff 6 + 1).
/// </summary>
public enum SkillPrimaryType{
	None = 0,
	Active = 1,
	Buff = 2,
	Debuff = 3,
	Ability = 4,
	ActiveAndBuff = 5,
	ActiveAndDebuff = 6,
	Count,
}
}
