/*
 * Game-wide enumerations for scenes, buttons, items, dress categories, audio, layers, store
 * products and UI states. Many members carry explicit numbers grouped into ranges by game area,
 * and some carry EnumDesc text keys. Those numbers and keys, not declaration order, give each
 * member its identity, so changing one changes every value stored or compared by it.
 */
using System;

public enum BooProgressType
{
	Me,
	LeftType,
	RightType,
}

/// <summary>
/// None comes first, so an unset CCColorType field reads as None.
/// </summary>
public enum CCColorType
{
	None,
	Red,
	Blue,
	Green,
	Yellow,
	Purple,
	Powder,
	Young,
	Orange,
	Naturals,
	Azure,
}

public enum CCShaderType
{
	Transparent_Non,
	Transparent_Half,
	Transparent_All,
}

public enum CharacterAniStatus
{
	Non,
	Basic,
	BasicToSpecial,
	Special,
	SpecialToBasic,
}

public enum CharacterPart
{
	Non,
	Head,
	Body,
	Left_Foot,
	Right_Foot,
}

/// <summary>
/// Has the same first five members in the same order as GameLanguage, so casting between the two by
/// number keeps those five matched.
/// </summary>
public enum TallenorLanguage
{
	English,
	ChineseSimplified,
	Japanese,
	Korean,
	ChineseTraditional,
}

public enum BrideTix
{
	Unknown,
	iOS,
	Amazon,
	GooglePlay,
	WP8,
}

/// <summary>
/// Member names are lowercase, so ToString yields lowercase text.
/// </summary>
public enum Colors
{
	aqua,
	black,
	blue,
	brown,
	cyan,
	darkblue,
	fuchsia,
	green,
	grey,
	lightblue,
	lime,
	magenta,
	maroon,
	navy,
	olive,
	purple,
	red,
	silver,
	teal,
	white,
	yellow,
}

public enum CoverPhotoID
{
	CS_Cover_01,
	CS_Cover_02,
	CS_Cover_03,
	CS_Cover_04,
	CS_Cover_05,
	CS_Cover_06,
	CS_Cover_07,
	CS_Cover_08,
	CS_Cover_09,
	CS_Cover_10,
}

/// <summary>
/// None is last here, so the default value 0 is Both.
/// </summary>
public enum DragMoveType
{
	Both,
	Horizontal,
	Vertical,
	None,
}

/// <summary>
/// Each EnumDesc gives a lowercase text key that need not match the member name: Headdress maps to
/// "headgear" and Shoes to "shoe".
/// </summary>
public enum DressType
{
	[EnumDesc("none")]
	None = 0,
	[EnumDesc("bottom")]
	Bottom = 1,
	[EnumDesc("choker")]
	Choker = 2,
	[EnumDesc("glass")]
	Glass = 3,
	[EnumDesc("headgear")]
	Headdress = 4,
	[EnumDesc("shoe")]
	Shoes = 5,
	[EnumDesc("tattoo")]
	Tattoo = 6,
	[EnumDesc("top")]
	Top = 7,
	[EnumDesc("dress")]
	Dress = 8,
}

