/*
 * Shared enums and delegate signatures: activity kinds, account and subscription results,
 * country-style codes, colours, commands, channel ranges, client flags, connection ids, controller
 * sources and device types. Three enums end in a member whose value equals the number of members
 * before it (SUBSCRIPTION_NUM, CBN_NUM, ID_LAST). Several enums number their members implicitly,
 * so a member's value depends on its position.
 */
using System;

namespace FrameWork
{
    /// <summary>
    /// Explicit values keep each activity's number fixed even if members are reordered.
    /// </summary>
    public enum ACTIVITYTYPE
    {
        ACTIVITY_NONE = 0,
        ACTIVITY_CLIPBOARD_GAME = 1,
        ACTIVITY_CLIPBOARD_POSITION = 2,
        ACTIVITY_ONLINEDATABASE_ID = 3,
        ACTIVITY_KIBITZGAME_ID = 4,
        ACTIVITY_SEARCHQUERY = 5,
        ACTIVITY_SETUP_POSITION = 6,
        ACTIVITY_ENTER_GAME = 7,
        ACTIVITY_PLAYERDB_ID = 8,
        ACTIVITY_ANALYZE_POSITION = 9,
    }

    public enum AccountLoginResultType
    {
        ACCLOGIN_NONE = 0,
        ACCLOGIN_OK = 1,
        ACCLOGIN_TEMP_PASSWORD_OK = 2,
        ACCLOGIN_NOTFOUND = 3,
        ACCLOGIN_PASSWORD_WRONG = 4,
        ACCLOGIN_LOCKED = 5,
        ACCLOGIN_UNKNOWN_APP = 6,
        ACCLOGIN_EXPIRED = 7,
        ACCLOGIN_NO_ADMIN = 8,
        ACCLOGIN_BLOCKED = 9,
    }

    public enum AccountSubscriptionType
    {
        SUBSCRIPTION_NONE = 0,
        SUBSCRIPTION_FREE = 1,
        SUBSCRIPTION_BASIC = 2,
        SUBSCRIPTION_PREMIUM = 3,
        SUBSCRIPTION_FF = 4,
        SUBSCRIPTION_EXPERT = 5,
        /// <summary>
        /// Equals the number of members before it (0 to 5), so it can size an array indexed by
        /// subscription type.
        /// </summary>
        SUBSCRIPTION_NUM = 6,
    }

    public delegate void ActivityHdl(ActivityAtom aAtom);

    public enum AlertMsgType
    {
        Info = 0,
        Error = 1,
    }

    public delegate void AuthorizationHdl(string strToken, bool bIsAdmin, bool bIsPremium, string strUserId);

    public enum BankingType
    {
        None = 0,
        CreditCard = 1,
        BankDraft = 2,
        Invoice = 3,
        CollectOnDelivery = 4,
    }

