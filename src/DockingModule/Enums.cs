/*
 * Identifiers for a docking module's request kinds, response stages and response payload types.
 */
namespace DockingModule
{
    public enum enumRequestID
    {
        RequestID_None = 0,
        RequestID_GetData = 1,
        RequestID_Login = 2,
        RequestID_Charge = 3,
        RequestID_Log = 4,
        RequestID_PostData = 5,
        RequestID_CheckPic = 6,
        /// <summary>
        /// RequestID_MAX is one past the last real request ID, so it equals the count of IDs 0 to
        /// 6.
        /// </summary>
        RequestID_MAX = 7,
    }

    public enum enumResponseID
    {
        ResponseID_Ready = 0,
        ResponseID_Request = 1,
    }

    public enum enumResponseType
    {
        ResponseType_String = 0,
        ResponseType_Texture = 1,
    }
}