/// <summary>
/// Marked Serializable, so Unity stores these values as their numbers. The thousands digit groups
/// clips by area (1xxx buttons, 4xxx home, 5xxx party, 7xxx bedroom). Declaration order does not
/// follow the numbers; for example, Gift_Open 3003 is listed before 3001.
/// </summary>
[Serializable]
public enum GameAudioType
{
	None = 0,
	Button_Normal = 1001,
	Button_Category = 1002,
	Button_Item = 1003,
	Button_Photo = 1004,
	Button_StarTouch = 1007,
	Button_Complete = 1008,
	Gift_Effect = 2001,
	Gift_Star_Drop = 2002,
	Gift_Open = 3003,
	Character_Home_StartDrag = 3001,
	GetFree = 3100,
	Home_Model_Click = 4001,
	Home_Model_Putdown = 4002,
	Home_Gift_Look = 4003,
	Home_Gift_Falldown = 4004,
	Home_Gift_Click_1 = 4005,
	Home_Gift_Click_2 = 4006,
	Party_ScreenShoot = 5001,
	Party_Caidai = 5002,
	Party_Bubble = 5003,
	Party_Star = 5004,
	Party_Fangk = 5005,
	Button_Partybulid_Category = 5006,
	Button_Partybulid_Item = 5007,
	Button_Partyplay_Item = 5008,
	Party_BgMusic_01 = 5101,
	Party_BgMusic_02 = 5102,
	Party_BgMusic_03 = 5103,
	Party_BgMusic_04 = 5104,
	Party_BgMusic_05 = 5105,
	Party_BgMusic_06 = 5106,
	Bedroom_alarm = 7001,
	Bedroom_toy = 7002,
	Bedroom_Radio_01 = 7003,
	Bedroom_Radio_02 = 7004,
	Homeplay_Skipping_CountDown = 7100,
}

public enum GameBgMusicType
{
	Default,
	CoverAndMap,
	Spa,
	DressupAndMakeup,
	Dance_Music,
	Dance_Entrance,
	Dance_Select,
	Dance_Finished,
	PhotoAndRole,
	Wedding_Ceremony,
}

/// <summary>
/// Numbers group buttons by screen: single digits and teens for general actions, 2x for photo, 3xx
/// for race, 5xx for contest, 1xxx for grid and menu, and 9xxx for store, with gaps left between
/// groups.
/// </summary>
public enum GameButtonID
{
	None = 0,
	Scene_Back = 1,
	Popup_Close = 2,
	Scene_Gift = 3,
	Popup_Sure = 4,
	RateUs_Ask = 5,
	Go_Next = 6,
	Show_stagarm = 12,
	GoStore = 13,
	Photo_PickImageByAlbum = 20,
	Photo_ChangeCamera = 21,
	Photo_SwitchToCamera = 22,
	Photo_SwitchToImageBg = 23,
	Photo_ParticleEffect = 24,
	Photo_ScreenShot = 25,
	Photo_SavePhoto = 26,
	Mobile_EnterPhoto = 27,
	Mobile_DeletedItem = 28,
	Photo_Deleted_Sticker = 29,
	Photo_Photoshot = 30,
	Photo_PopupClose = 31,
	Photo_OpenTalkPanel = 32,
	Dress_GoContest = 35,
	CoverShoot_SavePhoto = 40,
	Normal_SwitchScene = 101,
	Map_Party = 201,
	Map_PartyTime = 202,
	Map_EnterHome = 203,
	Race_Pause = 301,
	Race_Rause_Back = 302,
	Race_Replay = 303,
	Race_Pause_ReturnHome = 304,
	Race_CloseGift = 305,
	Park_Stop_Game = 401,
	Contest_SelectLeft = 501,
	Contest_SelectRight = 502,
	Contest_SureBegin = 503,
	Contest_Final_backMap = 504,
	Contest_Final_backDress = 505,
	Contest_swtich_Prize = 506,
	Grid_Next = 1001,
	Grid_Prev = 1002,
	Scene_Check = 1003,
	Scene_Test = 1004,
	Menu_Up = 1005,
	Menu_Down = 1006,
	Menu_Left = 1007,
	Menu_Right = 1008,
	Party_Start = 2101,
	Party_PhotoShot = 2102,
	CS_Result_OK = 3001,
	CS_Result_Save = 3002,
	CS_SavePhoto = 3003,
	CS_Result_Close = 3004,
	Feed_OpenGift = 4001,
	Feed_AddFood = 4002,
	Store_Restore = 9001,
	Store_Gostore = 9002,
	Store_God = 9003,
	Store_Reset = 9004,
	Store_Ministore = 9005,
}

