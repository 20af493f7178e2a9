/*
 * Declares the shared vocabulary of the chess framework: enums for annotation kinds, online game
 * signals, titles, tournament types, database formats and sorting, castling rights, clock and
 * formula settings and game results, plus the event handler signatures that pass them around.
 * There is no behaviour here, but several enums pack more than one field into a single integer (a
 * kind plus a marker bit, a type plus time-control bits, a result plus a mask), so callers combine
 * them with OR and split them with AND. Many enums also give two names the same number, so a C#
 * switch cannot list both names as case labels.
 */
using System;

namespace ChessFrameWork
{
    /// <summary>
    /// Handlers receive the sender and an AnnoType value naming which kind of annotation is meant.
    /// </summary>
    public delegate void AnnoChangedHandler(object _sender, AnnoType _hintType);

    /// <summary>
    /// The low seven bits (AT_ANNO_BITS) hold the annotation kind and bit 128 (AT_PRE_BIT) marks
    /// the variant placed before a move. For example AT_PRETEXT is 128 + 2 = 130, and 130 &amp; 127
    /// gives back 2, which is AT_POSTTEXT.
    /// </summary>
    public enum AnnoType
    {
        AT_UNKNOWN = -1,

        AT_FILEPROLOG = 0,
        AT_PROLOG,
        AT_POSTTEXT,
        AT_SYMBOL,
        AT_SQUARE_LIST,
        AT_ARROW_LIST,
        AT_DIAGRAM,
        AT_TIME,
        AT_DATE,
        AT_TRAINING,

        /// <summary>
        /// AT_BIGMAX and AT_AUDIO are both 16, and the members after them count up from there:
        /// AT_PICTURE is 17 and AT_CHESS_VARIANT is 27.
        /// </summary>
        AT_BIGMAX = 16,
        AT_AUDIO = 16,
        AT_PICTURE,
        AT_VIDEO,
        AT_GAME_QUOTATION,
        AT_PAWN_STRUCT,
        AT_PIECE_PATH,
        AT_MIDDLEGAME_CLASS,
        AT_ENDGAME_CLASS,
        AT_CRITICAL_POS,
        AT_CORR,
        AT_STREAM,
        AT_CHESS_VARIANT,

        /// <summary>
        /// AT_MAX and AT_CAPTION are both 32, so AT_CAPTION and the later kinds (up to
        /// AT_AUDIO_STREAM, 43) lie at or above AT_MAX.
        /// </summary>
        AT_MAX = 32,
        AT_CAPTION = 32,
        AT_FRITZ_EVAL,
        AT_MOVE_MEDAL,
        AT_COLOR,

        AT_TIME_CONTROL = 36,
        AT_SYNC = 37,
        AT_CLOCK = 42,
        AT_AUDIO_STREAM,

        /// <summary>
        /// As a mask, 127 covers every kind number, so a new kind must stay below 128 or it would
        /// collide with AT_PRE_BIT.
        /// </summary>
        AT_GENERIC = 127,
        AT_ANNO_BITS = 127,

        AT_PRE_BIT = 128,
        AT_PRETEXT = AT_PRE_BIT + AT_POSTTEXT,
        AT_PRE_SQUARE_LIST = AT_PRE_BIT + AT_SQUARE_LIST,
        AT_PRE_ARROW_LIST = AT_PRE_BIT + AT_ARROW_LIST,
    };
    /// <summary>
    /// The values run from 0 (GamesCount) to 8 (Lookup) and are not bit flags, so several
    /// capabilities cannot be OR-ed into one value.
    /// </summary>
    public enum BookCapabilty
    {
        GamesCount,
        LastPlaid,
        EloStats,
        ResultStats,
        Weight,
        Mark,
        Statistics,
        Recommendation,
        Lookup,
    };

    /// <summary>
    /// The first three codes (0 to 2) have the same numbers as GameResult BLACK_WINS, DRAW and
    /// WHITE_WINS. The later codes are grouped in numbered blocks: claims from 260, draw from 270,
    /// takeback from 274, abort from 280, adjourn from 300, session control from 400, watchers from
    /// 500, streaming from 550 and engine permission from 570. Inserting a member inside a block
    /// shifts every implicit value after it.
    /// </summary>
    public enum CBGS
    {
        UNDEFINED = -1,
        BLACKWINS,
        DRAW,
        WHITEWINS,
        ABORT,
        RESIGN = 260,
        TIMEOVERSTEPPED,
        CLAIMFLAG,
        ACCEPT_CLAIMFLAG,
        REJECT_CLAIMFLAG,
        YOURMOVE_REQUEST,
        SIMUL_CLAIMWIN,

