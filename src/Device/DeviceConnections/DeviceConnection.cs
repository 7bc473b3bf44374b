/*
 * Abstract base for device connectors: the protected constructor fixes a device's configuration in
 * protected fields, subclasses implement the long list of abstract device operations, and they
 * report back through two delegate fields and the _lastError code. GetStringFromLastError turns
 * that code into a message and reads nothing else, so the text reflects whatever value a subclass
 * last stored there. Only three configuration values are readable from outside; the rest are
 * visible to subclasses alone.
 */
using System;
using System.Collections;
using System.Data;

namespace DeviceConnections
{
    /// <summary>
    /// A subclass must override every abstract member below, even ones its hardware cannot perform,
    /// before it can be instantiated.
    /// </summary>
    public abstract class DeviceConnection
    {
        /// <summary>
        /// Configuration fields, all 26 set only by the constructor in the order of its parameters;
        /// nothing in this class changes them afterwards.
        /// </summary>
        protected string _idDevice;
        protected string _name;
        protected string _location;
        protected int _password;
        protected string _ip;
        protected int _port;
        protected bool _enable;
        protected int _machineNumber;
        protected bool _timeDevice;
        protected bool _accessDevice;
        protected bool _serialConnection;
        protected string _serialPort;
        protected string _serialBaudRate;
        protected bool _deleteMovimentsAfterImport;
        protected bool _isIntegrated;
        protected bool _needCardConversion;
        protected bool _needSentTwoCards;
        protected int _numberToAddTwoCards;
        protected bool _useGroups;
        protected int _addHoursInDaylightSavings;
        protected int _deviceTimeZone;
        protected int _valueAddInSummerTime;
        protected bool _timeAndAccessMovementDefinedInDevice;
        protected bool _exclusiveTaskDevice;
        protected int _secondsToIgnoreMovementsFromIntegrationDevice;
        protected bool _realTimeMovs;

        /// <summary>
        /// These five fields are not set by the constructor: _connected starts false,
        /// _lastErrorString null, and _lastError, _deviceType and _timeTrackDeviceType start at
        /// their enums' first members, CONNECT_ERROR and ZKC3.
        /// </summary>
        protected bool _connected;
        /// <summary>
        /// Read by GetStringFromLastError; until a subclass assigns it, it holds CONNECT_ERROR, so
        /// the message reads as a connection failure even when nothing has failed.
        /// </summary>
        protected LastError _lastError;
        protected string _lastErrorString;
        protected DevicesType _deviceType;
        protected TimeTrackDevicesType _timeTrackDeviceType;

        // Raised by the connector to tell its host of an error and of a user verified at the device.
        public EventHandler<DeviceConnErrorEventArgs> ErrorConnectingDevice = delegate { };
        /// <summary>
        /// Both delegates start as an empty anonymous method, so they can be invoked without a null
        /// check; as plain public fields rather than events they can be invoked or overwritten with
        /// = from outside the class, which drops the empty delegate and every earlier handler, so
        /// subscribers should use +=.
        /// </summary>
        public EventHandler<DeviceConnVerifyEventArgs> UserVerify = delegate { };

