namespace FrameWork
{
    /// <summary>
    /// Numbers are fixed and grouped in ranges by purpose; they are sent between client and server,
    /// so existing values must never change.
    /// </summary>
    public enum SocketsMessageType
    {
        UNKNOWN                         = 0,
        /// <summary>
        /// A keepalive pair: AREYOUALIVE is answered with IAMALIVE.
        /// </summary>
        AREYOUALIVE                     = 10,   // sent if no data has been sent on the line
        IAMALIVE                        = 11,   // sent in answer of AREYOUALIVE
        QUERY_SERVERALIVE               = 12,   // sent to request notification to server
        SERVER_ISALIVE                  = 13,   // sent in answer of AREYOUALIVE
        // login and connection management
        YOURID                          = 14,
        LOGON                           = 15,
        LOGOFF                          = 16,
        INVALIDPASSWORD                 = 17,
        NEWACCOUNT                      = 18,
        NEWACCOUNTDATA                  = 19,
        PASSWORD_CHANGE                 = 20,
        REQUESTCLIENTDATA               = 21,
        CLIENTDATA                      = 22,
        ALREADYLOGGEDON                 = 23,
        LOCKOUT                         = 24,
        RECONNECT_OK                    = 25,
        REDIRECT                        = 26,
        FORCE_LOGOFF                    = 27,
        QUERY_UPDATE                    = 28,
        UPDATE_INFO                     = 29,
        GUIDDISABLED                    = 30,
        CLIENTPING                      = 31,
        CLIENTECHO                      = 32,
        ACCOUNTEXPIRED                  = 33,
        ACCOUNTEXPIRES_SOON             = 34,
        PINGFAILED                      = 35,
        REQUESTSERIALID                 = 36,
        SERIALIDDATA                    = 37,
        SERIALIDANSWER                  = 38,
        QUERY_PLAYERONLINE              = 39,   // checks if a player (indicated by his nickname alone) is online
        REQUEST_STATISTICS              = 40,
        STATISTICSDATA                  = 41,
        ACCESS_DENIED                   = 42,
        REQUESTSERIALCONVERSION         = 43,
        REQUESTSERIALCONVERSION_ANSWER  = 44,
        /// <summary>
        /// The token is data sent back later to the same messaging system for a quick re-login.
        /// </summary>
        SOCKMSG_YOUR_LOGINTOKEN         = 45,   // sent to client messaging system after login: data for a login token that can be sent back later to the same messaging system to re-login rapidly into approppriate windows (as of TB 7.6 for Terabrain Analysis)
        SOCKMSG_LOGIN_FROM_OTHER_MACHINE= 46,


        SOCKMSG_KICKED_OUT_OTHER_MACHINE  = 47,        //kicked out at server if game in other machine
        SOCKMSG_IDLE_CLIENT_LOGOFF        = 48,        // logoff when idle to long


        // clientserver communication (independent form the TCPmanager/peer2peer stuff)
        REQUESTPEERCONNECT              = 50,   // client requests a specific client to connect a port (_pData2 of CSocketsMessage is port)
        REQUESTPEERLISTEN               = 51,   // client requests a specific client to listen on a port (_pData2 of CSocketsMessage is port)
        REQUESTNETMEETINGCONNECT        = 52,   // client requests a specific client to connect a port for Netmeeting (_pData2 of CSocketsMessage is port)
        REQUESTNETMEETINGLISTEN         = 53,   // client requests a specific client to listen on a port for Netmeeting (_pData2 of CSocketsMessage is port)
        REQUESTAUDIOPEERCONNECT         = 54,   // client requests a specific client to connect a port for Audio Chat (_pData2 of CSocketsMessage is port)
        REQUESTAUDIOPEERLISTEN          = 55,   // client requests a specific client to listen on a port for Audio Chat (_pData2 of CSocketsMessage is port)
        REQUESTVIDEOPEERCONNECT         = 56,   // client requests a specific client to connect a port for Video Chat (_pData2 of CSocketsMessage is port)
        REQUESTVIDEOPEERLISTEN          = 57,   // client requests a specific client to listen on a port for Video Chat (_pData2 of CSocketsMessage is port)

