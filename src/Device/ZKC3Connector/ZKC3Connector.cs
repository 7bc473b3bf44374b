/*
 * Drives a ZK C3 access controller through the native plcommpro library as one concrete
 * DeviceConnection. One native handle, h, is opened by ConnectEthernet and cleared by Disconnect.
 * Most operations that talk to the device first call StopRealTimeReads, Disconnect and
 * ConnectEthernet so they run on a fresh handle, then make one library call and finish with
 * StartRealTimeReads. A Windows Forms timer, started in the constructor, polls GetRTLog every
 * three seconds while a handle is open and raises UserVerify for each parsed event. Table reads
 * decode a 1 MiB buffer as comma-separated lines split on carriage returns and copy the fields
 * into DataTables built by AccessUtils, while most failures set _lastError and _lastErrorString
 * and raise ErrorConnectingDevice.
 */
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using AccessUtils;
using DeviceConnections;
using System.Windows.Forms;
using System.Data;
using System;
using System.Data.OleDb;

namespace ZKC3Connector
{
    /// <summary>
    /// Every native result in this class is judged by its sign: zero or more counts as success and
    /// a negative value counts as failure. Many base operations that this device does not carry out
    /// return a fixed value without contacting it.
    /// </summary>
    public class ZKC3Connector : DeviceConnections.DeviceConnection
    {
        /// <summary>
        /// Connect is bound to the library at a fixed path under the Windows system folder, while
        /// the other imports give only the file name and rely on the normal DLL search. It takes
        /// one comma-separated key=value string and returns a handle; ConnectEthernet treats
        /// IntPtr.Zero as no connection.
        /// </summary>
        [DllImport(@"C:\WINDOWS\system32\plcommpro.dll", EntryPoint = "Connect")]
        public static extern IntPtr Connect(string Parameters);
        [DllImport("plcommpro.dll", EntryPoint = "PullLastError")]
        public static extern int PullLastError();
        /// <summary>
        /// Callers pass ref buffer[0], so the native side receives a pointer to the start of the
        /// managed byte array; buffersize tells it how many bytes it may write. The text it fills
        /// in is parsed by realTime_Tick, and CheckConnection and CheckConnect use the call only as
        /// a probe.
        /// </summary>
        [DllImport("plcommpro.dll", EntryPoint = "GetRTLog")]
        public static extern int GetRTLog(IntPtr h, ref byte buffer, int buffersize);
        /// <summary>
        /// Releases a handle returned by Connect; the instance method Disconnect() wraps it and
        /// also resets h to zero.
        /// </summary>
        [DllImport("plcommpro.dll", EntryPoint = "Disconnect")]
        public static extern void Disconnect(IntPtr h);
        /// <summary>
        /// Takes an operation id and four integer parameters whose meaning depends on that id;
        /// Restart and UnlockDoor are the callers in this class.
        /// </summary>
        [DllImport("plcommpro.dll", EntryPoint = "ControlDevice")]
        public static extern int ControlDevice(IntPtr h, 
            int operationid, int param1, int param2, int param3, int param4, string options);
        /// <summary>
        /// Removes rows from a named device table; ClearLog passes "*" as the data argument, and
        /// ClearAllData passes an empty string.
        /// </summary>
        [DllImport("plcommpro.dll", EntryPoint = "DeleteDeviceData")]
        public static extern int DeleteDeviceData(IntPtr h, string tablename, string data, string options);
        /// <summary>
        /// SetDeviceTime uses this to write the DateTime parameter as name=value text, carrying the
        /// packed seconds value it computes.
        /// </summary>
        [DllImport("plcommpro.dll", EntryPoint = "SetDeviceParam")]
        public static extern int SetDeviceParam(IntPtr h, string itemvalues);

        /// <summary>
        /// Reads a whole device table, or the rows matched by filter, into the buffer as text
        /// lines. Callers pass "*" as filename and skip any line containing the CardNo field name
        /// before reading values.
        /// </summary>
        [DllImport("plcommpro.dll", EntryPoint = "GetDeviceData")]
        public static extern int GetDeviceData(IntPtr h, ref byte buffer, int buffersize,
            string tablename, string filename, string filter, string options);
        /// <summary>
        /// Writes records into a named table; each record is tab-separated Name=value pairs, and
        /// SetUserTZ joins several records with CRLF in one call.
        /// </summary>
        [DllImport("plcommpro.dll", EntryPoint = "SetDeviceData")]
        public static extern int SetDeviceData(IntPtr h, string tablename, string data, string options);

        /// <summary>
        /// This native handle is used by every device call, and IntPtr.Zero means not connected.
        /// ConnectEthernet only opens a new handle while it is zero, so methods that want a fresh
        /// session call Disconnect first.
        /// </summary>
        private IntPtr h = IntPtr.Zero;
        /// <summary>
        /// Polls real-time events from construction on. StartRealTimeReads and StopRealTimeReads do
        /// not touch it, so it keeps ticking during every other operation.
        /// </summary>
        private Timer realTime = new Timer();


        /// <summary>
        /// Forwards the settings to the base class, inserting false, null and an empty string into
        /// three base positions that this constructor does not expose. It then starts polling at
        /// once; ticks only rearm the timer until a handle exists.
        /// </summary>
        public ZKC3Connector(string idDevice, string name, string location, int password, string ip, int port, bool enable,
            int machineNumber, bool timeDevice, bool accessDevice, bool deleteMovimentsAfterImport, bool isIntegrated, 
            bool needCardConversion, bool needSentTwoCards, int numberToAddTwoCards, bool useGroups, int addHoursInDaylightSavings, 
            int deviceTimeZone, int valueAddInSummerTime,bool timeAndAccessMovementDefinedInDevice, bool exclusiveTaskDevice, int secondsToIgnoreMovementsFromIntegrationDevice,
            bool realTimeMovs)
            : base(idDevice, name, location,  password, ip, port, enable, machineNumber, timeDevice,
            accessDevice, false, null, "", deleteMovimentsAfterImport, isIntegrated, needCardConversion, needSentTwoCards, 
            numberToAddTwoCards, useGroups, addHoursInDaylightSavings, deviceTimeZone, valueAddInSummerTime, timeAndAccessMovementDefinedInDevice, exclusiveTaskDevice, secondsToIgnoreMovementsFromIntegrationDevice, realTimeMovs)
        {
            // The Interval is in milliseconds, so the device is polled every 3 seconds, counted
            // from when the previous tick restarts the timer.
            realTime.Interval = 3000;
            realTime.Tick += new EventHandler(realTime_Tick);
            realTime.Start();

            //Pull2       
            this._deviceType = DevicesType.ZKC3;
            // Both the general device type and the time-track device type are set to ZKC3.
            this._timeTrackDeviceType = TimeTrackDevicesType.ZKC3;
        }