/// <summary>
/// EnumDesc supplies each character's display text, while the member names themselves are only
/// numbered.
/// </summary>
public enum GameCharacterID
{
	[EnumDesc("none")]
	None = 0,
	[EnumDesc("Jack")]
	Character_1 = 1,
	[EnumDesc("Cooper")]
	Character_2 = 2,
	[EnumDesc("Lucy")]
	Character_3 = 3,
	[EnumDesc("Daisy")]
	Character_4 = 4,
	[EnumDesc("Noear")]
	Character_Noear = 5,
}

/// <summary>
/// None is -1 and Basic is 0, so an unset field reads as Basic, not None.
/// </summary>
public enum GameDressGroup
{
	Basic = 0,
	Random_All = 1,
	Random_Unlock = 2,
	Random_Lock = 3,
	Spa_Towel = 4,
	None = -1,
}

public enum GameDressMainCategory
{
	Non,
	Dressup,
	Makeup,
	Skins,
	Spa,
	Role,
}

public enum GameDressSubCategory
{
	Non,
	Longdress,
	Shortdress,
	Dress,
	Skirt,
	Hair,
	Crown,
	Necklace,
	Earrings,
	Gloves,
	Handchain,
	Stockings,
	Shoes,
	Stick,
	Suit,
	Package,
	Scarf,
	Skin,
	Hat,
	Glasses,
	cheek,
	eyeshadow,
	eyeliner,
	eyelash,
	eyebrow,
	lipstick,
	lip_gloss,
	eyecolor,
	painting,
	ball_pen,
	cleanser,
	nosestrip,
	pimple,
	mask,
	steam,
	pouch,
	concealer,
	perfume,
	Tops,
	Pants,
	Wings,
	Accessories,
	Vmask,
	Fur,
	Towel,
	Bottom,
	Coverups,
	Swimwear,
	Bracelet,
	Jewelry,
	Bouquet,
	Veil,
	VeilGloves,
	Ring,
	BridemaidsDress,
	BridemaidsHair,
	RoleEye,
	RoleFace,
	RoleMouth,
	RoleNose,
	RoleChain,
}

/// <summary>
/// Ids group by tens within the 1000s: 100x thron, 101x Xray, 102x Scary, 103x Worm and 104x Brush.
/// </summary>
public enum GameItemChildID
{
	Non = 0,
	thron_001 = 1001,
	thron_002 = 1002,
	thron_003 = 1003,
	thron_004 = 1004,
	thron_005 = 1005,
	Xray_001 = 1011,
	Xray_002 = 1012,
	Xray_003 = 1013,
	Xray_004 = 1014,
	Xray_005 = 1015,
	Scary_001 = 1021,
	Scary_002 = 1022,
	Scary_003 = 1023,
	Worm_001 = 1031,
	Worm_002 = 1032,
	Worm_003 = 1033,
	Worm_004 = 1034,
	Worm_005 = 1035,
	Brush_dirty = 1041,
	Brush_empty = 1042,
}