        /// <summary>
        /// OneTimeUserMsgType gives the kinds of one-time request.
        /// </summary>
        ONETIME_REQUEST                 = 70,   // client requests a one-time connection for a specific service. Data can be sent with it
        ONETIME_RESPONSE                = 71,   // server is sending back OTU
        ONETIME_CLOSE                   = 72,

        CLIENT_AUTHORIZE                = 90,   // client authorization data request
        AUTHORIZE_RESPONSE              = 91,   // a response to a client authorization request
        CLIENT_POSTACTIVITY             = 92,   // client authorization data submit
        POSTACTIVITY_RESPONSE           = 93,   // a response to a client authorization request
        CLIENT_GETACTIVITY              = 94,   // client authorization data submit
        GETACTIVITY_RESPONSE            = 95,   // a response to a client authorization request


        // event management
        ADDCLIENTS                      = 100,  // sent by server to add given clients to client list (event_serv sockets list). Only for CMS
        REMOVECLIENTS                   = 101,  // sent by server to remove given clients from client list (event_serv socket list). Only for CMS
        CLIENTLIST                      = 102,  // the complete list of entrants is sent here
        CLIENTDATACHANGE                = 103,
        CLIENTDATACHANGELIST            = 104,
        /// <summary>
        /// Its payload is taken from ListUpdateStatus bit flags.
        /// </summary>
        LISTUPDATECHANGE                = 105,
        SESSIONSTATUSCHANGELIST         = 106,
        REQUEST_CLIENTLIST              = 107,
        LISTFRAGMENT_RECEIVED           = 108,

        // groups and regions
        REQUESTGROUPS                   = 110, // request a list of all subordinary groups in the data block
        CHANGEGROUP                     = 111, // request a new group in the next level to change to; an optional password will be sent, too
        FORCEJOINGROUP                  = 112, // forces a user (TD/GM) to change to a smaller group; also for opening a connection of a child group
        GROUPDATA                       = 113, // data description of a group
        /// <summary>
        /// Only the change is signalled; the client must then request the new status of the groups
        /// concerned.
        /// </summary>
        GROUPSTATUSCHANGE               = 114, // sent to the client when stati were changed; the client must request the new stati for the groups concerned
        STOREGROUPHTML                  = 115, // stores a group's html page part to the database for display in Fritz
        GROUPHTMLCHANGED                = 116, // lets a client know that the group html has changed
        REFRESHALLGROUPSTATUS           = 117, // request a new group status report
        REQUESTPARENTGROUPS             = 118, // request a list of all super-ordinary groups in the data block
        ADDGROUPBROADCASTURLS           = 119, // sends a URL or list of URLS to publish objects (media api) and URLs for preview and viewing (through a combination of OBJECT and HTML layer), client->server or server->client
        /// <summary>
        /// Sent out to the others when the server receives ADDGROUPBROADCASTURLS.
        /// </summary>
        GROUPBROADCASTURLS_CHANGED      = 120, // if the above is received on the server, a broadcast is sent out for others changed
        REMOVEGROUPBROADCASTURLS        = 121, // request for removing a URL
        UPLOADGROUPSTILLPICTURE         = 122,
        GROUPSTILLPICTURECHANGED        = 123,
        REQUESTGROUPBROADCASTURLS       = 124, // group broadcast urls request
        ADDGAMEBROADCASTURL             = 125, // server->client : adds a game audio/video stream and URL to publish/connect    
        DELETEGAMEBROADCASTURL          = 126, // server->client : stops the above                                              
        STOREGROUPHTMLLIST              = 127,
        SETGROUPFIXEDURL                = 128,

        GETPICTURE                      = 130,
        SETPICTURE                      = 131,

        // channels and regions
        CHANNELSTATUSCHANGE             =   140,
        CHANNELDATA                     =   141,
        REQUESTCHANNELS                 =   142,
        JOINCHANNEL                     =   143,
        LEAVECHANNEL                    =   144,
        REFRESHALLCHANNELSTATUS         =   145,
        GETMEMBERSOFCHANNEL             =   146,
        CHANNELMEMBERS                  =   147,
        CREATECHANNEL                   =   148,
        REQUESTSINGLECHANNEL            =   149,

        SEARCH_FRIENDS                  =   150,
        FRIENDS_ONLINE                  =   151,
        IGNORELIST                      =   152,
        RANKINFO                        =   153,
        SEARCH_RANKED_PLAYERS           =   154,
        RANKED_PLAYERS                  =   155,