        /// <summary>
        /// Protected, so only subclasses can call it; the 26 arguments are copied one to one into
        /// the fields above. Many neighbouring parameters share a type, in runs of bools and ints,
        /// so a swapped argument compiles silently.
        /// </summary>
        protected DeviceConnection(string idDevice, string name, string location, int password, string ip, int port, bool enable,
            int machineNumber, bool timeDevice, bool accessDevice, bool serialConnection, string serialPort, string serialBaudRate,
            bool deleteMovimentsAfterImport, bool isIntegrated, bool needCardConversion, bool needSentTwoCards, int numberToAddTwoCards,
            bool useGroups, int addHoursInDaylightSavings, int deviceTimeZone, int valueAddInSummerTime, bool timeAndAccessMovementDefinedInDevice,
            bool exclusiveTaskDevice, int secondsToIgnoreMovementsFromIntegrationDevice, bool realTimeMovs)
        {
            this._idDevice = idDevice;
            this._name = name;
            this._location = location;
            this._password = password;
            this._ip = ip;
            this._port = port;
            this._enable = enable;
            this._machineNumber = machineNumber;
            this._timeDevice = timeDevice;
            this._accessDevice = accessDevice;
            this._serialConnection = serialConnection;
            this._serialPort = serialPort;
            this._serialBaudRate = serialBaudRate;
            this._deleteMovimentsAfterImport = deleteMovimentsAfterImport;
            this._isIntegrated = isIntegrated;
            this._needCardConversion = needCardConversion;
            this._needSentTwoCards = needSentTwoCards;
            this._numberToAddTwoCards = numberToAddTwoCards;
            this._useGroups = useGroups;
            this._addHoursInDaylightSavings = addHoursInDaylightSavings;
            this._deviceTimeZone = deviceTimeZone;
            this._valueAddInSummerTime = valueAddInSummerTime;
            this._timeAndAccessMovementDefinedInDevice = timeAndAccessMovementDefinedInDevice;
            this._exclusiveTaskDevice = exclusiveTaskDevice;
            this._secondsToIgnoreMovementsFromIntegrationDevice = secondsToIgnoreMovementsFromIntegrationDevice;
            this._realTimeMovs = realTimeMovs;
        }

        /// <summary>
        /// Ip, ValueAddInSummerTime and AddHoursInDaylightSavings are the only configuration values
        /// exposed publicly, read-only, as the constructor stored them.
        /// </summary>
        public string Ip
        {
            get { return this._ip; }
        }

        public int ValueAddInSummerTime
        {
            get { return this._valueAddInSummerTime; }
        }

        public int AddHoursInDaylightSavings
        {
            get { return this._addHoursInDaylightSavings; }
        }