        /// <summary>
        /// These CtrlBioComm handlers take standard EventHandler arguments and have empty bodies,
        /// so wiring them to an event produces no action.
        /// </summary>
        public void CtrlBioComm_OnAlarm(object sender, EventArgs e)
        {

        }
        public void CtrlBioComm_OnAttTransaction(object sender, EventArgs e)
        {

        }
        public void CtrlBioComm_OnConnected(object sender, EventArgs e)
        {

        }
        public void CtrlBioComm_OnDeleteTemplate(object sender, EventArgs e)
        {

        }
        public void CtrlBioComm_OnDisConnected(object sender, EventArgs e)
        {

        }
        public void CtrlBioComm_OnDoor(object sender, EventArgs e)
        {

        }
        public void CtrlBioComm_OnEMData(object sender, EventArgs e)
        {

        }
        public void CtrlBioComm_OnEmptyCard(object sender, EventArgs e)
        {

        }
        public void CtrlBioComm_OnEnrollFinger(object sender, EventArgs e)
        {

        }
        public void CtrlBioComm_OnFinger(object sender, EventArgs e)
        {

        }
        public void CtrlBioComm_OnFingerFeature(object sender, EventArgs e)
        {

        }
        public void CtrlBioComm_OnHIDNum(object sender, EventArgs e)
        {
        }
        public void CtrlBioComm_OnKeyPress(object sender, EventArgs e)
        {
        }
        public void CtrlBioComm_OnNewUser(object sender, EventArgs e)
        {
        }

        public void CtrlBioComm_OnVerify(object sender, EventArgs e)
        {
        }