        // message protocol
        POSTMESSAGE                     = 175,  //  post messages
        ACKPOSTMESSAGE                  = 176,  //  ack data to receiver
        CHECKFORMESSAGES                = 177,

        // personal settings of user
        REQUEST_PERSONALDATA            = 200,
        PERSONALDATA                    = 201,
        INFO                            = 202,
        RESET_CACHES                    = 203,
        RESET_SERIAL                    = 204,
        MSG_GETUSERDATA                 = 205,

        // event calendar
        EVENTCALENDAR                   = 230,

        // administration tools
        REQUEST_ADMINSTATUS             = 400,
        GRANT_ADMINSTATUS               = 401,
        REQUEST_ADMINUSERDATA           = 402,
        ADMINUSERDATA                   = 403,
        PUT_ADMINUSERDATA               = 404,
        ADMIN_KICKOUT                   = 405,
        GRANT_SERIALNUMBER_DIALOG       = 406,
        REQUEST_SERIALNUMBER_DIALOG     = 407,

        REQUEST_ADMINGREETING           = 410,
        ADMINGREETINGDATA               = 411,
        PUT_ADMINGREETINGDATA           = 412,
        REQUEST_ADMINSTATISTICS         = 413,
        ADMINSTATISTICSDATA             = 414,
        REQUEST_ADMINPOSTSERVERMESSAGE  = 415,
        ADMINPOSTSERVERMESSAGEDATA      = 416,
        PUT_ADMINPOSTSERVERMESSAGEDATA  = 417,
        REQUEST_ADMINGENERATESERIALNUMBER=418,
        ADMINGENERATESERIALNUMBERDATA   = 419,
        PUT_ADMINGENERATESERIALNUMBERDATA=420,

        ADMIN_REQUEST_SAMEGUIDLIST      = 421,
        ADMIN_SAMEGUIDLIST              = 422,
        ADMIN_LOCKGUID                  = 423,
        ADMIN_LOCKIP                    = 424,
        ADMIN_REQUEST_SAMEIPLIST        = 425,
        ADMIN_SAMEIPLIST                = 426,
        PUT_ADMINSERIALNUMBERENABLEDISABLE= 427,
        PUT_ADMINA3SERIALNUMBERENABLEDISABLE= 428,

        REQUEST_ADMIN_ACCOUNTANCE       = 430,
        GRANT_ADMIN_ACCOUNTANCE         = 431,
        REQUEST_ADMIN_ACCOUNTANCE_DATA  = 432,
        ADMIN_ACCOUNTANCE_DATA          = 433,
        ADMIN_ACCOUNTANCE_BOOKING       = 434,
        ADMIN_ACCOUNTANCE_JOURNALREQUEST= 435,

        REQUEST_ADMIN_USERDIALOG        = 436,
        GRANT_ADMIN_USERDIALOG          = 437,
        REQUEST_SYSOP_USERDIALOG        = 438,
        GRANT_SYSOP_USERDIALOG          = 439,
        
        REQUEST_ADMIN_SERIALINFODIALOG  = 440, // admin to server:
        GRANT_ADMIN_SERIALINFODIALOG    = 441, // server to admin: acknowledge
        PUT_ADMINSERIALNUMBERINFO       = 442, // user fills in serial info
        ADMIN_SERIALINFODATA            = 443, // serial info data

        REQUEST_ADMIN_CALENDAR          = 444,
        GRANT_ADMIN_CALENDAR            = 445,

        REQUEST_ADMINBROADCASTDATA      = 446,
        GRANT_ADMIN_BROADCASTDATA       = 447, // sent to admin client after REQUESTADMINBROADCASTDATA and right before
        GET_ADMINBROADCASTDATA          = 448, // admin client wants broadcast data for the current client (this is sent to the server when the corresponding client is selected)
        PUT_ADMINBROADCASTDATA          = 449, // admin client wants to override default broadcast data for this guid

        /// <summary>
        /// The admin numbers run on without gaps from 400, so new admin types belong after the last
        /// one in use.
        /// </summary>
        ADMIN_EXTENDSUBSCRIPTION        = 450,

