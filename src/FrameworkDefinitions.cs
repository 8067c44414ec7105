using UnityEngine;



using System.Xml.Serialization;



#region Enums
/// <summary>
/// Google Play Games available achievement states
/// </summary>
public enum GPAchievementState 
{
    STATE_UNLOCKED = 0,
    STATE_REVEALED = 1,
    STATE_HIDDEN = 2
}


/// <summary>
/// Google Play Games available achievement types
/// </summary>
public enum GPAchievementType 
{
    TYPE_STANDARD = 0,
    TYPE_INCREMENTAL = 1
}


/// <summary>
/// Google Play Games available collection types
/// </summary>
public enum GPCollectionType
{
    GLOBAL = 0,
    FRIENDS = 1,
}


/// <summary>
/// Status codes for requests which can return errors.
/// </summary>
public enum GP_AppStateStatusCodes {

  STATUS_OK = 0,

  STATUS_INTERNAL_ERROR = 1,

  STATUS_CLIENT_RECONNECT_REQUIRED = 2,

  STATUS_NETWORK_ERROR_STALE_DATA = 3,

  STATUS_NETWORK_ERROR_NO_DATA = 4,

  STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,

  STATUS_NETWORK_ERROR_OPERATION_FAILED = 6,

  STATUS_DEVELOPER_ERROR = 7,

  STATUS_INTERRUPTED = 14,

  STATUS_TIMEOUT = 15,

  STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,

  STATUS_WRITE_SIZE_EXCEEDED = 2001,

  STATUS_STATE_KEY_NOT_FOUND = 2002,

  STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003
}

/**
 * Android activity result codes.
 */
public enum AdroidActivityResultCodes
{
  RESULT_OK = -1,
  RESULT_CANCELED = 0,
  RESULT_FIRST_USER = 1
}

/**
 * Extended activity result codes to provide more information
 * about game service-specific result codes.
 */
public enum GP_GamesActivityResultCodes
{
  RESULT_OK = (int)AdroidActivityResultCodes.RESULT_OK,
  RESULT_CANCELED = (int)AdroidActivityResultCodes.RESULT_CANCELED,
  RESULT_FIRST_USER = (int)AdroidActivityResultCodes.RESULT_FIRST_USER,
  RESULT_RECONNECT_REQUIRED = RESULT_FIRST_USER + 10000,
  RESULT_SIGN_IN_FAILED = RESULT_RECONNECT_REQUIRED + 1,
  RESULT_LICENSE_FAILED = RESULT_SIGN_IN_FAILED + 1,
  RESULT_APP_MISCONFIGURED = RESULT_LICENSE_FAILED + 1,
  RESULT_LEFT_ROOM = RESULT_APP_MISCONFIGURED + 1,
  RESULT_NETWORK_FAILURE = RESULT_LEFT_ROOM + 1,
  RESULT_SEND_REQUEST_FAILED = RESULT_NETWORK_FAILURE + 1,
  RESULT_INVALID_ROOM = RESULT_SEND_REQUEST_FAILED + 1
}

public enum GPConnectionState
{
	STATE_UNCONFIGURED,
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED,
}

#if UNITY_ANDROID
public enum AndroidMonth
{
	JANUARY,
	FEBRUARY,
	MARCH,
	APRIL,
	MAY,
	JUNE,
	JULY,
	AUGUST,
	SEPTEMBER,
	OCTOBER,
	NOVEMBER,
	DECEMBER
}
#endif

#if UNITY_ANDROID
public enum GADBannerSize
{
	BANNER=1,
	SMART_BANNER=2,
	FULL_BANNER=3,
	LEADERBOARD=4,
	MEDIUM_RECTANGLE=5
}
public enum GADInAppResolution
{
	RESOLUTION_SUCCESS,
	RESOLUTION_FAILURE,
	RESOLUTION_INVALID_PRODUCT,
	RESOLUTION_CANCELLED,
}
#endif

public enum GPBoardTimeSpan 
{
	TODAY = 0,
	WEEK = 1,
	ALL_TIME = 2,
}

public enum GPGameRequestType
{
    TYPE_GIFT = 1,
    TYPE_WISH = 2,
}

public enum GPLogLevel
{
    VERBOSE = 0,
    INFO = 1,
    WARNING = 2,
    ERROR = 3,
}


#endregion


#region Structs
public struct EnemyStruct
{
	public int mID;
	public int weaponID;
	public float weaponPowerMultiplier;
	public int maxHP;
	public bool isBoss;
	public string name;
	public string description;
	public string xmlFile;
	public string job;
	public string buttonSVG;
	public string gender;
}

public struct CharacterStruct 
{
	public int mID;
	public string name;
	public string story;
	public string gender;
	public bool isPurchaseable;
	public int level_5_Item;
	public int level_10_Item;
	public int heroClass;
}

public struct EventsInAppPurchaseRequirments
{
	public EventStage mStage;
	public string productName;
}

public struct EventStruct 
{
	public int eventID;
	public string eventName;
	public string eventDescription;
	
	public string dialogInitBlender;
	public string initDialog;
	public string dialogFinalBlender;
	public string finalDialog;
	
	public string hintZero;
	public string hintOne;
	public string hintTwo;
	
	public string locationZero;
	public string locationOne;
	public string locationTwo;
}

public struct EventStage 
{
	public int eventStageNumber;
	public int subEventStageNumber;
}

public struct ItemStruct 
{
	public int mID;
	public string name;
	public string prefabName;
	public string element;
	
	public int damageVal;
	public int hpValue;
	public int bleedVal;
	public bool isSlow;
	public bool isFreeze;
	public int mpPoints;
	
	public bool isMulti;
	public bool isAnti;
	public bool hasHideAnimation;
}

public struct InfoStruct 
{
	public int mID;
	public string characterBlender;
	public int appearanceEvent;
	public int appearanceSubEvent;
	public int disappearanceEvent;
	public int disappearanceSubEvent;
	public string mainDialog;
}

public struct GiftStruct 
{
	public int giftID;
	public int goldValue;
	public string name;
	public string URL;
}

public struct StoryTellerStruct 
{
	public int mID;
	public string characterBlender;
	public int appearanceEvent;
	public int appearanceSubEvent;
	public int disappearanceEvent;
	public int disappearanceSubEvent;
	public string mainDialog;
	
	public string firstQ;
	public string firstA;
	public string secondQ;
	public string secondA;
	public string thirdQ;
	public string thirdA;
}

#endregion