/// <summary>
/// The leading digits mark the area: 13xx clinic, 3xx spa, 17xx feed, 21xx party, 30xx home play,
/// 40xx bedroom and 50xx stickers.
/// </summary>
public enum GameItemID
{
	None = 0,
	Clinic_Clip = 1301,
	Clinic_Inject = 1302,
	Clinic_Xray = 1303,
	Clinic_Temp = 1304,
	Clinic_Heart = 1305,
	Clinic_Zoom = 1306,
	Clinic_Pill = 1307,
	Clinic_Spary = 1308,
	Clinic_Brush = 1309,
	spa_brush = 301,
	spa_soap = 302,
	spa_nozzle = 303,
	spa_towel = 304,
	spa_perfume = 305,
	Feed_001 = 1701,
	Feed_002 = 1702,
	Feed_003 = 1703,
	Feed_004 = 1704,
	Feed_005 = 1705,
	Feed_006 = 1706,
	Feed_007 = 1707,
	Feed_008 = 1708,
	Feed_009 = 1709,
	Feed_010 = 1710,
	Party_Caidai = 2101,
	Party_Hat = 2102,
	Party_Bubble = 2103,
	Party_Bell = 2104,
	Party_Fangk = 2105,
	Party_Star = 2106,
	Homeplay_Baozhi = 3001,
	Homeplay_Juanzhi = 3002,
	Homeplay_Penhu = 3003,
	Homeplay_Phone = 3004,
	Homeplay_Shouyinji = 3006,
	Homeplay_Skate = 3007,
	Homeplay_TV = 3008,
	Homeplay_Xiezi = 3009,
	Homeplay_Phone_01 = 3011,
	Homeplay_Phone_02 = 3012,
	Homeplay_TV_01 = 3013,
	Homeplay_TV_02 = 3014,
	Bedroom_blanket_001 = 4001,
	Bedroom_blanket_002 = 4002,
	Bedroom_nipple = 4003,
	Bedroom_radio_001 = 4004,
	Bedroom_radio_002 = 4005,
	Bedroom_toys_001 = 4006,
	Bedroom_toys_002 = 4007,
	Bedroom_alarm_clock = 4008,
	Sticker_shit = 5000,
	Sticker_star = 5001,
	Sticker_tear = 5002,
	Sticker_tongue = 5003,
	Sticker_angry = 5004,
	Sticker_dialog = 5005,
	Sticker_exclamation = 5006,
	Sticker_fire = 5007,
	Sticker_heart = 5008,
	Sticker_hi = 5009,
	Sticker_light = 5010,
	Sticker_lightning = 5011,
	Sticker_moustache = 5012,
	Sticker_no = 5013,
	Sticker_question = 5014,
	Sticker_rain = 5015,
	Sticker_rainbow = 5016,
	Sticker_tennis = 5017,
	Sticker_lifeisgood = 5018,
	Sticker_hotdog = 5019,
	Sticker_kiss = 5020,
	Sticker_sun = 5021,
	Sticker_cap = 5022,
	Sticker_cloud = 5023,
}

/// <summary>
/// Follows TallenorLanguage's order and adds one member, Russia, which has no counterpart there.
/// </summary>
public enum GameLanguage
{
	English,
	ChineseSimplified,
	Japanese,
	Korean,
	ChineseTraditional,
	Russia,
}

/// <summary>
/// Numbers are layer indices. Environment 12 and SceneContent 13 are the bits that GameLayerMask
/// below sets.
/// </summary>
public enum GameLayer
{
	Default = 0,
	TransparentFX = 1,
	Ignore_Raycast = 2,
	Water = 4,
	UI = 8,
	Screen = 9,
	Dress_Effect = 10,
	Transition = 11,
	Environment = 12,
	SceneContent = 13,
	InteractArea = 14,
}

/// <summary>
/// Each value is a set of layer bits: Environment 4096 is 1 &lt;&lt; 12, and Scene 12288 is 4096 +
/// 8192, covering layers 12 and 13.
/// </summary>
[Flags]
public enum GameLayerMask
{
	None = 0,
	Environment = 4096,
	Scene = 12288,
}

public enum GameObstacleId
{
	None,
	Bone,
	Bridge,
	handrail,
	Garbage,
	Finish,
	Guide_left,
	Guide_right,
	Guide_up,
	Guide_finish,
}

public enum GamePlayerTypes
{
	None,
	Face1,
	Face2,
	Face3,
	Face4,
}

/// <summary>
/// None is -1, so an unset field reads as FullVersion (0).
/// </summary>
public enum GameProductID
{
	None = -1,
	FullVersion = 0,
	Spa = 1,
	Clinic = 2,
	BedRoom = 3,
	Park = 4,
	AllItems = 5,
	AllCharacters = 6,
	NoAds = 7,
}