        PUT_ADMINA3SERIALNUMBERINFO     = 451,
        ADMIN_A3SERIALINFODATA          = 452,

        REQUEST_HELPER_USERDIALOG       = 453,
        GRANT_HELPER_USERDIALOG         = 454, 
        REQUEST_HELPERUSERDATA          = 455,
        PUT_ADMINA3SERIALNUMBERRESETUSAGECOUNT = 456,
        ADMINA3SERIALNUMBERRESETUSAGECOUNT_REPLY = 457,

        SET_SKYPEID                    = 458,
        SET_SKYPEID_REPLY              = 459,
        GET_SKYPEID                    = 460,
        GET_SKYPEID_REPLY              = 461,

        REGISTER_FOR_NOTIFICATION      = 462,
        REGISTER_FOR_NOTIFICATION_REPLY= 463,

        GETACTIVEHLSSTREAMS            = 464,
        GETACTIVEHLSSTREAMS_REPLY      = 465,

        GETGEOLEADERBOARD              = 466,
        GETGEOLEADERBOARD_REPLY        = 467,

        GETFRIENDSLEADERBOARD          = 468,
        GETFRIENDSLEADERBOARD_REPLY    = 469,

        RELAYFRIENDSMESSAGE            = 470,
        RELAYFRIENDSMESSAGE_REPLY      = 471,

        /// <summary>
        /// STREAM starts the streaming range at 800; the related URL types begin at 850.
        /// </summary>
        STREAM                         = 800,
        STREAM_GETBROADCASTURLS        = 850,
        BROADCASTURLS_DATA             = 851,
        ADDSTREAMINGUSER               = 852,
        DELSTREAMINGUSER               = 853,
        GETPUBLISHPGN_DEFAULTSETTINGS  = 854,
        PUBLISHPGN_DEFAULTSETTINGS     = 855,
        GET_WMSSERVERS                 = 856, // request a list from all available wms servers
        WMSSERVERS_DATA                = 857, // returns the list
        REQUESTBROADCASTURLSEX         = 858, // request broadcast urls object

        BROADCASTURLSEX_DATA           = 859, // object of urls that can be processed

        /// <summary>
        /// The chat range starts at 900; CHAT_COMPLAINT is 910.
        /// </summary>
        CHAT                            = 900, // a chatfragment
        ALERT                           = 901,
        FEEDBACK_CODE                   = 902,
        STARTTYPINGCHAT                 = 903,
        CHAT_COMPLAINT                  = 910,  // sent when a user clicks on the flag symbol (Eng)

        /// <summary>
        /// The types from here are unverified and currently not used.
        /// </summary>
        REQUEST_IPINFO                  = 911, // these types are unverified
        IPINFO_DATA                     = 912, // (these types are currently not used)
        REQUEST_ENCODERINSESSION        = 913,
        GRANT_ENCODERINSESSION          = 914,
        REQUEST_ENCODERINGROUP          = 915,
        GRANT_ENCODERINGROUP            = 916,
        REQUEST_CLIENTIPDATA            = 917,
        CLIENTIPDATA                    = 918,
        STOPLEADER                      = 919,
        STARTLEADER                     = 920,
        REQUEST_USERIPINFO              = 921, // client wants ip info in client log page
        USERIPINFO_DATA                 = 922, // data answer
        COMMANDSTATS_DATA               = 923, // unused command statistics data
        INAPPPURCHASE                   = 924, // inapp purchase data send from client to verify on the server the validity of the purchase receipt
        INAPPPURCHASE_REPLY             = 925, // inapp purchase verification answer
        REQUEST_INAPPPURCHASE_LIST      = 926, // inapp request the list
        INAPPPURCHASE_LIST_REPLY        = 927, // inapp reply with the list given


        /// <summary>
        /// USER is 1000 and PEER_ types begin at 2000.
        /// </summary>
        USER                            = 1000,
        PEER_ID                         = 2000,
        PEER_PING                       = 2001,
        PEER_ECHO                       = 2002,
        PEER_REQUESTPERSONALDATA        = 2003,
        PEER_PERSONALDATA               = 2004,

