/// <summary>
/// String keys and fixed values for key-value messages: a status key with OK and Error values, keys
/// for id, channel and user fields, and a reason key with Cancel and Timeout values.
/// </summary>
public class HSDKFlag
{
    public const string MSG_STATUS_KEY = "STATUS";
	public const string MSG_STATUS_OK = "OK";
	public const string MSG_STATUS_ERROR = "Error";
	
	public const string MSG_ID_KEY = "ID";
	public const string MSG_CHANNEL_KEY = "CHANNEL";
	
	public const string MSG_REASON_KEY = "REASON";
	public const string MSG_REASON_CANCEL = "Cancel";
	public const string MSG_REASON_TIMEOUT = "Timeout";
	
	public const string MSG_USER_OPENID_KEY = "OPENID";
	public const string MSG_USER_NAME_KEY = "NAME";
	public const string MSG_USER_URL_KEY = "URL";
	public const string MSG_USER_DATA_KEY = "DATA";
}