public enum GameRedCarpetExclamationType
{
	None,
	TakePhotos,
	FanSigns,
	WallSigns,
	GoToMiniScene,
}

public enum GameRedCarpetFlowClipType
{
	None,
	RedCarpet_CarEnter,
	RedCarpet_OpenDoor,
	RedCarpet_GotoffCar,
	RedCarpet_CloseDoor,
	RedCarpet_ShowPose,
	WallSignIn,
	WallSigning,
}

/// <summary>
/// Numbers have gaps (4 to 7, 9 to 11, 18), so looping over a numeric range would hit unnamed
/// values; only the listed numbers are scenes.
/// </summary>
public enum GameSceneID
{
	None = 0,
	Map = 1,
	Dress = 2,
	Spa = 3,
	Home = 8,
	CoverPage = 12,
	Clinic = 13,
	Bedroom = 14,
	Singroom = 15,
	Race = 16,
	Feed = 17,
	Photo = 19,
	HomePlay = 20,
	Contest = 21,
	OpenAnim = 22,
	CoverShoot = 23,
}

/// <summary>
/// All is 3, the bitwise OR of InArea (1) and ReachLocation (2), so HasFlag(InArea) is true for
/// All.
/// </summary>
[Flags]
public enum GameSceneInteractTriggerType
{
	None = 0,
	InArea = 1,
	ReachLocation = 2,
	All = 3,
}

public enum GameSceneLockMaskType
{
	None,
	ShowLockFirst,
	ShowMiniStoreFirst,
}

/// <summary>
/// No explicit numbers here, so members count from 0 in order and inserting one shifts every later
/// value.
/// </summary>
public enum GameStoreProductId
{
	Unlock_All,
	SceneLimitation_Spa,
	SceneLimitation_Photo,
	SceneLimitation_Dance,
	SceneLimitation_Home,
	Dresses,
	RemoveAds,
	Invitations,
	Jewelry_Hair,
	Veils_Gloves_Shoes,
	Hidden_Cinderella,
	Hidden_PrincessBell,
}

public enum GameTtaiContentType
{
	None,
	Scene,
}

public enum GameType
{
	None,
	RopeSkip,
	BlowBubbles,
	PlayBall,
	CatchCookies,
}

public enum GuideArrowType
{
	Left,
	Right,
	Up,
	Down,
}

/// <summary>
/// Starts at 1, so the default value 0 matches no named member.
/// </summary>
public enum HomeColor
{
	Color_1 = 1,
	Color_2 = 2,
	Color_3 = 3,
}

