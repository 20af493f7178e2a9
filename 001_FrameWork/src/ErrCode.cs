/*
 * Error codes where EC_OK is 0 and each later member takes the previous value plus one, so the
 * trailing comments give the numeric value of each code.
 */
namespace FrameWork
{
    public enum ERRCODE
    {
	    EC_OK = 0,
	    EC_CANCEL = 1,
	    /// <summary>
	    /// Implicit numbering resumes from EC_CANCEL = 1, so inserting a member anywhere shifts
	    /// every later code by one.
	    /// </summary>
	    EC_STOPPED, //2
	    EC_CREATED, //3
	    EC_DESTRUCTED, // 4
	    EC_NOT_VALID_YET, //5

	    EC_MEMORY,	// 6
	    EC_DISK, //7
	    EC_DISK_FULL, //8
	    EC_DISK_PROBABLY_FULL, // 9

	    EC_NOT_FOUND, //10
	    EC_CANT_OPEN,	//11
	    EC_WRITE_ERROR, // 12
	    EC_READ_ERROR,	//13

	    EC_UNDERFLOW, //14
	    EC_OVERFLOW, //15
	    EC_OUT_OF_BOUND, // 16
	    EC_NOT_PACKED, // 17

	    EC_CRC_ERROR, //18
	    EC_ILLEGAL_OPERATION, //19
	    EC_TOO_MANY_INSTANCES, //20
	    EC_WRONG_VERSION, //21

	    EC_WRONG_DB_FORMAT, //22
	    EC_GENERAL, //23
	    EC_LDAP_FAILURE, // 24
	    EC_NO_WRITE_ACCESS, //25

	    EC_NO_CONNECTION, //26
	    EC_ARCHIVE_ERROR, // 27
	    EC_FATAL_ERROR, // 28
	    EC_UNKNOWN_FORMAT, //29

	    EC_ILLEGAL_VALUE, // 30
	    EC_SERVER_ERROR, // 31
	    EC_XML_ERROR, //32
	    /// <summary>
	    /// EC_EXCEEDS_MAX is 33, the highest code.
	    /// </summary>
	    EC_EXCEEDS_MAX  //33
    }
}