        OFFERDRAW = 270,
        ACCEPTDRAW,
        REJECTDRAW,
        RETRACTDRAW,

        /// <summary>
        /// RETRACTDRAW is 273, so the draw block has no spare number: a member added after it would
        /// quietly share 274 with OFFERTAKEBACK.
        /// </summary>
        OFFERTAKEBACK = 274,
        ACCEPTTAKEBACK,
        REJECTTAKEBACK,

        OFFERABORT = 280,
        ACCEPTABORT,
        REJECTABORT,
        CLAIMWIN_ON_DISCONNECT,
        SERVER_FORCES_ABORT,
        EARLY_ABORT,
        ALLOW_ABORT,

        OFFERADJOURN = 300,
        ACCEPTADJOURN,
        REJECTADJOURN,
        RETRACTADJOURN,

        QUERYBEGIN = 400,
        BEGINOK,
        QUERYRESTART,
        RESTARTOK,
        TRANSMISSION_READY,
        WINDOWCLOSED,
        BEGINANALYSIS,
        GAMERESTARTED,
        LIVETIME,
        MINRANKCHAT,
        TWOMOVESDONE,
        QUERYBEGINBLACK,
        BEGINOKBLACK,
        FORCERELOAD,

        ADD_WATCHER = 500,
        REMOVE_WATCHER,
        REQUEST_WATCHERLIST,
        REQUEST_GAMEUPDATE,
        REQUESTGAME_ADDWATCHER,
        WATCH_NUM,
        INVITE_WATCHER = 520,

        STREAMINGON = 550,
        STREAMINGOFF,

        BLOCK_ENGINES = 570,
        ALLOW_ENGINES,
    }

    /// <summary>
    /// The numbers look like bits but overlap: CBTC_GM is 48 = 32 | 16 (CBTC_IM | CBTC_FM) and
    /// CBTC_WGM is 12 = 8 | 4. So 48 &amp; 32 is nonzero, and a bit test for IM also matches GM;
    /// compare the whole title field instead.
    /// </summary>
    public enum CBTitleCode
    {
        CBTC_NONE = 0,
        CBTC_MARKED = 1,
        CBTC_HGM = 2,		// highest grandmaster (more than 250 grandmaster norms)
        CBTC_WFM = 4,		// woman fidÃ¨ master
        CBTC_WIM = 8,		// woman international master
        CBTC_WGM = 12,		// woman grandmaster
        CBTC_FM = 16,		// fidÃ¨ master
        CBTC_IM = 32,		// international master
        CBTC_GM = 48,		// grandmaster
        CBTC_WWCH = 64,		// world women champion
        CBTC_WCH = 128,		// world champion
    }

    /// <summary>
    /// The low five bits (CBTT_TYPE = 31) hold the tournament type, 1 to 8, and bits 32, 64 and 128
    /// (masked together by CBTT_TIME = 224) hold the time control. For example, a Swiss blitz event
    /// is 4 | 32 = 36; 36 &amp; 31 gives 4 and 36 &amp; 224 gives 32. CBTT_NORMAL is 0, meaning no
    /// time bit is set, and CBTT_SPEED and CBTT_RAPID share 64.
    /// </summary>
    public enum CBTournamentType
    {
        CBTT_NONE = 0,
        CBTT_SINGLEGAME = 1,
        CBTT_MATCH,
        CBTT_ROUNDROBIN,
        CBTT_SWISS,
        CBTT_TEAM,
        CBTT_KO,
        CBTT_SIMUL,
        CBTT_SCHEVENINGEN,

        CBTT_COUNT,			// first unused value
        CBTT_TYPE = 31,		// mask for tournament type
        CBTT_BLITZ = 32,
        CBTT_SPEED = 64,
        CBTT_RAPID = 64,
        CBTT_NORMAL = 0,
        CBTT_CORR = 128,
        CBTT_TIME = 224,	// mask for all ?d?d? and correspondence bits
        CBTT_TEAM_TOURN = 256
    }

    /// <summary>
    /// The values are single bits meant to be OR-ed together, even though the enum has no Flags
    /// attribute.
    /// </summary>
    public enum CCDATA
    {
        CCDATA_RECEIVES_PAYMENTS = 1,
        CCDATA_ENGINE_ALLOWED = 2,
        CCDATA_PREMIUM_ACCOUNT = 4,
    }