/// <summary>
/// Tags group by tens and hundreds: carpets in the 40s, walls in the 50s, floors in the 60s, and
/// furniture sets from 1xx to 4xx, where the hundreds digit names the Home set. None is -1, and 0
/// is unnamed.
/// </summary>
public enum HomeItemTag
{
	None = -1,
	Wall_01 = 50,
	Wall_02 = 51,
	Wall_03 = 52,
	Wall_04 = 53,
	Wall_05 = 54,
	Wall_06 = 55,
	Wall_07 = 56,
	Wall_08 = 57,
	Floor_01 = 60,
	Floor_02 = 61,
	Floor_03 = 62,
	Floor_04 = 63,
	Floor_05 = 64,
	Floor_06 = 65,
	Floor_07 = 66,
	Floor_08 = 67,
	Carpet_01 = 40,
	Carpet_02 = 41,
	Carpet_03 = 42,
	Carpet_04 = 43,
	Carpet_05 = 44,
	Carpet_06 = 45,
	Carpet_07 = 46,
	Carpet_08 = 47,
	Home_01_Bed = 100,
	Home_01_Bookshelf = 101,
	Home_01_Chair = 104,
	Home_01_Clock = 105,
	Home_01_Dart = 106,
	Home_01_Fireplace = 107,
	Home_01_Lamp = 108,
	Home_01_Minitrain = 109,
	Home_01_Photoframe = 110,
	Home_01_Radio = 111,
	Home_01_Rocker = 112,
	Home_01_Sofa = 113,
	Home_01_Stacker = 114,
	Home_01_Toy = 115,
	Home_01_TV = 116,
	Home_01_Vase = 117,
	Home_01_Window = 118,
	Home_02_Ball = 200,
	Home_02_Bed = 201,
	Home_02_Chair = 204,
	Home_02_Clock = 205,
	Home_02_Fireplace = 206,
	Home_02_Hat = 207,
	Home_02_Lamp = 208,
	Home_02_Photoframe = 209,
	Home_02_Radio = 210,
	Home_02_Toy = 211,
	Home_02_TV = 212,
	Home_02_Vase = 213,
	Home_02_Wheelbarrow = 214,
	Home_02_Window = 215,
	Home_02_Sofa = 216,
	Home_02_Bookshelf = 217,
	Home_03_BedsideTable = 300,
	Home_03_Bookshelf = 301,
	Home_03_Cello = 304,
	Home_03_Chair = 305,
	Home_03_Clock = 306,
	Home_03_Fireplace = 307,
	Home_03_Globe = 308,
	Home_03_Lamp = 309,
	Home_03_Photoframe = 310,
	Home_03_Radio = 311,
	Home_03_Sofa = 312,
	Home_03_Toy = 313,
	Home_03_TV = 314,
	Home_03_Vase = 315,
	Home_03_Window = 316,
	Home_03_Bed = 317,
	Home_04_Bed = 400,
	Home_04_BedsideTable = 401,
	Home_04_Bookshelf = 402,
	Home_04_Chair = 404,
	Home_04_Clock = 405,
	Home_04_Fireplace = 406,
	Home_04_Globe = 407,
	Home_04_Guitar = 408,
	Home_04_Lamp = 409,
	Home_04_Mirror = 410,
	Home_04_Radio = 411,
	Home_04_Sofa = 412,
	Home_04_Toy = 413,
	Home_04_TV = 414,
	Home_04_Vase = 415,
	Home_04_Window = 416,
	Home_04_Photoframe = 417,
}

public enum IMGFormat
{
	Tga,
	Jpg,
}

public enum MeshShapeType
{
	Fill,
	Tube,
	Box,
	Ribbon,
}

public enum ModelType
{
	SignalLine,
	MutileLine,
}

/// <summary>
/// EnumDesc keys are lowercase and can differ from the member name; for example, Ballon maps to
/// "balloon".
/// </summary>
public enum PartyCategory
{
	[EnumDesc("wallpaper")]
	WallPaper = 0,
	[EnumDesc("floor")]
	Floor = 1,
	[EnumDesc("lighting")]
	Lighting = 2,
	[EnumDesc("balloon")]
	Ballon = 3,
	[EnumDesc("music")]
	Music = 4,
	[EnumDesc("sofa")]
	Sofa = 5,
	[EnumDesc("audio")]
	Audio = 6,
}

public enum PartyStatus
{
	Desiger,
	Dance,
}

public enum PhotoBgType
{
	ImageBg,
	RealBg_FrontCamera,
	RealBg_BackCamera,
}

public enum SceneStarState
{
	Released,
	RV,
	Reward,
}

public enum SceneStatus
{
	Ready,
	Play,
	Using,
	Complete,
}

public enum SocialNetwork
{
	NoNetwork,
	Facebook,
	GameCenter,
	PlayServices,
}

/// <summary>
/// Member names repeat type names such as GameItemID, but as members they are plain values 0 to 4.
/// </summary>
public enum mItemType
{
	GameItemID,
	DressItem,
	DressItemColor,
	ParkItem,
	StickerItem,
}

public enum mStoreType
{
	None,
	Main,
	ActivityMini,
	ItemMini,
}
