using UnityEngine;

public enum GP_AppStateStatusCodes
{
	/** Returned when a call succeeds */
	STATUS_OK = 0,
	
	/** Returned when there is an internal error */
	STATUS_INTERNAL_ERROR = 1,
	
	/** Returned when client needs to reconnect */
	STATUS_CLIENT_RECONNECT_REQUIRED = 2,
	
	/** Returned when data is stale and a fetch failed */
	STATUS_NETWORK_ERROR_STALE_DATA = 3,
	
	/** Returned when a network error resulted in no data being available */
	STATUS_NETWORK_ERROR_NO_DATA = 4,
	
	/** Returned when a network operation was deferred (e.g. due to lack of wifi) */
	STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,
	
	/** Returned when a network operation failed permenantly (e.g. if the user is not authenticated) */
	STATUS_NETWORK_ERROR_OPERATION_FAILED = 6,

	/// <summary>
	/// The numbers are not contiguous: 8 to 13 are skipped here.
	/// </summary>
	STATUS_DEVELOPER_ERROR = 7,
	STATUS_INTERRUPTED = 14,
	STATUS_TIMEOUT = 15,

	/// <summary>
	/// The write and state-key codes start at 2000. Don't index arrays by these values.
	/// </summary>
	STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,
	STATUS_WRITE_SIZE_EXCEEDED = 2001,
	STATUS_STATE_KEY_NOT_FOUND = 2002,
	STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003
}
