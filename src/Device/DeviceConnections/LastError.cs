/*
 * Enumerations used by DeviceConnection: LastError names the failure GetStringFromLastError
 * reports, and each device-type enum has a single member.
 */
namespace DeviceConnections
{
    /// <summary>
    /// CONNECT_ERROR must stay first to remain the 0 that an unassigned _lastError holds; a new
    /// member also needs a case in GetStringFromLastError, or its message is empty.
    /// </summary>
    public enum LastError
    {
        CONNECT_ERROR,
        DISCONNECT_ERROR,
        NO_SOCKET_FUNCTION,
        INVALID_FUNCTION_FOR_THIS_DEVICE,
        DISABLE_ERROR,
        RESTART_DEVICE_ERROR,
        CLEAR_ADM_ERROR,
        OPEN_ERROR,
        CLEAR_LOG_ERROR,
        CLEAR_DATA_ERROR,
        DELETE_ENROLL_ERROR,
        SET_TIME_ERROR,
        CANCEL_OPERATION_ERROR,
        IDENTIFY_MODE_ERROR,
        START_ENROLL_ERROR,
        SET_ENROLL_DATA_ERROR,
        GET_ENROLL_DATA_ERROR,
        SET_USERINFO_ERROR,
        GET_USER_INFO_ERROR,
        GET_ALL_USER_INFO_ERROR,
        SET_USER_TZ_ERROR,
        GET_GENERAL_LOG_ERROR,
        GET_DEVICE_STATUS_ERROR,
        NO_INFO_AVAILABLE,
        NO_FIRMWARE_VERSION,
        NO_PRODUCT_CODE,
        BEEP_ERROR,
        PLAYSOUND_ERROR,
        CLEAR_LCD_ERROR,
        WRITE_TO_LCD_ERROR,
        RELEASE_MOVIMENTS_BUFFER_ERROR
    }

    public enum DevicesType
    {
        ZKC3
    }

    public enum TimeTrackDevicesType
    {
        ZKC3
    }
}