    /// <summary>
    /// The IDs start at 10 and are then numbered in declaration order, so inserting a command
    /// renumbers every later command and ID_LAST.
    /// </summary>
    public enum CHESSCOMMANDS
    {
        ID_REFRESHGAMES = 10,
        ID_REFRESHPLAYERS,
        ID_PINGSERVER,
        ID_PASTEPOSITION,
        ID_COPYPOSITION,
        ID_NEW,
        ID_BEGIN,
        ID_END,
        ID_FORWARD,
        ID_BACKWARD,
        ID_FLIP,
        ID_GOTOBOARD,
        ID_SEARCH,
        ID_RECONNECT,
        ID_RESIGN,
        ID_APPLAUDE_OPPONENT,
        ID_OFFER_REMATCH,
        ID_OFFER_DRAW,
        ID_ACCEPT_DRAW,
        ID_OFFER_ABORT,
        ID_ACCEPT_ABORT,
        ID_CLAIM_WIN_ON_DISCONNECT,
        ID_PING_OPPONENT,
        ID_REPEAT_LAST_SEEK,
        ID_BESTGAME,
        ID_REALWORLDGAMES,
        ID_LISTENTORADIO,
        ID_RECEIVINGMOVES,
        ID_PASTEPGN,
        ID_DISCONNECT,
        ID_TOGGLENOTATION,
        ID_PLAYMEDIA,
        ID_SEEKDIALOG,
        ID_FORMULADIALOG,
        ID_SERVERSETTINGS,
        ID_PIECESETFRITZ,
        ID_PIECESETOLD,
        ID_PIECESETCRYSTAL,
        ID_PIECESETUSCF,
        ID_DUCATS,
        ID_VIEWRATING,
        ID_CHESSSETTINGS,
        ID_SETUPBOARD,
        ID_EDITHEADER,
        ID_SERVERSTATISTICS,
        ID_SERVERMENU,
        ID_3D,
        ID_CHANGEMATERIAL_WOOD,
        ID_CHANGEMATERIAL_HIRESWOOD,
        ID_CHANGEMATERIAL_ROOM,
        ID_CHANGEMATERIAL_MODERN,
        ID_TESTLOBBY,
        ID_RESET3D,
        ID_SETTINGS3D,
        ID_SEARCHPOSITION,
        ID_SEARCHMASK,
        ID_GOTODB,
        ID_PREVIOUSGAME,
        ID_NEXTGAME,
        ID_ROBOT,
        ID_GAMECENTER,
        ID_SHOWWEBSITE,
        ID_TWITTER,
        ID_FACEBOOK,
        ID_TELLAFRIEND,
        ID_DELETE,
        ID_DELETESINGLEGAME,
        ID_SHOWCHAT,
        ID_CHAT,
        ID_BUY,
        ID_GAMEMENU,
        ID_POP,
        ID_DELETEALL,
        ID_SOLUTION,
        ID_RETRY,
        ID_HELP,
        ID_FORWARDPICTURE,
        ID_BACKWARDPICTURE,
        ID_SHOWWHITEPLAYER,
        ID_SHOWBLACKPLAYER,
        ID_SENDFEEDBACK,
        ID_REPLAY,
        ID_STREAMINGBACK,

        ID_LAST, // goes in the last position for menues

    }

    /// <summary>
    /// ECIBIT values are separate bits: 1, 2, 4, 8 and 256.
    /// </summary>
    public enum Calendar
    {
        ECIBIT_DELETED = 1,
        ECIBIT_WEEKLY = 2,
        ECIBIT_DISPLAY_TIME = 4,
        ECIBIT_DAILY = 8,
        ECIBIT_TOPEVENT = 256
    }

    /// <summary>
    /// In chess notation 000 is queenside and 00 is kingside castling. W_ALL is 3, B_ALL is 12 and
    /// ALL is 15, so rights &amp; ~CastleRights.W_ALL clears both white options and leaves black's.
    /// </summary>
    [Flags]
    public enum CastleRights
    {
        NONE = 0,
        W000 = 1,
        W00 = 2,
        B000 = 4,
        B00 = 8,
        W_ALL = W000 | W00,
        B_ALL = B000 | B00,
        ALL = W_ALL | B_ALL
    }

    public enum ChallengeColorMode
    {
        AUTO,
        WHITE,
        BLACK,
    }

    public enum ClockData
    {
        CD_BLACK_TO_MOVE = 1,
    }

    public enum ClockType
    {
        CT_BULLET = 0,
        CT_BLITZ = 1,
        CT_SLOW = 2,
    }

    public delegate void CurPosChangedHandler(object _sender);