    [System.Reflection.Obfuscation(Feature = "rule=features:AllObfuscations")]
    public enum CBNCode
    {
        /// <summary>
        /// Numbered implicitly from 0, so each member's value is its position. Inserting or
        /// removing a member shifts every later value and changes what stored or sent numbers mean.
        /// </summary>
        CBN_NONE = 0,
        CBN_AFG,
        CBN_ALB,
        CBN_ALG,
        CBN_AND,
        CBN_ANG,
        CBN_ANT,
        CBN_ARG,
        CBN_ARM,
        CBN_AUS,
        CBN_AUT,
        CBN_AZE,
        CBN_BAH,
        CBN_BHN,
        CBN_BAN,
        CBN_BAR,
        CBN_BLR,
        CBN_BEL,
        CBN_BLZ,
        CBN_BER,
        CBN_BOL,
        CBN_BIH,
        CBN_BOT,
        CBN_BRA,
        CBN_IVB,
        CBN_BRU,
        CBN_BUL,
        CBN_BUR,
        CBN_CAN,
        CBN_CHI,
        CBN_CHN,
        CBN_COL,
        CBN_CRI,
        CBN_CRO,
        CBN_CUB,
        CBN_CYP,
        CBN_CZE,
        CBN_DEN,
        CBN_DJI,
        CBN_DOM,
        CBN_ECU,
        CBN_EGY,
        CBN_ENG,
        CBN_ESP,
        CBN_EST,
        CBN_ETH,
        CBN_FAI,
        CBN_FIJ,
        CBN_FIN,
        CBN_FRA,
        CBN_FRM,
        CBN_GAM,
        CBN_GEO,
        CBN_GER,
        CBN_GHA,
        CBN_GRE,
        CBN_GUA,
        CBN_GCI,
        CBN_GUY,
        CBN_HAI,
        CBN_HON,
        CBN_HKG,
        CBN_HUN,
        CBN_ISL,
        CBN_IND,
        CBN_INA,
        CBN_IRI,
        CBN_IRQ,
        CBN_ISR,
        CBN_IRL,
        CBN_ITA,
        CBN_IVO,
        CBN_JAM,
        CBN_JPN,
        CBN_JCI,
        CBN_JOR,
        CBN_KAZ,
        CBN_KEN,
        CBN_KOR,
        CBN_KYR,
        CBN_KUW,
        CBN_LAT,
        CBN_LBN,
        CBN_LBY,
        CBN_LIE,
        CBN_LTU,
        CBN_LUX,
        CBN_MAC,
        CBN_MAD,
        CBN_MAS,
        CBN_MLI,
        CBN_MLT,
        CBN_MAU,
        CBN_MRI,
        CBN_MEX,
        CBN_MDA,
        CBN_MNC,
        CBN_MON,
        CBN_MAR,
        CBN_MOZ,
        CBN_MYA,
        CBN_NAM,
        CBN_NEP,
        CBN_NED,
        CBN_AHO,
        CBN_NZL,
        CBN_NCA,
        CBN_NGR,
        CBN_NOR,
        CBN_PAK,
        CBN_PLE,
        CBN_PAN,
        CBN_PNG,
        CBN_PAR,
        CBN_PER,
        CBN_PHI,
        CBN_POL,
        CBN_POR,
        CBN_PUR,
        CBN_QAT,
        CBN_ROM,
        CBN_RUS,
        CBN_ESA,
        CBN_SMR,
        CBN_SCO,
        CBN_SEN,
        CBN_SEY,
        CBN_SIN,
        CBN_SVK,
        CBN_SLO,
        CBN_RSA,
        CBN_SRI,
        CBN_SUD,
        CBN_SUR,
        CBN_SWE,
        CBN_SUI,
        CBN_SYR,
        CBN_TJK,
        CBN_TAN,
        CBN_THA,
        CBN_TRI,
        CBN_TUN,
        CBN_TUR,
        CBN_TKM,
        CBN_UGA,
        CBN_UKR,
        CBN_UAE,
        CBN_USA,
        CBN_URU,
        CBN_URS,
        CBN_UZB,
        CBN_VEN,
        CBN_VIE,
        CBN_ISV,
        CBN_WLS,
        CBN_YEM,
        CBN_YUG,
        CBN_ZAM,
        CBN_ZIM,
        CBN_ZRE,
        CBN_DDR,
        CBN_CSR,
        CBN_CAM,
        CBN_CHD,
        CBN_KAP,
        CBN_KBA,
        CBN_COM,
        CBN_CON,
        CBN_NKO,
        CBN_LAO,
        CBN_LES,
        CBN_MWI,
        CBN_MDV,
        CBN_MSH,
        CBN_OMN,
        CBN_NAU,
        CBN_MIC,
        CBN_NIG,
        CBN_SAU,
        CBN_TOG,
        CBN_TON,
        CBN_VAN,
        CBN_VAT,
        CBN_TUV,
        CBN_SWA,
        CBN_SIE,
        CBN_SLU,
        CBN_PAP,
        CBN_SVI,
        CBN_SAM,
        CBN_SKI,
        CBN_SAL,
        CBN_GE2,
        CBN_ZAR,
        CBN_RWA,
        CBN_LBR,
        CBN_NET,
        CBN_TWN,
        CBN_ASU,
        CBN_AGG,
        CBN_ARN,
        CBN_BNN,
        CBN_BTN,
        CBN_BRI,
        CBN_CMB,
        CBN_CAY,
        CBN_CAR,
        CBN_CIB,
        CBN_CIA,
        CBN_COA,
        CBN_CIN,
        CBN_ELG,
        CBN_ERI,
        CBN_FGB,
        CBN_FRG,
        CBN_FRP,
        CBN_GAB,
        CBN_GGB,
        CBN_GRA,
        CBN_GRL,
        CBN_FGA,
        CBN_GMA,
        CBN_GUI,
        CBN_GUB,
        CBN_IOM,
        CBN_JMY,
        CBN_MFR,
        CBN_MYF,
        CBN_MSG,
        CBN_NCF,
        CBN_NNN,
        CBN_NNA,
        CBN_NMI,
        CBN_OTM,
        CBN_PAL,
        CBN_PIG,
        CBN_RUF,
        CBN_SAO,
        CBN_SOM,
        CBN_SVN,
        CBN_HGB,
        CBN_PGB,
        CBN_TKI,
        CBN_TCI,
        CBN_WFR,
        CBN_NIR,
        CBN_ISS,
        CBN_GBR,
        CBN_SAA,
        CBN_MNT,
        CBN_SER,
        CBN_CAT,
        CBN_BAS,
        CBN_KOS,
        /// <summary>
        /// Last member; its value equals the number of members before it, counting CBN_NONE.
        /// </summary>
        CBN_NUM,
    }