        // open type data streams for tunneling communication with other servers, socket media server, webservers or other important customers
        SLSYNC                          = 2500,
        SLSTART                         = 2501,
        SLCOMMAND                       = 2502,
        DATASYNC                        = 3000,
        AUTHSYNC                        = 3500,
        MEDIALINK                       = 3700,
        MEDIACLOUDLINK                  = 3701,     // connect to the cloud media server
        WOWZALINK                       = 3702,     // connect to the cloud wowza media server
        ENGSERVERLINK                   = 3800,
        TBRAINLINK                      = 3810,
        TBRAINDBLINK                    = 3820,
        SLAVELINK                       = 3830,
        WEBBRIDGELINK                   = 3840,
        ACCOUNTSLINK                    = 3850,
        SEARCHSERVERLINK                = 3860,
        LIVEMEDIALINK                   = 3870,
        ACCOUNTSA3LINK                  = 3880,
        CLOUDLINK                       = 3885,
        MEDIAACCOUNTLINK                = 3890,
        LIVEELRARELLINK               = 3926,
        /// <summary>
        /// From 4000 the types say what kind of client is logging on.
        /// </summary>
        SERIALADMIN                     = 4000,     // logon as an admin client (on serialnumer server (port 4000))
        ACTIVATION                      = 4001,
        CREATEUSER                      = 4002,     // query the guids and passwords after new signups
        A3CLIENT                        = 4003,     // as of V8.0, the default for standard clients!
        MEDIACLIENT                     = 4004,     // as of V11.0, the default for media clients

        /// <summary>
        /// Queries use 9600 onwards and their answers sit 30 higher, so QUERY_FILL_PLAYER 9601 is
        /// answered by ANS_FILL_PLAYER 9631.
        /// </summary>
        QUERY_MULTI_NATION_INFO         = 9600,     // queries if multiple nation types may be available
        QUERY_FILL_PLAYER               = 9601,     // sends relevant data about the player in the base to the client
        QUERY_FILL_NEWCBPLAYER_PLAYER   = 9602,     // same for NewCB (.cbp) databases
        QUERY_GET_BATCH_ID              = 9603,     // query the batch id and the timestamp at the clientbase download (connects by cb number)        
        QUERY_EXISTS_PLAYER             = 9604,

        ANS_MULTI_NATION_INFO           = 9630,
        ANS_FILL_PLAYER                 = 9631,
        ANS_FILL_NEWCBPLAYER_PLAYER     = 9632,
        ANS_GET_BATCH_ID                = 9633,
        ANS_EXISTS_PLAYER               = 9634,

        SEND_BATCH_FILE                 = 9660,     // sends information about a batch number and a name of the batch file

        TERABRAIN_USER                  = 9700,     // tbrain types, end up in sockets on the TBrain server
        TERABRAIN_ERROR                 = 9701,
        TERABRAIN_MAINTENANCE           = 9702,

        REQUEST_TERABRAIN_POSITION      = 9720,
        TERABRAIN_REQUEST               = 9721, // query for position analysis or database
        TERABRAIN_ENGINE_SEARCHDATA     = 9722,
        TERABRAIN_BOOKINFO              = 9723, // filled if a opening book is selected

        TERABRAIN_TABLEDATA             = 9740,

        ENGSERVER_USER                  = 9800, // engine server messages
        ENGSERVER_ERROR                 = 9801,
        ENGSERVER_MAINTENANCE           = 9802,
        ENGSERVER_CONNECT_ID            = 9803,

        CLOUD_USER                      = 9830,
        TRAINING_USER                   = 9831,

        ANALYSIS_USER                   = 9832,
        LIVE_USER                       = 9833,
        /// <summary>
        /// These requests, 9820 to 9827, sit below CLOUD_USER 9830 in value though they are
        /// declared after it; answers run from 9860 with the same offset, 9822 to 9862.
        /// </summary>
        REQUEST_ENGSERVER_ENGINE_LIST   = 9820,
        REQUEST_ENGSERVER_RECONNECT_LIST= 9821,
        REQUEST_ENGSERVER_ENGINE        = 9822,
        REQUEST_ENGSERVER_UNLOAD        = 9823,
        REQUEST_ENGSERVER_UNCONNECT     = 9824,
        REQUEST_ENGSERVER_RECONNECT     = 9825,
        REQUEST_ENGSERVER_SEARCH_DATA   = 9826,
        REQUEST_ENGSERVER_SEARCH_INFO   = 9827,
        /// <summary>
        /// REQUEST_ENGSERVER_SEARCH and ENGSERVER_SEARCH_INFO are marked redundant.
        /// </summary>
        REQUEST_ENGSERVER_SEARCH        = 9840, // redundand