        /// <summary>
        /// Maps _lastError to a fixed English message; each of LastError's 31 members has its own
        /// case, so the default empty string comes only from a value cast from an int outside 0 to
        /// 30. Example: (LastError)11 gives the SET_TIME_ERROR text, (LastError)31 gives
        /// string.Empty.
        /// </summary>
        public string GetStringFromLastError()
        {
            switch (this._lastError)
            {
                case LastError.CONNECT_ERROR: return "Could not connect to the device.";
                case LastError.DISCONNECT_ERROR: return "Could not disconnect from the device.";
                case LastError.NO_SOCKET_FUNCTION: return "The device does not support this operation.";
                case LastError.INVALID_FUNCTION_FOR_THIS_DEVICE: return "This function is not valid for this device.";
                case LastError.DISABLE_ERROR: return "Could not enable or disable the device.";
                case LastError.RESTART_DEVICE_ERROR: return "Could not restart the device.";
                case LastError.CLEAR_ADM_ERROR: return "Could not clear the device's administrators.";
                case LastError.OPEN_ERROR: return "Could not open the door.";
                case LastError.CLEAR_LOG_ERROR: return "Could not clear the device's log.";
                case LastError.CLEAR_DATA_ERROR: return "Could not clear the device's data.";
                case LastError.DELETE_ENROLL_ERROR: return "Could not delete the enrolment.";
                case LastError.SET_TIME_ERROR: return "Could not set the device's time.";
                case LastError.CANCEL_OPERATION_ERROR: return "Could not cancel the operation.";
                case LastError.IDENTIFY_MODE_ERROR: return "Could not start the identify mode.";
                case LastError.START_ENROLL_ERROR: return "Could not start the enrolment.";
                case LastError.SET_ENROLL_DATA_ERROR: return "Could not send the enrolment data.";
                case LastError.GET_ENROLL_DATA_ERROR: return "Could not read the enrolment data.";
                case LastError.SET_USERINFO_ERROR: return "Could not send the user's information.";
                case LastError.GET_USER_INFO_ERROR: return "Could not read the user's information.";
                case LastError.GET_ALL_USER_INFO_ERROR: return "Could not read the users' information.";
                case LastError.SET_USER_TZ_ERROR: return "Could not send the access time zones.";
                case LastError.GET_GENERAL_LOG_ERROR: return "Could not read the device's log.";
                case LastError.GET_DEVICE_STATUS_ERROR: return "Could not read the device's status.";
                case LastError.NO_INFO_AVAILABLE: return "No information available from the device.";
                case LastError.NO_FIRMWARE_VERSION: return "The device gives no firmware version.";
                case LastError.NO_PRODUCT_CODE: return "The device gives no product code.";
                case LastError.BEEP_ERROR: return "Could not make the device beep.";
                case LastError.PLAYSOUND_ERROR: return "Could not play the sound.";
                case LastError.CLEAR_LCD_ERROR: return "Could not clear the device's display.";
                case LastError.WRITE_TO_LCD_ERROR: return "Could not write to the device's display.";
                case LastError.RELEASE_MOVIMENTS_BUFFER_ERROR: return "Could not release the movements on the buffer.";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// These take no arguments; the only connection settings the base holds are _ip and _port,
        /// plus _serialConnection, _serialPort and _serialBaudRate.
        /// </summary>
        public abstract bool ConnectEthernet();
        public abstract bool CheckConnection();
        public abstract bool ConnectCOM();
        public abstract bool Disconnect();
        public abstract bool EnableDevice(bool enable);
        public abstract bool Restart();
        public abstract bool ClearAdministrators();
        public abstract bool UnlockDoor(int delay, int doorNumber);
        public abstract bool ClearLog(bool byPeriod, DateTime startDate, DateTime endDate);
        public abstract bool ClearAllData();
        public abstract bool DeleteEnrollData(int dwEnrollnumber, int dwBackupNumber);
        public abstract bool SetDeviceTime(int timeZoneGMT);
        public abstract bool CancelOperation();
        public abstract bool StartIdentifyMode();
        public abstract bool StartEnroll(int userId, int fingerID);
        /// <summary>
        /// SetEnrollData has three overloads, this one, the next and the seven-argument form
        /// further down; they differ only by the trailing templateBytes and versionFingerPrint, so
        /// the argument count picks the overload.
        /// </summary>
        public abstract bool SetEnrollData(int dwEnrollNumber,
            int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword);
        public abstract bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber,
            int dwMachinePrivilege, string dwEnrollData, int dwPassword, byte[] templateBytes);
        public abstract bool SetFace(int machineNumber, int dwEnrollNumber, int faceIndex,
            string strFaceData, int length);
        /// <summary>
        /// The second SetUserInfo overload inserts hasAccess and group between RFIDCardnumber and
        /// startTime, so the argument count, eight or ten, decides which runs; password is a string
        /// here but an int in SetCompleteUserInfo.
        /// </summary>
        public abstract bool SetUserInfo(int dwEnrollNumber,
            string name, string password, int privilege, bool enabled, string RFIDCardnumber, string startTime, string endTime);
        public abstract bool SetUserInfo(int dwEnrollNumber,
            string name, string password, int privilege, bool enabled, string RFIDCardnumber, bool hasAccess, string group, string startTime, string endTime);
        public abstract DataTable GetUserInfo(int dwEnrollNumber);
        /// <summary>
        /// The parameterless GetAllUserInfo and the three-flag overload are separate abstract
        /// members, so neither calls the other unless a subclass makes it.
        /// </summary>
        public abstract DataTable GetAllUserInfo();
        public abstract DataTable GetAllUserInfo(bool getFingerPrints, bool getFaces, bool getPalm);
        public abstract int GetDeviceInfo(int dwInfo);
        public abstract string FirmwareVersion();
        public abstract string ProductCode();
        public abstract bool Beep(int delayMS);
        public abstract bool PlaySound(int index);
        public abstract bool ClearLCD();
        public abstract bool WriteToLCD(int row, int col, string text);
        public abstract int GetDeviceStatus(int dwInfo);
        public abstract DataTable GetGeneralLogData(bool byPeriod, DateTime startDate, DateTime endDate);
        public abstract DataTable GetEnrollDataStr(int dwEnrollNumber, int dwEMachineNumber, int dwBackupNumber);
        /// <summary>
        /// The only member here returning void, so the caller gets no success result to check as it
        /// does with the bool-returning operations.
        /// </summary>
        public abstract void SetCardNumber(int index, uint cardNumber);
        public abstract bool RefreshData();
        public abstract bool ReleaseMovimentsOnBuffer();
        public abstract bool StartRealTimeReads();
        public abstract bool StopRealTimeReads();
        public abstract bool RemoveIDFromHashTable(string key);
        /// <summary>
        /// SetUserTZ and SetGroupTZ take timezone ids as an untyped ArrayList, so element types are
        /// not checked at compile time.
        /// </summary>
        public abstract bool SetUserTZ(int enrollNumber, ArrayList timeZoneIds);
        public abstract bool EnableUser(int enrollNumber, bool enable);
        public abstract bool SetUserGroup(int enrollNumber, string idGroup, int userGroup);
        public abstract bool SetGroupTZ(int groupId, ArrayList timeZoneIds);
        /// <summary>
        /// Same parameter name and type as DayScheduleBlock.GetTZStringZKInBio, which expects
        /// DayOfWeek keys mapping to ArrayLists of DayScheduleBlock.
        /// </summary>
        public abstract bool SetTZInfo(int timeZoneNumber, Hashtable weekTimeZone);
        public abstract string ReadFingerPrint();
        public abstract DataTable ReadFingerPrintZKUSBv10();
        public abstract bool SwitchRelay(string idDevices, int doorNumber, bool activate);
        public abstract bool InitSDK();
        public abstract bool SetAccessPeriodOfTime(DateTime startTime1, DateTime stopTime1, DateTime startTime2, DateTime stopTime2, DateTime startTime3, DateTime stopTime3);
        /// <summary>
        /// Three SetCompleteUserInfo overloads: the second adds scheduleGroup before faceTemplates,
        /// and the third takes the card number as a string and faces as a DataTable instead of uint
        /// and byte[]; the argument count and card-number type choose the overload.
        /// </summary>
        public abstract bool SetCompleteUserInfo(int enrollNumber, string name, int password,
            bool enabled, int privilege, uint RFIDCardnumber, int numberOfFingers, byte[] templates, int rfidCustomID, byte[] faceTemplates);
        public abstract bool SetCompleteUserInfo(int enrollNumber, string name, int password,
            bool enabled, int privilege, uint RFIDCardnumber, int numberOfFingers, byte[] templates, int rfidCustomID, int scheduleGroup, byte[] faceTemplates);
        public abstract bool SetCompleteUserInfo(int enrollNumber, string name, int password, bool enabled, int privilege, string RFIDCardnumber, int numberOfFingers, byte[] templates, int cardCustomID, int scheduleGroup, DataTable dtFaces);
        public abstract DataTable GetNewRecords();
        /// <summary>
        /// Restart and UnlockDoor each also have a form taking a device id as a string, beside the
        /// _idDevice already stored.
        /// </summary>
        public abstract bool Restart(string idDevice);
        public abstract bool UnlockDoor(string idDevice, int delay, int doorNumber, bool manualClosing);
        public abstract bool ReadCard();
        /// <summary>
        /// After idTimeZone come 30 int slots: Sun1 to Sat3 in the same day-then-slot order as the
        /// fields GetTZStringZKInBio writes, then three slots for each of three holiday sets; a
        /// slot swapped with its neighbour still compiles.
        /// </summary>
        public abstract bool SetTimeZone(string idTimeZone, int Sun1, int Sun2, int Sun3, int Mon1, int Mon2, int Mon3, int Tue1, int Tue2, int Tue3, int Wed1, int Wed2, int Wed3, int Thu1, int Thu2, int Thu3, int Fri1, int Fri2, int Fri3, int Sat1, int Sat2, int Sat3, int Hol1Time1, int Hol1Time2, int Hol1Time3, int Hol2Time1, int Hol2Time2, int Hol2Time3, int Hol3Time1, int Hol3Time2, int Hol3Time3);
        public abstract bool SetUserAuthorize(string idEmployee, string idTimeZone, int AuthorizeDoorId);
        /// <summary>
        /// Twenty-four arguments, four per setting (name, lock duration, punch time, sensor, status
        /// delay, lock), each group listed from door 1 to door 4.
        /// </summary>
        public abstract bool SetInBioConfigurations(string door1Name, string door2Name, string door3Name, string door4Name, int door1LockDuration, int door2LockDuration, int door3LockDuration, int door4LockDuration, int door1PunchTime, int door2PunchTime, int door3PunchTime, int door4PunchTime, string door1Sensor, string door2Sensor, string door3Sensor, string door4Sensor, int door1StatusDelay, int door2StatusDelay, int door3StatusDelay, int door4StatusDelay, bool door1Lock, bool door2Lock, bool door3Lock, bool door4Lock);
        public abstract string getDoorName();
        public abstract DataTable GetAllUserInfoInbioDoors(bool getFingerPrints, int doorsInBio);
        public abstract bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword, byte[] templateBytes, int versionFingerPrint);
        public abstract string getWorkCode(string workCodeId);
        public abstract string setWorkCode(string workCodeId, string workCodeName);
        public abstract string deleteWorkCode(string workCodeId);
        /// <summary>
        /// setInbioParameters, setInbioEvents and deleteInbioEvents each take their whole payload
        /// as one string.
        /// </summary>
        public abstract bool setInbioParameters(string value);
        public abstract bool setInbioEvents(string value);
        public abstract bool deleteInbioEvents(string value);
        public abstract string ReadTag();
        public abstract bool WriteTag(string tagNumber);
        /// <summary>
        /// StartEnrollWithReturn and ReadCardWithReturn return byte[] and string in place of the
        /// bool that StartEnroll and ReadCard return.
        /// </summary>
        public abstract byte[] StartEnrollWithReturn(int userId, int fingerID);
        public abstract string ReadCardWithReturn();
        public abstract string ReadSystemInfo();
        public abstract string ReadConfig();
        public abstract bool SetConfigurations(bool dhcp, bool useServer, bool syncTime, string ipAddress, string gateway, string subnetMask, string serverIP, string port);
        public abstract bool setInbioMultiCard(string index, string doorId, string group1, string group2, string group3, string group4, string group5);
        public abstract bool deleteInbioMultiCard(string index, string group);
        public abstract bool SetPalm(int machineNumber, int dwEnrollNumber, int index, string template);
        /// <summary>
        /// strResult is an out parameter, so every implementation must assign it on every return
        /// path, including when it returns false.
        /// </summary>
        public abstract bool InbioData(int type, string tableName, string data, string filter, string options, out string strResult);
        public abstract bool SendInbioInformation();
        public abstract string ScreenShot(string path);
        public abstract bool SendTextLedPanel(int window, string text, string color, int font);
        public abstract bool SendStaticTextLedPanel(int window, string text, string color, int font, int width, int height);
        public abstract bool SendPictureLedPanel(int window, int width, int height, string picture);
        public abstract bool SupremaRemoveDoor();
        public abstract bool SupremaAddDoor(string doorName, int timeout, int relay, int doorPort, int doorSwitchType);
        public abstract bool SupremaAuthConfig(string authMode, bool useServerMatching, bool useFullAccess, int authTimeout);
        public abstract bool SupremSystemConfig(int timezone, bool syncTime, bool useInterphone, bool keyEncrypted, bool useJobCode, bool useAlphanumericID, int cameraFrequency, bool secureTamper);
        public abstract bool ClearCountPeople();
    }
}
