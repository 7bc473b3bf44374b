/*
 * Immutable payloads for the two delegates DeviceConnection raises: each class copies its
 * constructor arguments into private fields once and exposes them through get-only properties, so
 * a handler sees exactly the values the raising connector passed.
 */
using System;

namespace DeviceConnections
{
    /// <summary>
    /// Carried by ErrorConnectingDevice; Error is free text here, unlike the int Error of the
    /// verify payload.
    /// </summary>
    public class DeviceConnErrorEventArgs : EventArgs
    {
        private string _idDevice;
        private string _name;
        private string _ip;
        private DateTime _date;
        private string _error;

        /// <summary>
        /// Values are stored as given with no checks, so null strings and DateTime.MinValue pass
        /// straight through to handlers.
        /// </summary>
        public DeviceConnErrorEventArgs(string idDevice, string name, string ip, DateTime date, string error)
        {
            this._idDevice = idDevice;
            this._name = name;
            this._ip = ip;
            this._date = date;
            this._error = error;
        }

        public string IdDevice { get { return this._idDevice; } }
        public string Name { get { return this._name; } }
        public string Ip { get { return this._ip; } }
        public DateTime Date { get { return this._date; } }
        public string Error { get { return this._error; } }
    }

    /// <summary>
    /// Payload of UserVerify; its first three fields match those of the error payload, while Error
    /// here is an int rather than text.
    /// </summary>
    public class DeviceConnVerifyEventArgs : EventArgs
    {
        private string _idDevice;
        private string _name;
        private string _ip;
        private int _pin;
        private int _error;
        private DateTime _verifyTime;
        private int _verifyMode;
        private string _workCode;
        private string _cardNumber;
        private int _inOutMode;
        private int _doorNumber;

        /// <summary>
        /// Eleven positional arguments, five of them int: pin, error, verifyMode, inOutMode and
        /// doorNumber can be swapped without a compile error, so callers must keep this order.
        /// </summary>
        public DeviceConnVerifyEventArgs(string idDevice, string name, string ip, int pin, int error, DateTime verifyTime,
            int verifyMode, string workCode, string cardNumber, int inOutMode, int doorNumber)
        {
            this._idDevice = idDevice;
            this._name = name;
            this._ip = ip;
            this._pin = pin;
            this._error = error;
            this._verifyTime = verifyTime;
            this._verifyMode = verifyMode;
            this._workCode = workCode;
            this._cardNumber = cardNumber;
            this._inOutMode = inOutMode;
            this._doorNumber = doorNumber;
        }

        public string IdDevice { get { return this._idDevice; } }
        public string Name { get { return this._name; } }
        public string Ip { get { return this._ip; } }
        public int Pin { get { return this._pin; } }
        public int Error { get { return this._error; } }
        public DateTime VerifyTime { get { return this._verifyTime; } }
        public int VerifyMode { get { return this._verifyMode; } }
        public string WorkCode { get { return this._workCode; } }
        public string CardNumber { get { return this._cardNumber; } }
        public int InOutMode { get { return this._inOutMode; } }
        public int DoorNumber { get { return this._doorNumber; } }
    }
}