    /// <summary>
    /// DBF_DEFAULT, DBF_CBG and DBF_CBH are all 1, so a stored 1 cannot tell them apart, and
    /// converting 1 back to a name yields only one of them.
    /// </summary>
    public enum DBFormat
    {
        DBF_UNKNOWN = 0,
        DBF_DEFAULT = 1,
        DBF_CBG = 1,
        DBF_CBH = 1,        // not implmented yet - use 1 by now
        DBF_CBF = 2,        // not implmented yet - use 2 by now
        DBF_PGN = 3,
        DBF_CTG = 4,
        DBF_ONLINE = 5,
        DBF_CLIP = 6,       // content iss text
        DBF_NUM = 7,
        DBF_PATH = 8,        // content is db filenames separated by '\n'
        DBF_COMPRESSED = 9,     // content is compressed chess database
        DBF_TEMP_CBG = 10,       // a cbg without date
        DBF_GAMEDB = 11,         // a static database with test games
        DBF_MEDIA = 12,          // a static database with media content
        DBF_CBONE = 13,          // supports Chess Base 1 with all corresponding zipped files in archive
        DBF_SQLITE = 14,          // supports SQLite
    }

    public enum DBSortType
    {
        SORT_NOSORT = 0,
        SORT_ECO = 1,
        SORT_MOVES,
        SORT_WHITE,
        SORT_BLACK,
        SORT_TOURN,
        SORT_ANNOTATOR,
        SORT_YEAR,
        SORT_ONLY_YEAR,
        SORT_RESULT,
        SORT_GAMELEN,
        SORT_ELOWHITE,
        SORT_ELOBLACK,
        SORT_ELOAVERAGE,
        SORT_ELOSTRONGER,
        SORT_PVC,
        SORT_ATTR,
        SORT_SOURCE,
        SORT_WHITE_TEAM,
        SORT_BLACK_TEAM,
        SORT_CB7_YEAR,
        SORT_V,
        SORT_C,
        SORT_S,
        SORT_P,
        SORT_MEDALS,
        SORT_ROUND,
        SORT_SUBROUND,
        SORT_COMBINED_ROUND,
        SORT_GENERAL_FLAGS,
        SORT_THEORY_EVAL,
    }

    /// <summary>
    /// The explicit numbers leave gaps (30 to 79, 88 to 99), and DBT_CLIP is the only negative
    /// value.
    /// </summary>
    public enum DBType
    {
        DBT_CLIP = -1,
        DBT_UNKNOWN = 0,
        DBT_WORK = 1,
        DBT_OWN = 2,
        DBT_MAINBASE = 3,
        DBT_INFORMANT = 4,
        DBT_OPENING = 5,
        DBT_CBM = 6,
        DBT_HISTORY = 7,
        DBT_CLASSICAL = 8,
        DBT_CORR = 9,
        DBT_TACTICS = 10,
        DBT_ANALYSIS = 11,
        DBT_TRAINING = 12,
        DBT_ENDINGS = 13,
        DBT_STUDIES = 14,
        DBT_BLITZ = 15,
        DBT_COMPCHESS = 16,
        DBT_PROBLEMS = 17,
        DBT_PATZER = 18,
        DBT_GAMBIT = 19,
        DBT_BDF = 20,
        DBT_MATCH = 21,
        DBT_BIOGRAPHY = 22,
        DBT_MULTIMEDIA = 23,
        DBT_IMPORTANT = 24,
        DBT_TEXT = 25,
        DBT_INTERNET = 26,
        DBT_EMAIL = 27,
        DBT_TREE = 28,
        DBT_MEDIA = 29,
        DBT_TEMP = 80,
        DBT_PATH = 81,
        DBT_DRIVES = 82,
        DBT_DESKTOP = 83,
        DBT_ONLINE_DB = 84,
        DBT_AUTOSAVE = 85,
        DBT_ARCHIVE = 86,
        DBT_NETWORK = 87,
        DBT_NATIONS = 100,
        DBT_NUM = 354
    }

    public enum ECIMSG
    {
        ECIMSG_CALENDAR,    // display calendar
        ECIMSG_REQUEST_ALL, // create data in listview from local calendar db
        ECIMSG_NEW,         // create new calendar entries - data in param1
        ECIMSG_EDIT,        // edit an entry - index in param1
        ECIMSG_DELETE,      // delete an entry - index in param1
        ECIMSG_REQUEST_TODAY// select all event-entries from local calendar db for today
    }

    /// <summary>
    /// Apart from the three low values, the categories are spaced 100 apart, from 100 to 700.
    /// </summary>
    public enum EventCalendarType
    {
        ECIT_OTHER = 0,
        ECIT_SERVER_INTERRUPT,
        ECIT_MANUALGREETING,