        public void CtrlBioComm_OnWriteCard(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens a TCP session when none is held and sets _connected from the resulting handle. It
        /// returns true only when a handle is present. When h is already non-zero, the existing
        /// handle is kept and the method reports success without contacting the device.
        /// </summary>
        public override bool ConnectEthernet()
        {
            bool ret = false;

            try
            {
                // The string takes the device address from this.Ip and uses fixed values for the
                // port (4370), the timeout (5000) and the empty password.
                string strParams = "protocol=TCP,ipaddress= " + this.Ip + ",port=4370,timeout=5000,passwd=";

                // An open handle is reused, and only a zero handle leads to a new Connect call.
                if (IntPtr.Zero == h)
                {
                    h = Connect(strParams);
                }
                // When Connect returns IntPtr.Zero, _connected becomes false and the method
                // returns false without raising an error event. Only an exception, for example
                // from failing to load the library, reaches the catch.
                if (h == IntPtr.Zero)
                {
                    _connected = false;
                }
                else
                {
                    _connected = true;
                    ret = true;
                }
                return ret;
            }
            catch (Exception)
            {
                // Exceptions are reported as CONNECT_ERROR through ErrorConnectingDevice, and the
                // method returns false.
                this._lastError = LastError.CONNECT_ERROR;
                this._lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Polls the device once for real-time events, raises UserVerify for each parsed record and
        /// reconnects when the poll fails. A record needs at least seven comma-separated fields.
        /// Field 0 is the date and time, field 1 the pin, field 5 the verify mode and field 6 the
        /// code passed as the error argument; fields 2 to 4 are not read.
        /// </summary>
        private void realTime_Tick(object sender, EventArgs e)
        {
            // Stopping first keeps a slow poll or reconnect from overlapping the next tick. The
            // normal paths below all restart the timer, but an exception from the native call
            // escapes this handler and leaves the timer stopped.
            realTime.Stop();

            // Each poll reads at most 256 bytes of event text into a new buffer.
            int bufferLength = 256;
            int pin, verifyMode = 0;
            int error = 0;

            string[] data = null;

            byte[] buffer = new Byte[bufferLength];
            DateTime verifyTime = new DateTime();
            // With no handle, the tick only rearms the timer, because this method never opens the
            // first connection itself.
            if (IntPtr.Zero != h)
            {
                // A negative result means the poll failed, and the else branch then drops and
                // reopens the handle.
                if (GetRTLog(h, ref buffer[0], bufferLength) >= 0)
                {
                    // Events are separated by carriage returns. Pieces with fewer than seven
                    // fields, such as a remainder made only of line feeds and unused zero bytes
                    // from the buffer, fail the field check below and are skipped.
                    string[] logs = System.Text.Encoding.Default.GetString(buffer).Split('\r');
                    foreach (string log in logs)
                    {
                        data = log.Split(',');

                        // Records whose pin field is the exact text 0 raise no event. For example,
                        // fields [time, 15, a, b, c, 4, 0] produce an event with pin 15, verify
                        // mode 4 and error 0.
                        if (data.Length > 6 && data[1] != "0")
                        {
                            try
                            {
                                // Any field that fails to convert throws; the catch reports it and
                                // the loop continues with the next record, so one bad record does
                                // not block the rest.
                                verifyTime = Convert.ToDateTime(data[0]);
                                pin = Convert.ToInt32(data[1]);
                                verifyMode = Convert.ToInt32(data[5]);
                                error = Convert.ToInt32(data[6]);

                                // The "-1" strings and -1 integers fill the remaining event
                                // fields, which this device does not supply.
                                UserVerify(this, new DeviceConnVerifyEventArgs(this._idDevice, this._name, this._ip, pin, error, verifyTime, verifyMode, "-1", "-1", -1, -1));
                            }
                            catch (Exception)
                            {
                                // A malformed record is reported as GET_GENERAL_LOG_ERROR instead
                                // of ending the poll.
                                this._lastError = LastError.GET_GENERAL_LOG_ERROR;
                                this._lastErrorString = this.GetStringFromLastError();
                                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                            }
                        }
                    }
                }
                else
                {
                    // After a failed poll, closing the handle makes ConnectEthernet open a new
                    // one. If that connect also fails, h stays zero, and later ticks only rearm
                    // the timer until another method connects.
                    this.Disconnect();
                    ConnectEthernet();
                }
            }
            else
            {
                realTime.Start();
                return;
            }
            realTime.Start();
        }

        /// <summary>
        /// Probes the link by calling GetRTLog and treats a non-negative result as connected.
        /// Exceptions are swallowed and give false, with no error event. Any events the probe
        /// returns go into a local buffer and are not raised as UserVerify.
        /// </summary>
        public override bool CheckConnection()
        {
            bool ret = false;
            int bufferLength = 256;
            byte[] buffer = new Byte[bufferLength];

            try
            {
                if (GetRTLog(h, ref buffer[0], bufferLength) >= 0)
                {
                    ret = true;
                }
            }
            catch (Exception)
            {
            }
            return ret;
        }

        /// <summary>
        /// Runs the same probe as CheckConnection but without a try block, so an exception from the
        /// native call reaches the caller instead of becoming false.
        /// </summary>
        public bool CheckConnect()
        {
            bool ret = false;
            int bufferLength = 256;
            byte[] buffer = new Byte[bufferLength];

            if (GetRTLog(h, ref buffer[0], bufferLength) >= 0)
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// A serial connection is not offered: the method throws into its own catch, which records
        /// NO_SOCKET_FUNCTION, raises ErrorConnectingDevice and returns false.
        /// </summary>
        public override bool ConnectCOM()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Closes the native session and resets h, so the next ConnectEthernet opens a new handle.
        /// It returns true only when a handle was open; with h already zero it returns false and
        /// raises no event.
        /// </summary>
        public override bool Disconnect()
        {
            try
            {
                if (IntPtr.Zero != h)
                {
                    Disconnect(h);
                    // Resetting h right after the native Disconnect keeps the released handle from
                    // reaching later calls and lets ConnectEthernet's zero check open a new one.
                    h = IntPtr.Zero;

                    // StopRealTimeReads returns true and has no other effect, so the polling timer
                    // keeps running; its ticks see h as zero and only rearm.
                    StopRealTimeReads();
                    _connected = false;
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                this._lastError = LastError.DISCONNECT_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Returns false without contacting the device; the try body cannot throw, so the catch is
        /// never reached.
        /// </summary>
        public override bool EnableDevice(bool enable)
        {
            try
            {
                return false;
            }
            catch
            {
                this._lastError = LastError.DISABLE_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Sends ControlDevice with operation id 3 and all other parameters zero, and any
        /// non-negative result counts as success. Unlike most operations here, it does not
        /// reconnect first, so it relies on the handle already being open.
        /// </summary>
        public override bool Restart()
        {
            try
            {
                int result = ControlDevice(h,3,0,0,0,0,"");
                if (result >= 0)
                {
                    return true;
                }

                return false;
            }
            catch
            {
                this._lastError = LastError.RESTART_DEVICE_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Returns false without sending anything to the device.
        /// </summary>
        public override bool ClearAdministrators()
        {
            try
            {
                return false;
            }
            catch
            {
                this._lastError = LastError.CLEAR_ADM_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Reconnects, then sends ControlDevice with operation id 1, passing doorNumber as the
        /// first parameter, 1 as the second and delay as the third. It returns true for a
        /// non-negative result, and exceptions are reported as OPEN_ERROR. It does not call
        /// StopRealTimeReads or StartRealTimeReads.
        /// </summary>
        public override bool UnlockDoor(int delay, int doorNumber)
        {
            try
            {   /// AJUSTE NA CONEXAO
                // Closing first makes ConnectEthernet open a new handle instead of reusing the
                // current one.
                this.Disconnect();
                ConnectEthernet();
                int result = ControlDevice(h,1,doorNumber,1,delay,0,"");
                if (result >= 0)
                {
                    return true;
                }

                return false;
            }
            catch
            {
                this._lastError = LastError.OPEN_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Deletes the transaction records on the device. Deleting by period is not offered: with
        /// byPeriod true the method throws into the catch, which reports CLEAR_LOG_ERROR and
        /// returns false, and startDate and endDate are never read.
        /// </summary>
        public override bool ClearLog(bool byPeriod, DateTime startDate, DateTime endDate)
        {
            bool result = true;
            // The reconnect runs before the try. ConnectEthernet handles its own exceptions, so a
            // failed connect is not reported here by itself.
            StopRealTimeReads();
            Disconnect();
            ConnectEthernet();
            try
            {
                if (byPeriod)
                {
                    throw new Exception();
                }
                // The transaction table is cleared with "*" as the data argument, and any
                // non-negative return makes the result true.
                int ret = DeleteDeviceData(h, "transaction","*","");
                if (ret >= 0)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            catch
            {
                // Both exit paths call StartRealTimeReads, which keeps the stop and start calls
                // paired whatever the outcome.
                StartRealTimeReads();
                this._lastError = LastError.CLEAR_LOG_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }

            StartRealTimeReads();

            return result;
        }

        /// <summary>
        /// Deletes the user, userauthorize, holiday and transaction tables in that order on a fresh
        /// connection and judges success by the sum of the four results.
        /// </summary>
        public override bool ClearAllData()
        {
            try
            {
                StopRealTimeReads();
                Disconnect();
                ConnectEthernet();
                int ret = 0;
                // For example, four results of 0 sum to 0 and the method returns true, while 0, 0,
                // -1, 0 sums to -1 and it returns false. A negative sum returns false without an
                // error event; only an exception raises one.
                ret += DeleteDeviceData(h, "user","","");
                ret += DeleteDeviceData(h, "userauthorize","","");
                ret += DeleteDeviceData(h, "holiday","","");
                ret += DeleteDeviceData(h, "transaction","","");

                // StartRealTimeReads runs before the sum is examined, so it is called on both the
                // true and the false outcome.
                StartRealTimeReads();

                if (ret >= 0)
                {
                    return true;
                }

                return false;
            }
            catch
            {
                this._lastError = LastError.CLEAR_DATA_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Returns true without sending anything to the device.
        /// </summary>
        public override bool DeleteEnrollData(int dwEnrollnumber, int dwBackupNumber)
        {
            try
            {
                return true;
            }
            catch
            {
                this._lastError = LastError.DELETE_ENROLL_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Writes the current PC time to the device as one packed integer, shifted by timeZoneGMT
        /// hours and by the summer-time offset. It reconnects first and returns true for a
        /// non-negative result.
        /// </summary>
        public override bool SetDeviceTime(int timeZoneGMT)
        {
            try
            {
                StopRealTimeReads();
                Disconnect();
                ConnectEthernet();
                DateTime tt = DateTime.Now;
                // Offsets outside -12..12 are ignored, which leaves the local PC time unshifted;
                // both 12 and -12 are accepted.
                if (timeZoneGMT <= 12 && timeZoneGMT >= -12)
                    tt = tt.AddHours(timeZoneGMT);

                // ValueAddInSummerTime hours are added only when that value is non-zero and the
                // PC's local zone is in daylight saving now. The check uses DateTime.Now, not the
                // shifted tt.
                if (this.ValueAddInSummerTime != 0 && TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now))
                    tt = tt.AddHours(this.ValueAddInSummerTime);

                // Packs the time as seconds, counting every month as 31 days and every year as 12
                // such months from 2000: ((Y-2000)*372 + (M-1)*31 + (D-1))*86400 + h*3600 + m*60 +
                // s. For year offset 1, month 2, day 3 at 04:05:06, this is (372+31+2)*86400 +
                // 14400 + 300 + 6 = 35006706. GetGeneralLogData decodes the same layout.
                int encodedTime = ((tt.Year - 2000) * 12 * 31 +
                ((tt.Month - 1) * 31) +
                (tt.Day - 1)) * 24 * 60 * 60 +
                    tt.Hour * 60 * 60 +
                    tt.Minute * 60 +
                    tt.Second;
                // The value is sent as the DateTime parameter in name=value text.
                int ret = SetDeviceParam(h,"DateTime=" + encodedTime.ToString());
                // Real-time reads are restarted before the result is tested, so the call happens
                // on both outcomes.
                StartRealTimeReads();
                if (ret >= 0)
                {
                    return true;
                }

                return false;
            }
            catch
            {
                this._lastError = LastError.SET_TIME_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Returns false without contacting the device.
        /// </summary>
        public override bool CancelOperation()
        {
            try
            {
                return false;
            }
            catch
            {
                this._lastError = LastError.CANCEL_OPERATION_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Returns false without contacting the device.
        /// </summary>
        public override bool StartIdentifyMode()
        {
            try
            {
                return false;
            }
            catch
            {
                this._lastError = LastError.IDENTIFY_MODE_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Returns false without starting an enrollment on the device.
        /// </summary>
        public override bool StartEnroll(int userId, int fingerID)
        {
            try
            {
                return false;
            }
            catch
            {
                this._lastError = LastError.START_ENROLL_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Both of these overloads route to PerformSetEnrollData; this one supplies an empty
        /// template array.
        /// </summary>
        public override bool SetEnrollData(int dwEnrollNumber,
            int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword)
        {
            return PerformSetEnrollData(dwEnrollNumber,
                dwBackupNumber, dwMachinePrivilege, dwEnrollData, dwPassword, new byte[0]);
        }

        public override bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber,
          int dwMachinePrivilege, string dwEnrollData, int dwPassword, byte[] templateBytes)
        {
            return PerformSetEnrollData(dwEnrollNumber,
                dwBackupNumber, dwMachinePrivilege, dwEnrollData, dwPassword, templateBytes);
        }

        /// <summary>
        /// Returns false without sending face data.
        /// </summary>
        public override bool SetFace(int machineNumber, int dwEnrollNumber, int faceIndex,
            string strFaceData, int length)
        {
            try
            {
                return false;
            }
            catch
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Calls PerformSetUserInfo with hasAccess set to true.
        /// </summary>
        public override bool SetUserInfo(int dwEnrollNumber,
          string name, string password, int privilege, bool enabled, string RFIDCardnumber, string startTime, string endTime)
        {
            return PerformSetUserInfo(dwEnrollNumber,
                name, password, privilege, enabled, RFIDCardnumber, true);
        }

        /// <summary>
        /// Calls PerformSetUserInfo and passes hasAccess through from the caller.
        /// </summary>
        public override bool SetUserInfo(int dwEnrollNumber,
          string name, string password, int privilege, bool enabled, string RFIDCardnumber, bool hasAccess, string group, string startTime, string endTime)
        {
            return PerformSetUserInfo(dwEnrollNumber,
                name, password, privilege, enabled, RFIDCardnumber, hasAccess);
        }

        /// <summary>
        /// Reads the user table filtered to one pin on a fresh connection. It returns a table
        /// shaped by GenerateUserInformationTable with one row when the read succeeds, no rows when
        /// it fails, and null on exception. The row holds the pin, an empty name, the third data
        /// field, privilege -1, the enabled flag, the card number, an empty finger table and fixed
        /// trailing values.
        /// </summary>
        public override DataTable GetUserInfo(int dwEnrollNumber)
        {
            try
            {
                StopRealTimeReads();
                Disconnect();
                ConnectEthernet();
                DataTable retTable = AccessUtils.AccessUtils.GenerateUserInformationTable();
                string name = string.Empty;
                string number = string.Empty;
                int privilege = -1;
                bool enable = false;
                string dwCardNumber = string.Empty;

                int bufferLength = 1048576;
                byte[] buffer = new Byte[bufferLength];

                string tablename = "user";
                string filename = "*";
                // For dwEnrollNumber 5, the filter text is "Pin= 5".
                string filter = "Pin= " + dwEnrollNumber;
                string options = "";
                // When this read returns a negative value, no row is added and the empty table is
                // returned after StartRealTimeReads.
                if (GetDeviceData(h, ref buffer[0], bufferLength, tablename, filename, filter, options) >= 0)
                {
                    DataTable zkTable = AccessUtils.AccessUtils.GenerateFingerTable();
                    //teste para abstrair a conta que tem cartao!
                    string[] lines = System.Text.Encoding.Default.GetString(buffer).Split('\r');
                    // Each line supplies field 0 as the trimmed card number, field 1 as the pin
                    // and field 2 as the stored number. Lines with fewer than six fields, or
                    // containing CardNo, are skipped, and when several lines match, the values
                    // from the last one are kept.
                    foreach (string line in lines)
                    {
                        string[] s = line.Split(',');
                        if (s.Length >= 6 && !s[0].Contains("CardNo"))
                        {
                            // dwEnrollNumber is overwritten with the pin the device returned, so
                            // the row reports the device's value.
                            dwEnrollNumber = Convert.ToInt32(s[1]);
                            number = s[2];
                            enable = true;
                            dwCardNumber = s[0].Trim();
                        }
                    }

                    // A row is added whenever the read succeeds, even if no line matched; it then
                    // carries the requested pin, enable false and an empty card number.
                    retTable.Rows.Add(dwEnrollNumber.ToString(), name, number, privilege,
                   enable, dwCardNumber, zkTable, true, 0, new DataTable(), new DataTable());

                }

                StartRealTimeReads();

                return retTable;
            }
            catch
            {
                this._lastError = LastError.GET_USER_INFO_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return null;
            }
        }

        /// <summary>
        /// Both GetAllUserInfo overloads call BuildAllUserInfoTable, and this one passes true.
        /// </summary>
        public override DataTable GetAllUserInfo()
        {
            return this.BuildAllUserInfoTable(true);
        }

        public override DataTable GetAllUserInfo(bool getFingerPrints, bool getFaces, bool getPalm)
        {
            return this.BuildAllUserInfoTable(getFingerPrints);
        }

        /// <summary>
        /// Reads the whole user table on a fresh connection and adds one row per data line, using
        /// the same field positions and skip rule as GetUserInfo. It returns an empty table when
        /// the read fails and null on exception, restarting real-time reads on every path.
        /// </summary>
        private DataTable BuildAllUserInfoTable(bool getFingerPrints)
        {
            try
            {
                StopRealTimeReads();
                Disconnect();
                ConnectEthernet();
                DataTable retTable = AccessUtils.AccessUtils.GenerateUserInformationTable();
                
                int bufferLength = 1048576;
                byte[] buffer = new Byte[bufferLength];

                string tablename = "user";
                string filename = "*";
                string filter = "";
                string options = "";
                if (GetDeviceData(h, ref buffer[0], bufferLength, tablename, filename, filter, options) >= 0)
                {
                    // These values carry over from line to line; name and privilege are never set
                    // from device data, so every row has an empty name and privilege -1.
                    int dwEnrollNumber = -1;
                    string name = string.Empty;
                    string number = string.Empty;
                    int privilege = -1;
                    bool enable = false;
                    string dwCardNumber = string.Empty;
                    string[] lines = System.Text.Encoding.Default.GetString(buffer).Split('\r');
                    foreach (string line in lines)
                    {
                        string[] s = line.Split(',');
                        if (s.Length >= 6 && !s[0].Contains("CardNo"))
                        {
                            dwEnrollNumber = Convert.ToInt32(s[1]);
                            number = s[2];
                            enable = true;
                            dwCardNumber = s[0].Trim();

                            // Each row gets its own new, empty finger table, so no two rows share
                            // one DataTable instance.
                            DataTable zkTable = AccessUtils.AccessUtils.GenerateFingerTable();

                            retTable.Rows.Add(dwEnrollNumber.ToString(), name, number, privilege,
                                enable, dwCardNumber, zkTable, true, 0, new DataTable(), new DataTable());
                        }
                    }
                }

                StartRealTimeReads();

                return retTable;
            }
            catch
            {
                StartRealTimeReads();
                this._lastError = LastError.GET_ALL_USER_INFO_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return null;
            }
        }

        /// <summary>
        /// Returns -1 without querying the device; the catch returns the same value.
        /// </summary>
        public override int GetDeviceInfo(int dwInfo)
        {
            try
            {
                return -1;
            }
            catch
            {
                this._lastError = LastError.NO_INFO_AVAILABLE;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return -1;
            }
        }

        public override string FirmwareVersion()
        {
            try
            { //produto não suporta
                return string.Empty;
            }
            catch
            {
                this._lastError = LastError.NO_FIRMWARE_VERSION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns an empty string without querying the device.
        /// </summary>
        public override string ProductCode()
        {
            try
            {
                return string.Empty;
            }
            catch
            {
                this._lastError = LastError.NO_PRODUCT_CODE;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns false without making the device beep.
        /// </summary>
        public override bool Beep(int delayMS)
        {
            try
            {
                return false;
            }
            catch
            {
                this._lastError = LastError.BEEP_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Returns false without playing a sound.
        /// </summary>
        public override bool PlaySound(int index)
        {
            try
            {
                return false;
            }
            catch
            {
                this._lastError = LastError.PLAYSOUND_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Returns false without changing the display.
        /// </summary>
        public override bool ClearLCD()
        {
            try
            {
                return false;
            }
            catch
            {
                this._lastError = LastError.CLEAR_LCD_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Returns false without writing to the display.
        /// </summary>
        public override bool WriteToLCD(int row, int col, string text)
        {
            try
            {
                return false;
            }
            catch
            {
                this._lastError = LastError.WRITE_TO_LCD_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Returns -1 in every case, since value is never changed before either return.
        /// </summary>
        public override int GetDeviceStatus(int dwInfo)
        {
            int value = -1;

            try
            {
                return value;
            }
            catch
            {
                this._lastError = LastError.GET_DEVICE_STATUS_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return value;
            }
        }

        /// <summary>
        /// Reads the whole transaction table on a fresh connection and decodes each record's packed
        /// time. It returns rows for all records, or, when byPeriod is true, only those from
        /// startDate to endDate inclusive. The period filter is applied here after the full read,
        /// not sent to the device.
        /// </summary>
        public override DataTable GetGeneralLogData(bool byPeriod, DateTime startDate, DateTime endDate)
        {
            try
            {
                StopRealTimeReads();
                Disconnect();
                ConnectEthernet();
                DataTable retTable = AccessUtils.AccessUtils.GenerateGeneralLogTable();

                int bufferLength = 1048576;
                byte[] buffer = new Byte[bufferLength];

                string tablename = "transaction";
                string filename = "*";
                string filter = "";
                string options = "";
                if (GetDeviceData(h, ref buffer[0], bufferLength, tablename, filename, filter, options) >= 0)
                {
                    string[] lines = System.Text.Encoding.Default.GetString(buffer).Split('\r');
                    foreach (string line in lines)
                    {
                        string[] s = line.Split(',');
                        // A line needs at least seven fields, must not contain Cardno and must
                        // have a non-zero pin. The pin is converted inside this condition, so a
                        // line whose second field is not a number throws, and the whole read ends
                        // in the catch with null.
                        if (s.Length > 6 && !s[0].Contains("Cardno") && Convert.ToInt32(s[1]) != 0)
                        {
                            int enrollNumber = Convert.ToInt32(s[1]);
                            // Field 2 fills the table's second column, and field 5 fills the
                            // verify mode column.
                            int mivVerifymode = Convert.ToInt32(s[2]);
                            int verifyMode = Convert.ToInt32(s[5]);
                            int year = -1, month = -1, day = -1, hour = -1, minute = -1,
                                second = -1;
                            // Field 6 holds the packed time in the layout SetDeviceTime writes.
                            // Dividing it back out, 35006706 gives second 6, minute 5, hour 4, day
                            // 3, month 2 and year 2001.
                            int encodedTime = Convert.ToInt32(s[6]);
                            second = encodedTime % 60;
                            int tmpymdhms = encodedTime / 60;
                            minute = tmpymdhms % 60;

                            tmpymdhms = tmpymdhms / 60;
                            hour = tmpymdhms % 24;

                            tmpymdhms = tmpymdhms / 24;
                            // Days and months are stored zero-based, which is why 1 is added to
                            // each remainder.
                            day = tmpymdhms % 31 + 1;

                            tmpymdhms = tmpymdhms / 31;
                            month = tmpymdhms % 12 + 1;

                            year = tmpymdhms / 12 + 2000;

                            // The in/out mode is not read from this device; -1 fills that column.
                            int mInOutMode = -1;

                            DateTime dt = DateTime.MinValue;
                            // A decoded date that cannot exist, such as day 31 of a 30-day month,
                            // makes the constructor throw. dt then stays DateTime.MinValue, and
                            // the record is kept with that time unless the period filter excludes
                            // it.
                            try
                            {
                                dt = new DateTime(year, month, day, hour, minute, second);
                            }
                            catch (Exception) { }

                            // When AddHoursInDaylightSavings is non-zero and dt falls in the PC's
                            // local daylight-saving period, that many hours are added before the
                            // period filter is applied.
                            if (this.AddHoursInDaylightSavings != 0 && TimeZoneInfo.Local.IsDaylightSavingTime(dt))
                                dt = dt.AddHours(this.AddHoursInDaylightSavings);

                            // The row columns are the pin as text, field 2, the verify mode,
                            // in/out mode -1, the decoded time, and the fixed values "-1" and -1.
                            if (!byPeriod || (dt >= startDate && dt <= endDate))
                                retTable.Rows.Add(enrollNumber.ToString(), mivVerifymode,
                                    verifyMode, mInOutMode, dt, "-1", -1);
                        }
                    }
                }

                StartRealTimeReads();

                return retTable;
            }
            catch
            {
                // A failed read gives an empty table, while an exception gives null after
                // real-time reads are restarted, so callers can tell the two cases apart.
                StartRealTimeReads();
                this._lastError = LastError.GET_GENERAL_LOG_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return null;
            }
        }

        /// <summary>
        /// Returns an empty table from GenerateFingerStrTable without reading the device.
        /// </summary>
        public override DataTable GetEnrollDataStr(int dwEnrollNumber, int dwEMachineNumber, int dwBackupNumber)
        {
            try
            {
                return AccessUtils.AccessUtils.GenerateFingerStrTable();
            }
            catch
            {
                this._lastError = LastError.GET_ENROLL_DATA_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return null;
            }
        }

        /// <summary>
        /// The body is empty, so the card number is not stored or sent.
        /// </summary>
        public override void SetCardNumber(int index, uint cardNumber)
        {
        }

        /// <summary>
        /// Returns false on both paths without contacting the device.
        /// </summary>
        public override bool RefreshData()
        {
            try
            {
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false without contacting the device.
        /// </summary>
        public override bool ReleaseMovimentsOnBuffer()
        {
            try
            {
                return false;
            }
            catch (Exception)
            {
                this._lastError = LastError.RELEASE_MOVIMENTS_BUFFER_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// StartRealTimeReads and StopRealTimeReads both return true and do nothing else; the
        /// realTime timer is neither started nor stopped by them, so the stop and start pairs
        /// around device operations do not pause polling.
        /// </summary>
        public override bool StartRealTimeReads()
        {
            return true;

        }

        public override bool StopRealTimeReads()
        {
            return true;
        }

        /// <summary>
        /// Returns false without changing anything.
        /// </summary>
        public override bool RemoveIDFromHashTable(string key)
        {
            try
            {
                return false;
            }
            catch
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Writes one userauthorize record per time-zone id for the user, all in one SetDeviceData
        /// call. For enrollNumber 15 and ids 1 and 2, the data is
        /// "Pin=15\tAuthorizeTimezoneId=1\tAuthorizeDoorId=3\r\n" followed by the same record with
        /// id 2. The method returns false for a negative result or an exception, and true
        /// otherwise.
        /// </summary>
        public override bool SetUserTZ(int enrollNumber, ArrayList timeZoneIds)
        {
            // The reconnect runs outside the try. An empty timeZoneIds list leads to an empty data
            // string being sent.
            StopRealTimeReads();
            Disconnect();
            ConnectEthernet();

            StringBuilder strBuilder = new StringBuilder();
            for (int i = 0; i < timeZoneIds.Count; i++)
            {
                strBuilder.Append("Pin=");
                strBuilder.Append(enrollNumber);
                strBuilder.Append("\tAuthorizeTimezoneId=");
                strBuilder.Append(timeZoneIds[i]);
                // AuthorizeDoorId is the same fixed value, 3, in every record.
                strBuilder.Append("\tAuthorizeDoorId=" + "3");
                strBuilder.Append("\r\n");
            }

            try
            {
                int ret = SetDeviceData(h, "userauthorize", strBuilder.ToString(),"");
                StartRealTimeReads();
                // Only a negative result returns false here; otherwise control falls through to
                // the final return true.
                if (ret < 0)
                {
                    return false;
                }
            }
            catch
            {
                StartRealTimeReads();
                this._lastError = LastError.SET_USER_TZ_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice, this._name,
                    this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
            return true;

        }

        /// <summary>
        /// Returns false without enabling or disabling the user on the device.
        /// </summary>
        public override bool EnableUser(int enrollNumber, bool enable)
        {
            try
            {
                return false;
            }
            catch
            {
                this._lastError = LastError.SET_USER_TZ_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice, this._name,
                    this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Writes one user record with Pin and Group on a fresh connection, for example "Pin=
        /// 7\tGroup= 2" for enrollNumber 7 and idGroup "2". It returns true for a non-negative
        /// result and false otherwise, and exceptions are reported as SET_USER_TZ_ERROR.
        /// </summary>
        public override bool SetUserGroup(int enrollNumber, string idGroup, int userGroup)
        {
            try
            {
                StopRealTimeReads();
                Disconnect();
                ConnectEthernet();
                string userData =
                    "Pin= " + enrollNumber +
                    "\tGroup= " + idGroup;

                if (SetDeviceData(h, "user", userData, "") >= 0)
                {
                    StartRealTimeReads();
                    return true;
                }

                StartRealTimeReads();
                return false;
            }
            catch
            {
                this._lastError = LastError.SET_USER_TZ_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice, this._name,
                    this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Returns false without sending group time zones.
        /// </summary>
        public override bool SetGroupTZ(int groupId, ArrayList timeZoneIds)
        {
            try
            {
                return false;
            }
            catch
            {
                this._lastError = LastError.SET_USER_TZ_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice, this._name,
                    this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Builds a timezone record from the id followed by the text that GetTZStringZKInBio
        /// produces for weekTimeZone, and writes it with one SetDeviceData call on a fresh
        /// connection. It returns true for a non-negative result.
        /// </summary>
        public override bool SetTZInfo(int timeZoneNumber, Hashtable weekTimeZone)
        {

            StopRealTimeReads();
            Disconnect();
            ConnectEthernet();

            string tz = "";

            DayScheduleBlock auxDayBlock = new DayScheduleBlock();
            // The fields after TimezoneId come entirely from DayScheduleBlock, so their layout is
            // set by that class, not here.
            tz = auxDayBlock.GetTZStringZKInBio(weekTimeZone);

            StringBuilder strBuilder = new StringBuilder();
            // TimezoneId comes first and ends with a tab, so the appended fields join it as one
            // tab-separated record.
            strBuilder.Append("TimezoneId= " + timeZoneNumber + "\t");
            strBuilder.Append(tz);

            try
            {
                if (SetDeviceData(h, "timezone", strBuilder.ToString(), "") >= 0)
                {
                    StartRealTimeReads();
                    return true;
                }

                StartRealTimeReads();
                return false;
            }
            catch
            {
                this._lastError = LastError.SET_USER_TZ_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice, this._name,
                    this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Returns true without sending any template data, so both two-argument-set SetEnrollData
        /// overloads report success.
        /// </summary>
        private bool PerformSetEnrollData(int dwEnrollNumber, int dwBackupNumber,
            int dwMachinePrivilege, string dwEnrollData, int dwPassword, byte[] templateBytes)
        {
            try
            {
                return true;
            }
            catch
            {
                this._lastError = LastError.SET_ENROLL_DATA_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Reconnects and writes one user record carrying only Pin and CardNo, for example "Pin=
        /// 12\tCardNo= 3456" for pin 12 and card "3456". It returns true for a non-negative result
        /// and false otherwise, and exceptions are reported as SET_USERINFO_ERROR.
        /// </summary>
        private bool PerformSetUserInfo(int dwEnrollNumber, string name, string password,
            int privilege, bool enabled, string RFIDCardnumber, bool hasAccess)
        {
            try
            {
                StopRealTimeReads();
                Disconnect();
                ConnectEthernet();
                string userData =
                    "Pin= " + dwEnrollNumber +
                    "\tCardNo= " + RFIDCardnumber;

                if (SetDeviceData(h, "user", userData, "") >= 0)
                {
                    StartRealTimeReads();
                    return true;
                }

                StartRealTimeReads();
                return false;
            }
            catch
            {
                this._lastError = LastError.SET_USERINFO_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Returns false without opening a connection, and its catch does not raise an error event.
        /// </summary>
        private bool ConnectEthernetWithoutRelease()
        {
            bool ret = false;

            try
            {
                return ret;
            }
            catch (Exception)
            {
                this._lastError = LastError.CONNECT_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                return false;
            }
        }

        #region NotImplemented Methods

        /// <summary>
        /// Each method below that throws a plain Exception inside its own try does so only to reach
        /// the catch, which sets _lastError, raises ErrorConnectingDevice and returns a fixed
        /// value. That value is true for some of them, such as SetAccessPeriodOfTime and
        /// SetConfigurations.
        /// </summary>
        public override string ReadFingerPrint()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = LastError.CONNECT_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns an empty DataTable after reporting CONNECT_ERROR.
        /// </summary>
        public override DataTable ReadFingerPrintZKUSBv10()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = LastError.CONNECT_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return new DataTable();
            }
        }


        /// <summary>
        /// Returns true without switching any relay.
        /// </summary>
        public override bool SwitchRelay(string idDevices, int doorNumber, bool activate)
        {
            try
            {
                return true;
            }
            catch
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        public override bool InitSDK()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Records INVALID_FUNCTION_FOR_THIS_DEVICE and raises the error event, yet returns true.
        /// </summary>
        public override bool SetAccessPeriodOfTime(DateTime startTime1, DateTime stopTime1, DateTime startTime2, DateTime stopTime2, DateTime startTime3, DateTime stopTime3)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = LastError.INVALID_FUNCTION_FOR_THIS_DEVICE;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return true;
            }
        }

        /// <summary>
        /// Returns true without writing anything to the device; the same holds for the next two
        /// overloads.
        /// </summary>
        public override bool SetCompleteUserInfo(int enrollNumber, string name, int password,
            bool enabled, int privilege, uint RFIDCardnumber, int numberOfFingers, byte[] templates, int rfidCustomID, byte[] faceTemplates)
        {
            try
            {
                return true;
            }
            catch
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return true;
            }
        }

        public override bool SetCompleteUserInfo(int enrollNumber, string name, int password,
            bool enabled, int privilege, uint RFIDCardnumber, int numberOfFingers, byte[] templates, int rfidCustomID, int scheduleGroup, byte[] faceTemplates)
        {
            try
            {
                return true;
            }
            catch
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return true;
            }
        }

        public override bool SetCompleteUserInfo(int enrollNumber, string name, int password, bool enabled, int privilege, string RFIDCardnumber, int numberOfFingers, byte[] templates, int cardCustomID, int scheduleGroup, DataTable dtFaces)
        {
            return true;
        }

        #endregion

        #region MÉTODOS ADICIONAIS AO DEVICE_CONNECTION

        /// <summary>
        /// After reporting NO_SOCKET_FUNCTION, falls back to a full log read. With byPeriod false,
        /// the two DateTime.Now arguments are ignored, so every transaction on the device is
        /// returned, or null if that read fails.
        /// </summary>
        public override DataTable GetNewRecords()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return this.GetGeneralLogData(false, DateTime.Now, DateTime.Now);
            }
        }

        /// <summary>
        /// Reports NO_SOCKET_FUNCTION and returns true without restarting the device.
        /// </summary>
        public override bool Restart(string idDevice)
        {
            try
            {
                throw new Exception();
            }
            catch (Exception)
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return true;
            }
        }

        /// <summary>
        /// Reports NO_SOCKET_FUNCTION and returns true; no door command is sent, unlike the
        /// two-argument UnlockDoor.
        /// </summary>
        public override bool UnlockDoor(string idDevice, int delay, int doorNumber, bool manualClosing)
        {
            try
            {
                throw new Exception();
            }
            catch (Exception)
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return true;
            }
        }

        /// <summary>
        /// Reports NO_SOCKET_FUNCTION and returns false.
        /// </summary>
        public override bool ReadCard()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Reports NO_SOCKET_FUNCTION and returns true without sending the schedule values.
        /// </summary>
        public override bool SetTimeZone(string idTimeZone, int Sun1, int Sun2, int Sun3, int Mon1, int Mon2, int Mon3, int Tue1, int Tue2, int Tue3, int Wed1, int Wed2, int Wed3, int Thu1, int Thu2, int Thu3, int Fri1, int Fri2, int Fri3, int Sat1, int Sat2, int Sat3, int Hol1Time1, int Hol1Time2, int Hol1Time3, int Hol2Time1, int Hol2Time2, int Hol2Time3, int Hol3Time1, int Hol3Time2, int Hol3Time3)
        {
            try
            {
                throw new Exception();
            }
            catch (Exception)
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return true;
            }
        }

        /// <summary>
        /// Reports NO_SOCKET_FUNCTION and returns true without sending the authorization.
        /// </summary>
        public override bool SetUserAuthorize(string idEmployee, string idTimeZone, int AuthorizeDoorId)
        {
            try
            {
                throw new Exception();
            }
            catch (Exception)
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return true;
            }
        }

        /// <summary>
        /// This method and the door, Inbio and work-code methods below it throw
        /// NotSupportedException to the caller instead of reporting through ErrorConnectingDevice.
        /// </summary>
        public override bool SetInBioConfigurations(string door1Name, string door2Name, string door3Name, string door4Name, int door1LockDuration, int door2LockDuration, int door3LockDuration, int door4LockDuration, int door1PunchTime, int door2PunchTime, int door3PunchTime, int door4PunchTime, string door1Sensor, string door2Sensor, string door3Sensor, string door4Sensor, int door1StatusDelay, int door2StatusDelay, int door3StatusDelay, int door4StatusDelay, bool door1Lock, bool door2Lock, bool door3Lock, bool door4Lock)
        {
            throw new NotSupportedException();
        }

        public override string getDoorName()
        {
            throw new NotSupportedException();
        }

        public override DataTable GetAllUserInfoInbioDoors(bool getFingerPrints, int doorsInBio)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Unlike the other two SetEnrollData overloads, this one reports CONNECT_ERROR and returns
        /// false.
        /// </summary>
        public override bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword, byte[] templateBytes, int versionFingerPrint)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = LastError.CONNECT_ERROR;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        public override string getWorkCode(string workCodeId)
        {
            throw new NotSupportedException();
        }

        public override string setWorkCode(string workCodeId, string workCodeName)
        {
            throw new NotSupportedException();
        }

        public override string deleteWorkCode(string workCodeId)
        {
            throw new NotSupportedException();
        }

        public override bool setInbioParameters(string value)
        {
            throw new NotSupportedException();
        }

        public override bool setInbioEvents(string value)
        {
            throw new NotSupportedException();
        }

        public override bool deleteInbioEvents(string value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reports NO_SOCKET_FUNCTION and returns an empty string.
        /// </summary>
        public override string ReadTag()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return "";
            }
        }

        /// <summary>
        /// Reports NO_SOCKET_FUNCTION and returns false.
        /// </summary>
        public override bool WriteTag(string tagNumber)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Reports NO_SOCKET_FUNCTION and returns null, not an empty array.
        /// </summary>
        public override byte[] StartEnrollWithReturn(int userId, int fingerID)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return null;
            }
        }

        /// <summary>
        /// Reports NO_SOCKET_FUNCTION and returns an empty string.
        /// </summary>
        public override string ReadCardWithReturn()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return "";
            }
        }

        public override string ReadSystemInfo()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return "";
            }
        }

        public override string ReadConfig()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return "";
            }
        }

        /// <summary>
        /// Reports NO_SOCKET_FUNCTION and returns true without applying any setting.
        /// </summary>
        public override bool SetConfigurations(bool dhcp, bool useServer, bool syncTime, string ipAddress, string gateway, string subnetMask, string serverIP, string port)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return true;
            }
        }

        /// <summary>
        /// Reports NO_SOCKET_FUNCTION and returns true.
        /// </summary>
        public override bool setInbioMultiCard(string index, string doorId, string group1, string group2, string group3, string group4, string group5)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return true;
            }
        }

        /// <summary>
        /// Reports NO_SOCKET_FUNCTION and returns true.
        /// </summary>
        public override bool deleteInbioMultiCard(string index, string group)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return true;
            }
        }

        /// <summary>
        /// Reports NO_SOCKET_FUNCTION and returns false.
        /// </summary>
        public override bool SetPalm(int machineNumber, int dwEnrollNumber, int index, string template)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Reports NO_SOCKET_FUNCTION and returns false.
        /// </summary>
        public override bool InbioData(int type, string tableName, string data, string filter, string options, out string strResult)
        {
            // An out parameter must be assigned before the method returns, so it is set before the
            // try and reaches the caller as an empty string.
            strResult = "";
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = LastError.NO_SOCKET_FUNCTION;
                this._lastErrorString = this.GetStringFromLastError();
                this.ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(this._idDevice,
                    this._name, this._ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        #endregion

        #region LED_PANEL

        /// <summary>
        /// The LED panel methods return fixed values without contacting the device: true, or an
        /// empty string for ScreenShot.
        /// </summary>
        public override bool SendInbioInformation()
        {
            return true;
        }

        public override string ScreenShot(string path)
        {
            return "";
        }

        public override bool SendTextLedPanel(int window, string text, string color, int font)
        {
            return true;
        }

        public override bool SendStaticTextLedPanel(int window, string text, string color, int font, int width, int height)
        {
            return true;
        }

        public override bool SendPictureLedPanel(int window, int width, int height, string picture)
        {
            return true;
        }

        #endregion

        #region SUPREMA

        /// <summary>
        /// The Suprema methods return true without sending anything.
        /// </summary>
        public override bool SupremaRemoveDoor()
        {
            return true;
        }

        public override bool SupremaAddDoor(string doorName, int timeout, int relay, int doorPort, int doorSwitchType)
        {
            return true;
        }

        public override bool SupremaAuthConfig(string authMode, bool useServerMatching, bool useFullAccess, int authTimeout)
        {
            return true;
        }

        public override bool SupremSystemConfig(int timezone, bool syncTime, bool useInterphone, bool keyEncrypted, bool useJobCode, bool useAlphanumericID, int cameraFrequency, bool secureTamper)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Returns true without contacting the device.
        /// </summary>
        public override bool ClearCountPeople()
        {
            return true;
        }
    }
}
