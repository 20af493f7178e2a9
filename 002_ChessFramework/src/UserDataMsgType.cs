/*
 * Assigns a fixed integer code to each kind of user data message, grouped in numbered blocks:
 * game, tournament and simul traffic from 10, then watching, broadcasts, sessions, files, engines,
 * payments, ratings, location and weather, pictures, rooms, tactics, user games and autocomplete.
 * Every code is explicit, so reordering members keeps their numbers, but changing a number changes
 * which member any stored or received integer maps to.
 */
namespace ChessFrameWork
{
    public enum UserDataMsgType
    {
        /// <summary>
        /// Zero is the default of any unassigned field of this type, so an unset message reads as
        /// UNDEFINED.
        /// </summary>
        UNDEFINED = 0,
        CHALLENGE = 1,
        FORMULA = 2,
        CHALLENGERESPONSE = 3,
        /// <summary>
        /// Codes 4 to 9 are unused; casting such an int yields an unnamed value, for which
        /// Enum.IsDefined returns false.
        /// </summary>
        STARTGAME = 10,
        RESTARTGAME = 11,
        MOVE = 12,
        ADDGAME = 13,
        REMOVEGAME = 14,
        REQUESTGAMELIST = 15,
        GAMELIST = 16,
        GAME = 17,
        REQUESTWATCHEDGAMEID = 18,
        CHEATEVIDENCE = 19,
        DELETEGAME = 20,
        SETCLOCK = 21,
        STARTTOURNAMENTGAME = 22,
        INVITATION_TO_ALL = 23,
        CANCELLASTRESULT = 24,
        TOURNAMENTGAME = 25,
        FOLLOW = 26,
        STOPFOLLOW = 27,
        FOLLOWEVENT = 28,
        TOURNAMENTFINISHED = 29,
        CONFIRM_REGISTRATION = 30,
        STARTSIMULGAME = 31,
        RESTARTSIMULGAME = 32,
        SIMULGAME = 33,
        CREATESIMULGAME = 34,
        EVENT_ENDED = 35,
        ADDWATCHERLIST = 36,
        ADJUDICATEGAME = 37,
        TIME_PENALTY = 38,
        EDITGAMEITEM = 39,
        SYSOPFOLLOW = 40,
        SYSOPGAME = 41,
        REQUESTRESTARTTOURNGAME = 42,
        RESTARTTOURNGAME = 43,
        UPLOADTOURNAMENT = 44,
        GETCURRENTPOSITIONOFGAME = 45,
        CURRENTPOSITIONOFGAME_DATA = 46,
        GETMEDIAFROMPOSITION = 47,
        MEDIAFROMPOSITION_DATA = 48,
        SET_MOVES_DELAY = 49,
        UPDATEGAME = 50,
        GAMEDATASENDRESULT = 51,
        REQUESTGAMEDATARESULT = 52,
        REQUESTLIVEGAMEDATARESULT = 53,
        OTHERPLAYERSGAMELIVERESULT = 54,
        /// <summary>
        /// Between blocks, unused ranges such as 55 to 99 hold no member.
        /// </summary>
        WATCHSTATUS = 100,
        APPLYBROADCAST = 150,
        STARTBROADCAST = 151,
        ENDBROADCAST = 152,
        SESSIONACTION = 200,
        REQUESTSESSIONACTION = 201,
        ANALYSIS_FOCUS = 220,
        USERFILEDATA = 300,
        USERDBSIZE = 301,
        A3USERFILEDATA = 350,
        GAMESTATUS = 400,
        ROBOTINFORMATION = 401,
        PLAYEREVALUATION = 402,
        REQUEST_LOADENGINE = 403,
        GRANT_LOADENGINE = 404,
        EVALUATION_INFO = 420,
        /// <summary>
        /// Payment and streaming codes run without gaps from 450 to 474, so a new member here needs
        /// a number past 474 or a free one elsewhere.
        /// </summary>
        PAYMENTS_REQUESTACCOUNT = 450,
        PAYMENTS_ACCOUNTDATA = 451,
        PAYMENTS_TRANSACTION = 452,
        PAYMENTS_REQUEST_BUY_WITH_DUCATS = 453,
        PAYMENTS_GRANT_BUY_WITH_DUCATS = 454,
        REQUEST_ONDEMANDSTREAM_DUCATS = 455,
        ANSWER_ONDEMANDSTREAM_DUCATS = 456,
        GRANT_ONDEMANDSTREAM_DUCATS = 457,
        GET_PREVIEW_ALLOWED = 458,
        DATA_PREVIEW_ALLOWED = 459,
        REQUEST_PUBPOINTDATA = 460,
        PUBPOINTDATA = 461,
        GETMEDIAPLAYERSTATUS = 462,
        MEDIAPLAYERSTATUS = 463,
        REQUEST_LIVESTREAM_DUCATS = 464,
        ANSWER_LIVESTREAM_DUCATS = 465,
        GRANT_LIVESTREAM_DUCATS = 466,
        REQUEST_PREMIUMDUCATS = 467,
        PREMIUMDUCATSDATA = 468,
        REQUEST_ONDEMANDRATING = 469,
        ONDEMANDRATINGDATA = 470,
        RENEWSUBSCRIPTION = 471,
        RENEWSUBSCRIPTION_ANSWER = 472,
        SUBMITDUCATSKEY = 473,
        SUBMITDUCATSKEY_ANSWER = 474,
        /// <summary>
        /// Rating codes 500 to 514 mostly pair a request with its reply at the next value, such as
        /// 500 and 501.
        /// </summary>
        REQUEST_ELODATA = 500,
        ELODATA = 501,
        REQUEST_TOPRATINGLIST = 502,
        TOPRATINGLIST = 503,
        USERTODATABASEID = 504,
        REQUEST_TOPAPPLAUSELIST = 505,
        TOPAPPLAUSELIST = 506,
        REQUEST_TOPMANNERSLIST = 507,
        TOPMANNERSLIST = 508,
        REQUEST_TOPNRGAMESLIST = 509,
        TOPNRGAMESLIST = 510,
        REQUEST_RANKINTOPRATINGLIST = 511,
        RANKINTOPRATINGLIST = 512,
        TEMPELO = 513,
        NEWELO = 514,
        /// <summary>
        /// Location codes leave gaps inside the 600 range: 608 to 624, 629 to 674 and 681 to 684
        /// are unused.
        /// </summary>
        GETPLAYERDATA = 600,
        REQUEST_GEODATA = 601,
        GEODATA = 602,
        NEWCITYDATA = 603,
        GETELEVATION = 604,
        ELEVATION = 605,
        GETHORIZON = 606,
        HORIZONDATA = 607,
        GETSOCIALDISTANCE = 625,
        SOCIALDISTANCE = 626,
        GETSOCIALDISTANCEGEODATA = 627,
        SOCIALDISTANCEGEODATA = 628,
        GETBASICWEATHER = 675,
        BASICWEATHER = 676,
        GETEXTWEATHER = 677,
        EXTWEATHER = 678,
        GETGLOBALWEATHER = 679,
        GLOBALWEATHER = 680,
        GETGLOBALSATIMAGE = 685,
        GLOBALSATIMAGE = 686,
        GETSATIMAGE = 687,
        SATIMAGE = 688,
        GETPICTURE = 700,
        SETPICTURE = 701,
        GETSMALLPICTURE = 702,
        SETSMALLPICTURE = 703,
        STOREROOMHTML = 750,
        SETROOMSTARTMOVES = 751,
        /// <summary>
        /// Tactics codes run without gaps from 800 to 806.
        /// </summary>
        CREATETACTICSSESSION = 800,
        FINISHTACTICSSESSION = 801,
        REQUESTFIRSTPOS = 802,
        TACTICSACTION = 803,
        TACTICSPOSITION = 804,
        TACTICSREPORT = 805,
        RESTARTTACTICSSESSION = 806,
        REQUEST_USERGAMES = 850,
        USERGAMES = 851,
        SYNC_REQUEST_USERGAMES = 852,
        SYNC_USERGAMES = 853,
        MY_DISCOVERY = 854,
        /// <summary>
        /// ToString on an undefined code, such as 1003, returns its digits rather than a name.
        /// </summary>
        REQUEST_AUTOCOMPLETE = 1000,
        AUTOCOMPLETE = 1001,
        NOTIFY_CLIENT = 1002
    }
}