        ECIT_TOURNAMENT = 100,
        ECIT_SIMUL = 200,
        ECIT_RELAY = 300,
        ECIT_MEDIA = 400,
        ECIT_TRAINING = 500,
        ECIT_CHAT = 600,
        ECIT_BESTGAME = 700
    }

    public enum FollowEventType
    {
        FOLLOWEVENT_NONE = 0,
        FOLLOWEVENT_GAME = 1,
        FOLLOWEVENT_LOGOFF = 2,
        FOLLOWEVENT_CHANGEDROOM = 3,
    }

    /// <summary>
    /// UNDEFINED is -1 and the real clock types are 0 to 5, so NUM (6) equals their count and can
    /// size an array indexed by this enum.
    /// </summary>
    public enum FormulaClockType
    {
        UNDEFINED = -1,
        BULLET,
        FASTBLITZ,
        BLITZ,
        BLITZINCREMENT,
        SLOW,
        ANYCLOCK,
        NUM
    }

    /// <summary>
    /// The flags use bits 0, 4 to 10 and 28, leaving bits 1 to 3 unused. For example, ACTIVATED |
    /// PLAYSRATED is 1 + 16 = 17.
    /// </summary>
    [Flags]
    public enum FormulaFlags
    {
        ACTIVATED = 1 << 0,

        PLAYSRATED = 1 << 4,
        PLAYSUNRATED = 1 << 5,
        NOENGINES = 1 << 6,
        NOCENTAURS = 1 << 7,
        WITHNETMEETING = 1 << 8,
        WITHDUCATS = 1 << 9,
        FASTCONNECTIONS_ONLY = 1 << 10,

        TYPE_ENGINE = 1 << 28
    }

    /// <summary>
    /// As with FormulaClockType, NUM (6) is the count of the real values 0 to 5, and UNDEFINED sits
    /// outside that range at -1.
    /// </summary>
    public enum FormulaStrengthType
    {
        UNDEFINED = -1,
        STRONGER,
        STRONGEREQUAL,
        EQUAL,
        WEAKEREQUAL,
        WEAKER,
        ANYBODY,
        NUM
    }

    public enum GameActionType
    {
        GA_NOACTION = 0,
        GA_NEWGAME,
        GA_SETGAME,
        GA_GOTOMOVEINDEX,
        GA_SETMOVE,
        GA_CBMOVEDATA,
        GA_SETANNOTATION,
        GA_DELETELINE,
        GA_PROMOTELINE,
        GA_DELETEPREVIOUS,
        GA_DELETEREMAINING,
        GA_UNANNOTATE,
        GA_ADDANNOTEXT,
        GA_WEBORIGIN,
        GA_SYNC,
        GA_SETGAME2,
        GA_SETGAMEMOVES,
        GA_SETGAMEHEADER,
        GA_SETBOARDORIENTATION,
    }

    public delegate void GameChangedHandler(object _sender);

    /// <summary>
    /// BLACK_WINS, DRAW and WHITE_WINS (0 to 2) share their numbers with GAME_LOST, GAME_DRAWN and
    /// GAME_WON, and LINE shares 3 with UNDEFINED_RESULT. RESULT_MAXNUM masks the low byte, so
    /// ENGINE_WINS through LOCAL_WINS (256 to 259) masked with 255 give 0 to 3.
    /// </summary>
    public enum GameResult
    {
        GAME_UNFINISHED = -1,
        BLACK_WINS = 0,
        DRAW = 1,
        WHITE_WINS = 2,
        LINE = 3,
        UNDEFINED_RESULT = 3,

        RESULT_MAXNUM = 255,    // mask for result value

        ENGINE_WINS = 256,
        USER_WINS = 257,
        REMOTE_WINS = 258,
        LOCAL_WINS = 259,

        GAME_WON = 2,
        GAME_LOST = 0,
        GAME_DRAWN = 1,
    }

    /// <summary>
    /// These are bit flags that can be combined, for example 1 | 2 = 3 for a default result that is
    /// also adjourned.
    /// </summary>
    [Flags]
    public enum GameResultAttributes
    {
        RESULT_ATTR_DEFAULT = 1 << 0,
        RESULT_ATTR_ADJOURNED = 1 << 1,
    }

    /// <summary>
    /// Unlike the two handler types above, which pass only the sender, this one also passes a
    /// GameResult value.
    /// </summary>
    public delegate void GameResultChangedHandler(object sender, GameResult oldRes);
}