        ENGSERVER_ENGINE_LIST           = 9860,
        ENGSERVER_RECONNECT_LIST        = 9861,
        ENGSERVER_ENGINE                = 9862,
        ENGSERVER_UNLOAD                = 9863,
        ENGSERVER_UNCONNECT             = 9864,
        ENGSERVER_RECONNECT             = 9865,
        ENGSERVER_SEARCH_DATA_ANSWER    = 9866,
        ENGSERVER_SEARCH_INFO_ANSWER    = 9867,
        ENGSERVER_SEARCH_INFO           = 9880, // redundand

        /// <summary>
        /// Online database requests start at 9900 and their data answers at 9930.
        /// </summary>
        QUERY_ONLINE_DB                 = 9900,
        REQUEST_ONLINE_DB_GAMES         = 9901,
        REQUEST_ONLINE_DB_HEADERS       = 9902,
        REQUEST_ONLINE_DB_STATISTICS    = 9903,
        REQUEST_ONLINE_DB_USER_INFO     = 9904,     // requests user (player in political league) info
        REQUEST_ONLINE_DB_ADMIN_INFO    = 9905,     // requests admin (player in political league) info

        ONLINE_DB_NUMBERS               = 9930,
        ONLINE_DB_GAMES                 = 9931,
        ONLINE_DB_HEADERS               = 9932,
        ONLINE_DB_STATISTICS            = 9933,
        ONLINE_DB_MAINTENANCE           = 9934,
        ONLINE_DB_USER_INFO             = 9960,     // sends user (player in political league) info
        ONLINE_DB_ADMIN_INFO            = 9961,     // sends admin (player in political league) info

        MAINTENANCE_ONLINE_DB_UPDATE    = 9970,     // issue the local online server to update all its data

        // testing types (outdated!!!)
        TESTDATA                        = 9999,

        /// <summary>
        /// NUM, 10000, is above every real type and is not itself a message.
        /// </summary>
        NUM                             = 10000,

        /// <summary>
        /// MASK keeps the low 14 bits, values 0 to 16383, so the type survives when flag bits are
        /// added; NUM 10000 fits below it.
        /// </summary>
        MASK                            = 0x3FFF,   // use this as mask for type. NOTE: This line limits the types to 13bit things. MUST BE SET to next standard bit size later

        // flags
        LINKRELAY_BIT                    = 0x4000,  // a flag value that indicates to relay straight to  the opposite link (userserver -> client): the master/slave connection will automatically transmit the following data unchanged, and the target receiver (bob=zero (0)) will ignore the first 16 bytes of data (the message header) but receive the rest of the data unchanged

        // older names of the types above, used by the older connection and manager classes and the chess user messages
        YOU_HAVEID                      = YOURID,
        PASSWORD_ERR                    = INVALIDPASSWORD,
        ALREADY_LOGGED_IN               = ALREADYLOGGEDON,
        ACCOUNT_LOCKOUT                 = LOCKOUT,
        ACCOUNTLOCKOUT                  = LOCKOUT,
        GUID_DISABLED                   = GUIDDISABLED,
        SGROUP_DATA                     = GROUPDATA,
        ARE_YOU_ALIVE                   = AREYOUALIVE,
        BROADCAST_YOUR_ID               = YOURID,
        SERVERISALIVE                   = SERVER_ISALIVE,
        CHATMSG_SHOW                    = CHAT,
        ALERTMSG                        = ALERT,
        SERVER_AUTHORIZE                = AUTHORIZE_RESPONSE,
        SERVER_POSTACTIVITY             = POSTACTIVITY_RESPONSE,
        SERVER_GETACTIVITY              = GETACTIVITY_RESPONSE,
        CHAT_TO_CLIENT                  = CHAT,
        SERVER_REQUESTFORCELOGOFF       = FORCE_LOGOFF,
        USERMESSAGE                     = USER,
        MSG_USERDATA                    = USER,
        USER_DATA_SERVER                = USER,
    }
}