    public enum COLOR
    {
        /// <summary>
        /// Implicit numbering from 0 continues through the list; COL_USER, for example, ends up as
        /// 30.
        /// </summary>
        COL_BLACK = 0,
        COL_BLUE,
        COL_GREEN,
        COL_CYAN,
        COL_RED,
        COL_MAGENTA,
        COL_BROWN,
        COL_GRAY,
        COL_LIGHTGRAY,
        COL_LIGHTBLUE,
        COL_LIGHTGREEN,
        COL_LIGHTCYAN,
        COL_LIGHTRED,
        COL_LIGHTMAGENTA,
        COL_YELLOW,
        COL_WHITE,
        COL_MENUBAR,
        COL_MENUBARTEXT,
        COL_POPUPMENU,
        COL_POPUPMENUTEXT,
        COL_WINDOWTEXT,
        COL_WINDOWWORKSPACE,
        COL_HIGHLIGHT,
        COL_HIGHLIGHTTEXT,
        COL_3DTEXT,
        COL_3DFACE,
        COL_3DLIGHT,
        COL_3DSHADOW,
        COL_SCROLLBAR,
        COL_LIGHTBROWN,
        COL_USER,
        /// <summary>
        /// Shares the value 13 with COL_LIGHTMAGENTA, so the two compare equal and cannot both be
        /// case labels in one switch.
        /// </summary>
        COL_TRANSPARENT = 13,
    }

    public enum COMMANDS
    {
        ID_LOGO = 0,
        ID_CLOSE,
        ID_FULLSCREEN,
        ID_LOGINUSER,
        ID_LOGINGUEST,
        ID_CREATEUSER,
        ID_REMEMBERME,
        ID_BUY_VOUCHER,
        ID_ENTER_SERIAL,
        ID_UPGRADE,
        /// <summary>
        /// Value 10, the number of commands before it.
        /// </summary>
        ID_LAST,
    }

    public enum Channel
    {
        /// <summary>
        /// Bounds of an inclusive range from 50 to 54, five items in all.
        /// </summary>
        CHANNELITEM_FIRST_DEFAULT = 50,
        CHANNELITEM_LAST_DEFAULT = 54,
    }

    public enum ChannelAccessResult
    {
        /// <summary>
        /// Every value below 0 is named as a refusal or error. A sign test therefore separates
        /// these three from OK (0) and FULL (1).
        /// </summary>
        CHANNELACCESS_ERROR = -10,
        CHANNELACCESS_INSUFFICIENTRANK = -9,
        CHANNELACCESS_DENIED = -8,
        CHANNELACCESS_OK = 0,
        CHANNELACCESS_FULL = 1,
    }

    public enum ChannelId
    {
        CHANNELID_NONE = 0,
    }

    /// <summary>
    /// Powers of two, so flags combine with OR; OPTIMALCLIENT | MOBILECLIENT is 17, and a mask test
    /// checks one bit.
    /// </summary>
    [Flags]
    public enum ClientDataFlags
    {
        CDATAFLAGS_NONE = 0,
        CDATAFLAGS_OPTIMALCLIENT = 1,
        CDATAFLAGS_SILENCED = 2,
        CDATAFLAGS_NODUCATS = 4,
        CDATAFLAGS_NORATEDGAMES = 8,
        CDATAFLAGS_MOBILECLIENT = 16,
        CDATAFLAGS_LOGGED = 32,
        CDATAFLAGS_SERIAL = 64,
        CDATAFLAGS_SUSPECTED = 128,
    }

    public delegate void ConnectEventHandler(object sender, ConnectArgs e);

    /// <summary>
    /// NONE (0) is the sender before a server-assigned id exists, and SERVER (1) is the receiver of
    /// logon, logoff and client messages in this program.
    /// </summary>
    public enum ConnectId
    {
        NONE = 0,
        SERVER = 1,
    }

    public enum ControllerSourceEnum
    {
        /// <summary>
        /// The values have gaps (0, 2, 3, 10, 13, 14, 16), so they cannot serve as dense array
        /// indexes.
        /// </summary>
        NoController = 0,
        NoteOnVelocity = 2,
        NoteOnKeyNumber = 3,
        PolyPressure = 10,
        ChannelPressure = 13,
        PitchWheel = 14,
        PitchWheelSensitivity = 16,
    }

    public delegate void DataBufferEventHandler(object _sender, DataBufferEventArgs _e);

    public enum DeviceType
    {
        /// <summary>
        /// Implicit numbering from 0 to 8; adding a member anywhere but the end shifts the later
        /// values.
        /// </summary>
        Device_Unknown = 0,
        Device_IPhone,
        Device_IPhoneTall,
        Device_IPhone6,
        Device_IPhone6Plus,
        Device_IPad,
        Device_IPadPro,
        Device_OSX,
        Device_Watch,
    }
}
