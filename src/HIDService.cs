/*
 * Talks to one USB HID data logger through a UsbHidPort that matches fixed vendor and product IDs.
 * Each public command first passes CheckHIDDeviceFirst. It then builds a frame in a shared 64-byte
 * send buffer: start tag, command code, fields, an XOR check code over all earlier bytes, then a
 * stop tag. SendDataPackage splits that frame into output reports. Incoming reports are gathered
 * by usb_OnDataRecieved until 65 bytes are held, and ParseDataPackage then checks the reply and
 * raises the matching event, or reports failure through OnReplyOnCommandArrived. The port, both
 * buffers and the presence flag are static, so every instance shares them.
 */
#region USING_DIRECTIVES

using System;
using System.Collections.Generic;
using System.Text;
using UsbLibrary;
using System.Windows.Interop;
using System.Windows;
using System.Linq;

#endregion

namespace ValriVia
{
    /*
     * This class handles the communication with the HID device
     */
    public class HIDService : IHIDService
    {
        #region CONSTANTS
        /// <summary>
        /// Each request frame starts with START_TAG and is closed by STOP_TAG, which follows its
        /// check code.
        /// </summary>
        public const Byte START_TAG = 0xAA;
        public const Byte STOP_TAG = 0x55;
        /// <summary>
        /// Written only by SetConfiguration, into bytes 2 and 3.
        /// </summary>
        public const Byte RESERVED_TAG = 0xff;
        /// <summary>
        /// Command codes go in byte 1 of each request, and ParseDataPackage dispatches on byte 1 of
        /// each reply using the same values.
        /// </summary>
        public const byte GET_DEVICE_STATUS_TAG = 0x00;
        public const byte GET_DEVICE_INFORMATION_TAG = 0x01;
        public const byte GET_CONFIGURATION_TAG = 0x02;
        public const byte GET_REMARK_TAG = 0x03;
        public const byte GET_RUNNING_INFORMATION_TAG = 0x04;
        public const byte SET_CONFIGURATION_TAG = 0x05;
        public const byte SET_REMARK_TAG = 0x06;
        public const byte SET_DEVICE_INFORMATION_TAG = 0x07;
        public const byte GET_DATA_TAG = 0x08;
        public const byte CLEAR_DATA_TAG = 0x09;
        public const byte MODIFY_DATA_TAG = 0x0a;
        public const byte STOP_RECORDING_TAG = 0x0b;

        /// <summary>
        /// BoolToByte writes only these two values. ByteToBool treats only POSSITIVE as true, so
        /// any other byte, such as 0x02 or 0xFF, reads back as false.
        /// </summary>
        public const byte POSSITIVE = 0x01;
        public const byte NEGATIVE = 0x00;
        #endregion

        #region PRIVATE VARIABLES

        /// <summary>
        /// Every command writes its frame here from index 0, and SendDataPackage always sends all
        /// 64 bytes. Commands overwrite only the positions they set, so other bytes keep what
        /// earlier commands wrote. Being static, the buffer is shared by every instance and every
        /// call.
        /// </summary>
        private static byte[] SendDataBuffer = new byte[64];
        /// <summary>
        /// Holds the report bytes received so far. usb_OnDataRecieved appends to it and resets it
        /// to empty once a 65-byte frame has been parsed.
        /// </summary>
        private static byte[] RecieveDataBuffer = new byte[0];
        /// <summary>
        /// Static so that the static HIDEventHandle can reach it. Each constructor call replaces it
        /// with a new port whose callbacks go to that new instance.
        /// </summary>
        private static UsbHidPort _usbHidPort;
        /// <summary>
        /// Set only by the specified-device arrival handler and cleared only by the
        /// specified-device removal handler. Every command checks it before touching the buffer,
        /// and SendDataPackage checks it again.
        /// </summary>
        private static bool _isSpecifiedDeviceExist = false;

        #endregion

        #region EVENTS

        /// <summary>
        /// The data events fire only for a valid reply. A reply that fails its check is reported
        /// through OnReplyOnCommandArrived instead, but only when the data event itself has a
        /// subscriber.
        /// </summary>
        public event ConfigurationArrivedEventHandler OnConfigurationArrived;

        public event DeviceInformationArrivedEventHandler OnDeviceInformationArrived;

        public event DeviceDataArrivedEventHandler OnDeviceDataArrived;

        public event DeviceStatusArrivedEventHandler OnDeviceStatusArrived;

        public event DeviceRemarkArrivedEventHandler OnDeviceRemarkArrived;

        public event RunningInformationArrivedEventHandler OnRunningInformationArrived;

        /// <summary>
        /// Carries true for a valid acknowledgement of a set, remark, device-information or stop
        /// command. Carries false for a failed check, a missing device or an exception during
        /// sending.
        /// </summary>
        public event ReplyOnCommandArrivedEventHandler OnReplyOnCommandArrived;

        /// <summary>
        /// Receives true when the matching device arrives and false when it is removed.
        /// </summary>
        public event DeviceDetectedStatusEventHandler OnDeviceDetectedStatusArrived;

        /// <summary>
        /// When it has a subscriber, it replaces OnReplyOnCommandArrived for a valid
        /// SetConfiguration reply. It is reached only if OnReplyOnCommandArrived also has a
        /// subscriber.
        /// </summary>
        public event SetConfigurationSuccessEventHandler OnSetConfigurationSuccessArrived;

        #endregion
        /// <summary>
        /// The constructor does not call CheckDevicePresent itself, so every command fails through
        /// CheckHIDDeviceFirst until the port raises OnSpecifiedDeviceArrived.
        /// </summary>
        public HIDService()
        {
            _usbHidPort = new UsbHidPort();
            
            //Remember changing Vendor ID and Product ID to vendor ID and product id of your device.  
            _usbHidPort.ProductId = 0xc8;
            _usbHidPort.VendorId = 0x1fc9;

            // assign callback functions
            _usbHidPort.OnSpecifiedDeviceRemoved += new EventHandler(usb_OnSpecifiedDeviceRemoved);
            // OnDeviceArrived and OnDeviceRemoved concern any HID device; only the
            // specified-device events change the presence flag.
            _usbHidPort.OnDeviceArrived += new EventHandler(usb_OnDeviceArrived);
            _usbHidPort.OnDeviceRemoved += new EventHandler(usb_OnDeviceRemoved);
            _usbHidPort.OnDataRecieved += new DataRecievedEventHandler(usb_OnDataRecieved);
            _usbHidPort.OnSpecifiedDeviceArrived += usb_OnSpecifiedDeviceArrived;
        }
        /// <summary>
        /// Marks the device present so later commands pass CheckHIDDeviceFirst, then tells
        /// subscribers.
        /// </summary>
        private void usb_OnSpecifiedDeviceArrived(object sender, EventArgs e)
        {
            _isSpecifiedDeviceExist = true;

            if (OnDeviceDetectedStatusArrived != null)
            {
                OnDeviceDetectedStatusArrived(this, _isSpecifiedDeviceExist);
            }
        }
        /// <summary>
        /// Reassembles one reply frame. Byte 0 of each report is dropped as the report ID and the
        /// other bytes are shifted down by one. The copy keeps the report's full length, so it ends
        /// with one zero byte. A 65-byte report, for example, yields 64 payload bytes plus that
        /// zero: exactly 65.
        /// </summary>
        void usb_OnDataRecieved(object sender, DataRecievedEventArgs e)
        {
            byte[] receiveData = new byte[e.data.Length];

            for (int i = 1; i < e.data.Length; i++)
                receiveData[i - 1] = e.data[i];

            List<byte> buffer = new List<byte>();
            buffer.AddRange(RecieveDataBuffer);
            buffer.AddRange(receiveData);

            RecieveDataBuffer = new byte[buffer.Count];
            buffer.CopyTo(RecieveDataBuffer);

            // Parsing waits until the accumulated length is exactly 65. Only then is the frame
            // passed on.
            if (RecieveDataBuffer.Length == 65)
            {
                ParseDataPackage(RecieveDataBuffer);
                // Reset after parsing so the next report starts a new frame instead of being
                // appended to this one.
                RecieveDataBuffer = new byte[0];
            }
        }
        /// <summary>
        /// Any HID arrival or removal only asks the port to look for the configured device again.
        /// The presence flag changes only in the specified-device handlers.
        /// </summary>
        void usb_OnDeviceRemoved(object sender, EventArgs e)
        {
            _usbHidPort.CheckDevicePresent();
        }
        void usb_OnDeviceArrived(object sender, EventArgs e)
        {
            _usbHidPort.CheckDevicePresent();
        }
        void usb_OnSpecifiedDeviceRemoved(object sender, EventArgs e)
        {
            // Cleared so that commands issued after removal fail through CheckHIDDeviceFirst
            // instead of writing to the port.
            _isSpecifiedDeviceExist = false;

            if (OnDeviceDetectedStatusArrived != null)
            {
                OnDeviceDetectedStatusArrived(this, _isSpecifiedDeviceExist);
            }
        }

        /// <summary>
        /// A static entry point that hands a window message's wParam to the port's MyParseMessages.
        /// It does nothing before any HIDService has been constructed.
        /// </summary>
        public static void HIDEventHandle(IntPtr wParam)
        {
            if (_usbHidPort != null)
            {
                _usbHidPort.MyParseMessages(wParam);
            }
        }

        /**
         * Name:        SendDataPackage
         * Purpose:     Send package to Device
         * **/
        private void SendDataPackage()
        {
            // Returns without a failure event. The public commands have already reported a missing
            // device through CheckHIDDeviceFirst before reaching this point.
            if (_usbHidPort == null || !_isSpecifiedDeviceExist)
                return;

            try
            {
                // Each report carries a zero report ID in byte 0 followed by OutputReportLength -
                // 1 frame bytes, so index advances by that amount. With a 65-byte report, one pass
                // sends frame bytes 0..63. With a 33-byte report, two passes send 0..31 and then
                // 32..63.
                for (int index = 0; index < 64; index += (int)_usbHidPort.SpecifiedDevice.OutputReportLength - 1)
                {
                    byte[] byData = new byte[_usbHidPort.SpecifiedDevice.OutputReportLength];

                    byData[0] = 0;
                    // The bound on i stops at the end of the frame, so the unused tail of the last
                    // report stays zero.
                    for (int i = 1; i < 64 - index + 1 && i < _usbHidPort.SpecifiedDevice.OutputReportLength; ++i)
                    {
                        byData[i] = SendDataBuffer[i + index - 1];
                    }

                    if (_usbHidPort.SpecifiedDevice != null)
                    {
                        _usbHidPort.SpecifiedDevice.SendData(byData);
                    }
                }
            }
            catch (Exception)
            {
                // A send failure is reported as a failed command, as when no logger is found.
                if (OnReplyOnCommandArrived != null)
                {
                    OnReplyOnCommandArrived(this, false);
                }
                return;
            }
        }
        /// <summary>
        /// Works on a complete frame from usb_OnDataRecieved. Each case stores its check code at
        /// its own index, from 3 for bare acknowledgements to 60 for data records. A command code
        /// that matches no case raises nothing.
        /// </summary>
        public void ParseDataPackage(byte[] ReceiveData)
        {
            // Replies begin with STOP_TAG, not START_TAG, and anything else is dropped without a
            // reply event. Byte 1 is the command code and byte 2 must be 0. The byte after the fields
            // holds the XOR check code of every byte before it.
            if (ReceiveData[0] != STOP_TAG)
                return;

            bool bIsValid;

            switch (ReceiveData[1])
            {
                case GET_DEVICE_STATUS_TAG:
                    // Status replies carry their check code at 39, covering bytes 0..38.
                    bIsValid = (ReceiveData[39] == HIDService.Check_code_caculate(ReceiveData, 39) && ReceiveData[2] == 0);

                    // Without a status subscriber the reply is dropped entirely, whether or not it
                    // is valid.
                    if (OnDeviceStatusArrived != null)
                    {
                        if (bIsValid)
                        {
                            DeviceStatusModel deviceStatusModel = new DeviceStatusModel();
                            deviceStatusModel.IsValid = ByteToBool(ReceiveData, 3);
                            deviceStatusModel.DeviceStatus = (DeviceStatus)ReceiveData[4];
                            deviceStatusModel.IsAlarming = ReceiveData[5] != 0x00;
                            deviceStatusModel.Battery = ReceiveData[6];
                            deviceStatusModel.DeviceDateTimeNow = GetDateTimeFromPacket(ReceiveData, 7);
                            // The 20 alias bytes at 13..32 are decoded as ASCII without removing
                            // NULs, unlike the firmware version and serial number in the next
                            // case.
                            deviceStatusModel.Alias = Encoding.ASCII.GetString(ReceiveData.Skip(13).Take(20).ToArray());
                            // Four bytes, least significant first. For example,
                            // 0x10,0x00,0x00,0x00 gives 16, and a set top bit in byte 36 makes the
                            // int negative.
                            deviceStatusModel.MaxOffset = ReceiveData[33] | (ReceiveData[34] << 8) | (ReceiveData[35] << 16) | (ReceiveData[36] << 24);

                            OnDeviceStatusArrived(this, deviceStatusModel);
                        }
                        else
                        {
                            if (OnReplyOnCommandArrived != null)
                            {
                                OnReplyOnCommandArrived(this, false);
                            }
                        }
                    }
                    break;
                case GET_DEVICE_INFORMATION_TAG:
                    // Device-information replies carry the check code at 35, covering bytes 0..34.
                    bIsValid = (ReceiveData[35] == HIDService.Check_code_caculate(ReceiveData, 35) && ReceiveData[2] == 0);

                    if (OnDeviceInformationArrived != null)
                    {
                        if (bIsValid)
                        {
                            DeviceInformationModel deviceInformationModel = new DeviceInformationModel();
                            deviceInformationModel.IsValid = ByteToBool(ReceiveData, 3);
                            deviceInformationModel.IsTestMode = ByteToBool(ReceiveData, 4);
                            // Byte 6 maps to three known types. Any other value leaves DeviceType
                            // at the model's default. Byte 5 is not read.
                            switch (ReceiveData[6])
                            {
                                case 0x00:
                                    deviceInformationModel.DeviceType = DeviceType.TH1XD_EMR00;
                                    break;
                                case 0x01:
                                    deviceInformationModel.DeviceType = DeviceType.T1XD_EMR00;
                                    break;
                                case 0x02:
                                    deviceInformationModel.DeviceType = DeviceType.TP1XD_EMR00;
                                    break;
                            }
                            deviceInformationModel.ManufactureDateTime = GetDateTimeFromPacket(ReceiveData, 7);
                            // Six ASCII bytes with NULs removed, so a version shorter than six
                            // characters and padded with zeros comes back trimmed.
                            deviceInformationModel.FirmwareVersion = Encoding.ASCII.GetString(ReceiveData.Skip(13).Take(6).ToArray()).Replace("\0", "");
                            deviceInformationModel.Calibration1 = ReceiveData[19];
                            deviceInformationModel.Calibration2 = ReceiveData[20];
                            deviceInformationModel.Calibration3 = ReceiveData[21];
                            deviceInformationModel.Calibration4 = ReceiveData[22];
                            deviceInformationModel.Calibration5 = ReceiveData[23];
                            deviceInformationModel.Calibration6 = ReceiveData[24];
                            // Eight bytes at 25..32, the span SetDeviceInformation writes the
                            // serial into. NULs are removed.
                            deviceInformationModel.SerialNumber = Encoding.ASCII.GetString(ReceiveData.Skip(25).Take(8).ToArray()).Replace("\0", "");

                            OnDeviceInformationArrived(this, deviceInformationModel);
                        }
                        else
                        {
                            if (OnReplyOnCommandArrived != null)
                            {
                                OnReplyOnCommandArrived(this, false);
                            }
                        }
                    }
                    break;
                case GET_CONFIGURATION_TAG:
                    // Configuration replies carry the check code at 59 over bytes 0..58. Most
                    // fields sit where SetConfiguration writes them.
                    bIsValid = (ReceiveData[59] == HIDService.Check_code_caculate(ReceiveData, 59) && ReceiveData[2] == 0);

                    if (OnConfigurationArrived != null)
                    {
                        if (bIsValid)
                        {
                            ConfigurationModel configurationModel = new ConfigurationModel();
                            configurationModel.IsValid = ByteToBool(ReceiveData, 3);
                            // Unlike most multi-byte fields here, bytes 4..5 are read most
                            // significant first. For example, 0x01,0x2C gives 300.
                            // SetConfiguration fills these two bytes from Note, high byte first.
                            configurationModel.SectionNumber = (ReceiveData[4] << 8) | ReceiveData[5];
                            configurationModel.ConfigurationStatus = (ConfigStatus)ReceiveData[6];
                            configurationModel.ConfiguratedTime = GetDateTimeFromPacket(ReceiveData, 7);
                            // Byte 39 is the alarm switch that SetConfiguration writes: 0 for off,
                            // 1 without sound, 2 with sound. Any nonzero value counts as enabled.
                            configurationModel.AlarmEnbled = ReceiveData[39] != 0x00;
                            configurationModel.IsFahrenheit = ByteToBool(ReceiveData, 30);
                            // Limits, sound, interval and mode are read only when the alarm is on.
                            // Otherwise they are set to zero or defaults below, whatever the bytes
                            // hold.
                            if (configurationModel.AlarmEnbled)
                            {
                                // Each limit is a signed 16-bit count of tenths, low byte first,
                                // decoded by ConvertByteToDecimal.
                                configurationModel.HighLimitTemperature1 = ConvertByteToDecimal(ReceiveData, 13);
                                configurationModel.LowLimitTemperature1 = ConvertByteToDecimal(ReceiveData, 15);
                                // High and low limits that read equal are not passed on as read.
                                // Both become 2313, the value the running-information case uses
                                // when an offset is zero.
                                if (configurationModel.HighLimitTemperature1 == configurationModel.LowLimitTemperature1)
                                {
                                    configurationModel.HighLimitTemperature1 = 2313M;
                                    configurationModel.LowLimitTemperature1 = 2313M;
                                }
                                configurationModel.HighLimitTemperature2 = ConvertByteToDecimal(ReceiveData, 17);
                                configurationModel.LowLimitTemperature2 = ConvertByteToDecimal(ReceiveData, 19);
                                if (configurationModel.HighLimitTemperature2 == configurationModel.LowLimitTemperature2)
                                {
                                    configurationModel.HighLimitTemperature2 = 2313M;
                                    configurationModel.LowLimitTemperature2 = 2313M;
                                }
                                configurationModel.HighLimitHumidity1 = ConvertByteToDecimal(ReceiveData, 21);
                                configurationModel.LowLimitHumidity1 = ConvertByteToDecimal(ReceiveData, 23);
                                if (configurationModel.HighLimitHumidity1 == configurationModel.LowLimitHumidity1)
                                {
                                    configurationModel.HighLimitHumidity1 = 2313M;
                                    configurationModel.LowLimitHumidity1 = 2313M;
                                }
                                configurationModel.HighLimitHumidity2 = ConvertByteToDecimal(ReceiveData, 25);
                                configurationModel.LowLimitHumidity2 = ConvertByteToDecimal(ReceiveData, 27);
                                if (configurationModel.HighLimitHumidity2 == configurationModel.LowLimitHumidity2)
                                {
                                    configurationModel.HighLimitHumidity2 = 2313M;
                                    configurationModel.LowLimitHumidity2 = 2313M;
                                }
                                // Within the enabled branch, this is true for switch value 2 and
                                // for any value other than 1.
                                configurationModel.SoundAlarmEnbled = ReceiveData[39] != 0x01;
                                // Four bytes least significant first, matching how
                                // SetConfiguration writes IntervalOfAlarm to 41..44.
                                configurationModel.IntervalOfAlarm = ReceiveData[41] | (ReceiveData[42] << 8) | (ReceiveData[43] << 16) | (ReceiveData[44] << 24);
                                configurationModel.AlarmMode = (AlarmMode)ReceiveData[45];
                            }
                            else
                            {
                                configurationModel.SoundAlarmEnbled = false;
                                configurationModel.HighLimitHumidity1 = 0;
                                configurationModel.HighLimitHumidity2 = 0;
                                configurationModel.LowLimitHumidity1 = 0;
                                configurationModel.LowLimitHumidity2 = 0;
                                configurationModel.HighLimitTemperature1 = 0;
                                configurationModel.HighLimitTemperature2 = 0;
                                configurationModel.LowLimitTemperature1 = 0;
                                configurationModel.LowLimitTemperature2 = 0;
                                configurationModel.AlarmMode = AlarmMode.Consecutive;
                                configurationModel.IntervalOfAlarm = 0;
                            }
                            // Bytes 31..34 are read least significant first, the order
                            // SetConfiguration writes Note into them.
                            configurationModel.Note = ReceiveData[31] | (ReceiveData[32] << 8) | (ReceiveData[33] << 16) | (ReceiveData[34] << 24);
                            configurationModel.DelayStartTime = ReceiveData[35] | (ReceiveData[36] << 8) | (ReceiveData[37] << 16) | (ReceiveData[38] << 24);

                            double halfHours, timeZone;
                            // The time zone byte counts half hours, with bit 7 as the sign. For
                            // example, 0x8B has bit 7 set, leaves 11 and gives -5.5, while 0x10
                            // gives 8.
                            if ((ReceiveData[46] & 0x80) == 0x80)
                            {
                                halfHours = ReceiveData[46] & 0x7F;
                                timeZone = -halfHours / 2;
                            }
                            else
                            {
                                halfHours = ReceiveData[46];
                                timeZone = halfHours / 2;
                            }
                            configurationModel.TimeZone = timeZone;
                            configurationModel.IsDisableStopFunction = ByteToBool(ReceiveData, 47);
                            configurationModel.IsMarkEventEnabled = ByteToBool(ReceiveData, 48);
                            // Only 0 maps to Stop_Recording; every other byte maps to
                            // Continuous_FIFO.
                            if (ReceiveData[49] == 0x00)
                                configurationModel.RecordMode = RecordMode.Stop_Recording;
                            else
                                configurationModel.RecordMode = RecordMode.Continuous_FIFO;
                            configurationModel.IsExternalSensorEnabled = ByteToBool(ReceiveData, 50);
                            configurationModel.IsDisplayDuration = ByteToBool(ReceiveData, 51);
                            OnConfigurationArrived(this, configurationModel);
                        }
                        else
                        {
                            if (OnReplyOnCommandArrived != null)
                            {
                                OnReplyOnCommandArrived(this, false);
                            }
                        }
                    }
                    break;
                case GET_REMARK_TAG:
                    // Remark replies check at 57, over bytes 0..56, which include the 50 remark
                    // bytes at 7..56.
                    bIsValid = (ReceiveData[57] == HIDService.Check_code_caculate(ReceiveData, 57) && ReceiveData[2] == 0);

                    if (OnDeviceRemarkArrived != null)
                    {
                        if (bIsValid)
                        {
                            // NULs are removed, but the space padding that SetRemark writes is
                            // kept in the returned string.
                            String remark = Encoding.ASCII.GetString(ReceiveData.Skip(7).Take(50).ToArray()).Replace("\0", "");
                            OnDeviceRemarkArrived(this, remark);
                        }
                        else
                        {
                            if (OnReplyOnCommandArrived != null)
                            {
                                OnReplyOnCommandArrived(this, false);
                            }
                        }
                    }
                    break;
                case GET_RUNNING_INFORMATION_TAG:
                    // Running-information replies check at 51, over bytes 0..50.
                    bIsValid = (ReceiveData[51] == HIDService.Check_code_caculate(ReceiveData, 51) && ReceiveData[2] == 0);

                    if (OnRunningInformationArrived != null)
                    {
                        if (bIsValid)
                        {
                            RunningInformationModel runningInformationModel = new RunningInformationModel();
                            // Byte 3 is a bit field: bit 0 is internal temperature, bit 1 internal
                            // humidity and bit 2 external temperature. For example, 0x05 sets the
                            // first and third.
                            runningInformationModel.IsInternalTemperatureAlarmed = (ReceiveData[3] & 0x01) == 0x01;
                            runningInformationModel.IsInternalHumidityAlarmed = (ReceiveData[3] & 0x02) == 0x02;
                            runningInformationModel.IsExternalTemperatureAlarmed = (ReceiveData[3] & 0x04) == 0x04;
                            runningInformationModel.StartRunningTime = GetDateTimeFromPacket(ReceiveData, 7);
                            runningInformationModel.Offset1 = ReceiveData[13] | (ReceiveData[14] << 8) | (ReceiveData[15] << 16) | (ReceiveData[16] << 24);
                            runningInformationModel.Offset2 = ReceiveData[17] | (ReceiveData[18] << 8) | (ReceiveData[19] << 16) | (ReceiveData[20] << 24);
                            // When Offset1 is zero, the channel-1 temperature bytes are not read
                            // and all four values are set to 2313. The same rule applies to
                            // Offset2 below.
                            if (runningInformationModel.Offset1 == 0)
                            {
                                runningInformationModel.MaxTemperature1 = 2313M;
                                runningInformationModel.MinTemperature1 = 2313M;
                                runningInformationModel.AverageTemperature1 = 2313M;
                                runningInformationModel.MKT1 = 2313M;
                            }
                            else
                            {
                                runningInformationModel.MaxTemperature1 = ConvertByteToDecimal(ReceiveData, 21);
                                runningInformationModel.MinTemperature1 = ConvertByteToDecimal(ReceiveData, 23);
                                runningInformationModel.AverageTemperature1 = ConvertByteToDecimal(ReceiveData, 25);
                                runningInformationModel.MKT1 = ConvertByteToDecimal(ReceiveData, 27);
                            }
                            if (runningInformationModel.Offset2 == 0)
                            {
                                runningInformationModel.MaxTemperature2 = 2313M;
                                runningInformationModel.MinTemperature2 = 2313M;
                                runningInformationModel.AverageTemperature2 = 2313M;
                                runningInformationModel.MKT2 = 2313M;
                            }
                            else
                            {
                                runningInformationModel.MaxTemperature2 = ConvertByteToDecimal(ReceiveData, 29);
                                runningInformationModel.MinTemperature2 = ConvertByteToDecimal(ReceiveData, 31);
                                runningInformationModel.AverageTemperature2 = ConvertByteToDecimal(ReceiveData, 33);
                                runningInformationModel.MKT2 = ConvertByteToDecimal(ReceiveData, 35);
                            }
                            // Humidity statistics are read whatever the offsets hold.
                            runningInformationModel.MaxHumidity1 = ConvertByteToDecimal(ReceiveData, 37);
                            runningInformationModel.MinHumidity1 = ConvertByteToDecimal(ReceiveData, 39);
                            runningInformationModel.AverageHumidity1 = ConvertByteToDecimal(ReceiveData, 41);
                            runningInformationModel.MaxHumidity2 = ConvertByteToDecimal(ReceiveData, 43);
                            runningInformationModel.MinHumidity2 = ConvertByteToDecimal(ReceiveData, 45);
                            runningInformationModel.AverageHumidity2 = ConvertByteToDecimal(ReceiveData, 47);
                            // Two bytes, most significant first. For example, 0x00,0x3C gives 60.
                            runningInformationModel.RemainingDelayTime = (ReceiveData[49] << 8) | ReceiveData[50];
                            OnRunningInformationArrived(this, runningInformationModel);
                        }
                        else
                        {
                            if (OnReplyOnCommandArrived != null)
                            {
                                OnReplyOnCommandArrived(this, false);
                            }
                        }
                    }
                    break;
                case SET_CONFIGURATION_TAG:
                    // Acknowledgement replies hold only the tag, the code and the status byte, so
                    // the check code sits at 3, covering bytes 0..2.
                    bIsValid = (ReceiveData[3] == HIDService.Check_code_caculate(ReceiveData, 3) && ReceiveData[2] == 0);

                    // Nothing about this reply is reported unless OnReplyOnCommandArrived has a
                    // subscriber.
                    if (OnReplyOnCommandArrived != null)
                    {
                        if (bIsValid)
                        {
                            //通知SetConfiguration成功的回调如果存在，优先回调它
                            if (OnSetConfigurationSuccessArrived != null)
                            {
                                OnSetConfigurationSuccessArrived(this, true);
                            }
                            else
                            {
                                OnReplyOnCommandArrived(this, true);
                            }
                        }
                        else
                        {
                            OnReplyOnCommandArrived(this, false);
                        }
                    }
                    break;
                case SET_REMARK_TAG:
                    bIsValid = (ReceiveData[3] == HIDService.Check_code_caculate(ReceiveData, 3) && ReceiveData[2] == 0);

                    if (OnReplyOnCommandArrived != null)
                    {
                        if (bIsValid)
                        {
                            OnReplyOnCommandArrived(this, true);
                        }
                        else
                        {
                            OnReplyOnCommandArrived(this, false);
                        }
                    }
                    break;
                case SET_DEVICE_INFORMATION_TAG:
                    bIsValid = (ReceiveData[3] == HIDService.Check_code_caculate(ReceiveData, 3) && ReceiveData[2] == 0);

                    if (OnReplyOnCommandArrived != null)
                    {
                        if (bIsValid)
                        {
                            OnReplyOnCommandArrived(this, true);
                        }
                        else
                        {
                            OnReplyOnCommandArrived(this, false);
                        }
                    }
                    break;
                case GET_DATA_TAG:
                    // Data replies check at 60, over bytes 0..59, which include the record count
                    // at 59.
                    bIsValid = (ReceiveData[60] == HIDService.Check_code_caculate(ReceiveData, 60) && ReceiveData[2] == 0);

                    if (OnDeviceDataArrived != null)
                    {
                        if (bIsValid)
                        {
                            List<DataModel> dataModelList = new List<DataModel>();

                            // Byte 59 holds the record count. Bytes 3..6 hold the first record's
                            // offset, read least significant byte first, and record i's is i more.
                            // GetData sends its offset most significant byte first. Record i is
                            // four bytes from 7 + i * 4: Data1, then Data2.
                            for (int i = 0; i < ReceiveData[59]; i++)
                            {
                                // For example, offset bytes 0x64,0x00,0x00,0x00 give record 0
                                // offset 100 and record 2 offset 102. Thirteen records fill bytes
                                // 7..58 exactly.
                                dataModelList.Add(new DataModel((ReceiveData[3] | (ReceiveData[4] << 8) | (ReceiveData[5] << 16) | (ReceiveData[6] << 24)) + i, ConvertByteToDecimal(ReceiveData, 7 + i * 4), ConvertByteToDecimal(ReceiveData, 9 + i * 4)));
                            }
                            OnDeviceDataArrived(this, dataModelList);
                        }
                        else
                        {
                            if (OnReplyOnCommandArrived != null)
                            {
                                OnReplyOnCommandArrived(this, false);
                            }
                        }
                    }
                    break;
                case CLEAR_DATA_TAG:
                    // Clear replies check at 4, over bytes 0..3. A valid reply raises nothing;
                    // only a failed one is reported.
                    bIsValid = (ReceiveData[4] == HIDService.Check_code_caculate(ReceiveData, 4) && ReceiveData[2] == 0);

                    if (!bIsValid)
                    {
                        if (OnReplyOnCommandArrived != null)
                        {
                            OnReplyOnCommandArrived(this, false);
                        }
                    }
                    break;
                case MODIFY_DATA_TAG:
                    // Modify replies are not checked and raise no event.
                    break;
                case STOP_RECORDING_TAG:
                    bIsValid = (ReceiveData[3] == HIDService.Check_code_caculate(ReceiveData, 3) && ReceiveData[2] == 0);

                    if (OnReplyOnCommandArrived != null)
                    {
                        if (bIsValid)
                        {
                            OnReplyOnCommandArrived(this, true);
                        }
                        else
                        {
                            OnReplyOnCommandArrived(this, false);
                        }
                    }
                    break;
            }
        }
        #region PRIVATE METHODS
        /// <summary>
        /// Returns the XOR of data[0..size-1]. size is also the index where the caller stores the
        /// result, so the code covers every byte before it. For example, 0xAA ^ 0x01 = 0xAB for a
        /// GetDeviceInformation frame. A size of 0 returns 0.
        /// </summary>
        private static Byte Check_code_caculate(Byte[] data, int size)
        {
            Byte check_code = 0;
            for (int i = 0; i < size; i++)
                check_code ^= data[i];
            return check_code;
        }

        /// <summary>
        /// Runs at the start of every public command. With no port or no device present, it reports
        /// false through OnReplyOnCommandArrived, and the command then returns without writing to
        /// the buffer.
        /// </summary>
        private Boolean CheckHIDDeviceFirst()
        {
            if (_usbHidPort == null || !_isSpecifiedDeviceExist)
            {
                if (OnReplyOnCommandArrived != null)
                {
                    OnReplyOnCommandArrived(this, false);
                }
                return false;
            }
            return true;
        }
        private static Byte BoolToByte(Boolean b)
        {
            if (b)
                return POSSITIVE;
            return NEGATIVE;
        }
        private static Boolean ByteToBool(byte[] data, int offset)
        {
            // Tests strict equality with 0x01, so 0x02 or 0xFF yields false.
            if (data[offset] == POSSITIVE)
                return true;
            return false;
        }
        /// <summary>
        /// Reads six bytes in order: years since 1900, month, day, hour, minute and second. If
        /// DateTime rejects them, for example month 0 or 13, the exception is caught and the
        /// current local time is returned instead.
        /// </summary>
        private static DateTime GetDateTimeFromPacket(byte[] data, int offset)
        {
            DateTime time = DateTime.Now;
            try
            {
                time = new DateTime(data[offset] + 1900, data[offset + 1], data[offset + 2], data[offset + 3], data[offset + 4], data[offset + 5]);
            }
            catch (Exception)
            {
            }
            return time;
        }
        private static decimal ConvertByteToDecimal(byte[] data, int offset)
        {
            // Reads a little-endian signed 16-bit count of tenths. For example, 0xE7,0x00 gives
            // 231 and so 23.1, and 0xFB,0xFF gives -5 and so -0.5. The division is done in float
            // before the conversion to decimal.
            short tenths = (short)((data[offset + 1] << 8) + data[offset]);
            return System.Convert.ToDecimal(tenths / 10f);
        }
        //Interface-----------------------------------------------------------------------------
        public void GetDeviceInformation()
        {
            if (!CheckHIDDeviceFirst())
                return;
            // A bare request is four bytes: start tag, command code, a check code over those two,
            // and the stop tag. The rest of the 64-byte buffer is sent as it stands.
            SendDataBuffer[0] = HIDService.START_TAG;
            SendDataBuffer[1] = HIDService.GET_DEVICE_INFORMATION_TAG;
            SendDataBuffer[2] = HIDService.Check_code_caculate(SendDataBuffer, 2);
            SendDataBuffer[3] = HIDService.STOP_TAG;
            SendDataPackage();
        }
        public void SetDeviceInformation(DeviceInformationModel deviceInformationModel)
        {
            if (!CheckHIDDeviceFirst())
                return;

            // Encoding.ASCII turns each non-ASCII character into '?', so the byte count equals the
            // character count. A serial shorter than 7 bytes returns with no event and nothing
            // sent.
            byte[] byteArr = Encoding.ASCII.GetBytes(deviceInformationModel.SerialNumber);
            if (byteArr.Length < 7)
                return;
            //1、	Start tag 0xAA,1 byte.
            SendDataBuffer[0] = HIDService.START_TAG;
            //2、	Command Code:0x07, 1 byte.
            SendDataBuffer[1] = HIDService.SET_DEVICE_INFORMATION_TAG;
            //3、	Reserved: 0xff, 2 bytes.
            //4、	Test mode flag, 0x00 normal mode, 0x01 test mode , 1 byte.
            SendDataBuffer[4] = HIDService.BoolToByte(deviceInformationModel.IsTestMode);
            //5、	Reserved: 0xff, 1 byte.
            //6、	Device type, 1 byte.
            SendDataBuffer[6] = (Byte)deviceInformationModel.DeviceType;
            //7、	Manufacture date&time, 1 byte for year from 1900, 1 byte for month, 1 byte for Day, 1 byte for Hour, 1 byte for minute, 1 byte for second, 6 byte in all.
            SendDataBuffer[7] = (Byte)(deviceInformationModel.ManufactureDateTime.Year - 1900);
            SendDataBuffer[8] = (Byte)deviceInformationModel.ManufactureDateTime.Month;
            SendDataBuffer[9] = (Byte)deviceInformationModel.ManufactureDateTime.Day;
            SendDataBuffer[10] = (Byte)deviceInformationModel.ManufactureDateTime.Hour;
            SendDataBuffer[11] = (Byte)deviceInformationModel.ManufactureDateTime.Minute;
            SendDataBuffer[12] = (Byte)deviceInformationModel.ManufactureDateTime.Second;
            //13、	Product firmware version No, as a string, '\0' is used to end the string, 6 bytes.
            //14、	Calibration value of ADC, 1 bytes.
            //15、	Calibration value of ADC, 1 bytes.
            //16、	Calibration value of ADC, 1 bytes.
            //17、	Calibration value of ADC, 1 bytes.
            //18、	Calibration value of ADC, 1 bytes.
            //19、	Calibration value of ADC, 1 bytes.
            SendDataBuffer[19] = deviceInformationModel.Calibration1;
            SendDataBuffer[20] = deviceInformationModel.Calibration2;
            SendDataBuffer[21] = deviceInformationModel.Calibration3;
            SendDataBuffer[22] = deviceInformationModel.Calibration4;
            SendDataBuffer[23] = deviceInformationModel.Calibration5;
            SendDataBuffer[24] = deviceInformationModel.Calibration6;
            //20、	Device serial number, ASCII 7 bytes + '\0'
            for (int i = 0; i < 8; i++)
                SendDataBuffer[25 + i] = 0x00;
            // Positions 25..32 are zeroed first and then up to eight serial bytes are copied in,
            // so a 7-byte serial leaves a NUL at 32.
            for (int i = 0; i < 8 && i < byteArr.Length; i++)
                SendDataBuffer[25 + i] = byteArr[i];
            // Increase the serial number for the next device
            String serialNumber = deviceInformationModel.SerialNumber;
            // The first three characters are kept as a prefix and the rest is parsed as a decimal
            // number. A non-digit there makes int.Parse throw before anything is sent.
            String prefix = serialNumber.Substring(0, 3);
            String number = serialNumber.Substring(3, serialNumber.Length - 3);
            int length = number.Length;
            int value = int.Parse(number);
            value++;
            number = value.ToString();
            // Left-pads with zeros back to the old width, so ABC0099 becomes ABC0100. ABC9999
            // becomes ABC10000, because the width can grow but never shrinks.
            while (length - number.Length > 0)
                number = number.Insert(0, "0");
            serialNumber = prefix + number;
            // The model is updated before SendDataPackage runs, so the serial advances even if the
            // send then fails.
            deviceInformationModel.SerialNumber = serialNumber;
            //21、	CHECK code(5 up .. 21 down  the Exclusive or)
            SendDataBuffer[34] = HIDService.Check_code_caculate(SendDataBuffer, 34);
            //22、	Stop tag 0x55
            SendDataBuffer[35] = HIDService.STOP_TAG;
            SendDataPackage();
        }
        public void GetRunningInformation()
        {
            if (!CheckHIDDeviceFirst())
                return;
            // Uses the same four-byte layout as GetDeviceInformation; the reply is decoded in the
            // GET_RUNNING_INFORMATION_TAG case.
            SendDataBuffer[0] = HIDService.START_TAG;
            SendDataBuffer[1] = HIDService.GET_RUNNING_INFORMATION_TAG;
            SendDataBuffer[2] = HIDService.Check_code_caculate(SendDataBuffer, 2);
            SendDataBuffer[3] = HIDService.STOP_TAG;
            SendDataPackage();
        }
        public void GetConfiguration()
        {
            if (!CheckHIDDeviceFirst())
                return;
            // Uses the same four-byte layout as GetDeviceInformation; the reply is decoded in the
            // GET_CONFIGURATION_TAG case.
            SendDataBuffer[0] = HIDService.START_TAG;
            SendDataBuffer[1] = HIDService.GET_CONFIGURATION_TAG;
            SendDataBuffer[2] = HIDService.Check_code_caculate(SendDataBuffer, 2);
            SendDataBuffer[3] = HIDService.STOP_TAG;
            SendDataPackage();
        }
        public void SetConfiguration(ConfigurationModel configurationModel)
        {
            if (!CheckHIDDeviceFirst())
                return;
            // The configuration frame places its check code at 59 and its stop tag at 60. The
            // reply is a bare acknowledgement.
            SendDataBuffer[0] = HIDService.START_TAG;
            SendDataBuffer[1] = HIDService.SET_CONFIGURATION_TAG;
            //3、	Reserved 0xff, 2 bytes.
            SendDataBuffer[2] = HIDService.RESERVED_TAG;
            SendDataBuffer[3] = HIDService.RESERVED_TAG;
            //4、	Record interval in second, 2 byte, MSB first.
            SendDataBuffer[4] = (Byte)(configurationModel.Note >> 8);
            SendDataBuffer[5] = (Byte)configurationModel.Note;
            //5、	Configure status 0x00 default, 0x01 configurated.  1 byte
            //6、	Configuration time, 6 bytes.
            SendDataBuffer[7] = (Byte)(configurationModel.ConfiguratedTime.Year - 1900);
            SendDataBuffer[8] = (Byte)configurationModel.ConfiguratedTime.Month;
            SendDataBuffer[9] = (Byte)configurationModel.ConfiguratedTime.Day;
            SendDataBuffer[10] = (Byte)configurationModel.ConfiguratedTime.Hour;
            SendDataBuffer[11] = (Byte)configurationModel.ConfiguratedTime.Minute;
            SendDataBuffer[12] = (Byte)configurationModel.ConfiguratedTime.Second;

            // Each limit is multiplied by 10, truncated to int, and written low byte first. For
            // example, 23.5 gives 235, written 0xEB,0x00, and -5.0 gives -50, written 0xCE,0xFF.
            // Only the low 16 bits are kept.
            SendDataBuffer[13] = (Byte)(Int32)(configurationModel.HighLimitTemperature1 * 10M);
            SendDataBuffer[14] = (Byte)((Int32)(configurationModel.HighLimitTemperature1 * 10M) >> 8);
            SendDataBuffer[15] = (Byte)(Int32)(configurationModel.LowLimitTemperature1 * 10M);
            SendDataBuffer[16] = (Byte)((Int32)(configurationModel.LowLimitTemperature1 * 10M) >> 8);
            SendDataBuffer[17] = (Byte)(Int32)(configurationModel.HighLimitTemperature2 * 10M);
            SendDataBuffer[18] = (Byte)((Int32)(configurationModel.HighLimitTemperature2 * 10M) >> 8);
            SendDataBuffer[19] = (Byte)(Int32)(configurationModel.LowLimitTemperature2 * 10M);
            SendDataBuffer[20] = (Byte)((Int32)(configurationModel.LowLimitTemperature2 * 10M) >> 8);
            SendDataBuffer[21] = (Byte)(Int32)(configurationModel.HighLimitHumidity1 * 10M);
            SendDataBuffer[22] = (Byte)((Int32)(configurationModel.HighLimitHumidity1 * 10M) >> 8);
            SendDataBuffer[23] = (Byte)(Int32)(configurationModel.LowLimitHumidity1 * 10M);
            SendDataBuffer[24] = (Byte)((Int32)(configurationModel.LowLimitHumidity1 * 10M) >> 8);
            SendDataBuffer[25] = (Byte)(Int32)(configurationModel.HighLimitHumidity2 * 10M);
            SendDataBuffer[26] = (Byte)((Int32)(configurationModel.HighLimitHumidity2 * 10M) >> 8);
            SendDataBuffer[27] = (Byte)(Int32)(configurationModel.LowLimitHumidity2 * 10M);
            SendDataBuffer[28] = (Byte)((Int32)(configurationModel.LowLimitHumidity2 * 10M) >> 8);
            //19、	Unit Flag 1 = Fahrenheit, 0 = Centigrade.  1 byte
            SendDataBuffer[30] = HIDService.BoolToByte(configurationModel.IsFahrenheit);
            //20、	Notes ,4 bytes LSB first.
            SendDataBuffer[31] = (Byte)configurationModel.Note;
            SendDataBuffer[32] = (Byte)(configurationModel.Note >> 8);
            SendDataBuffer[33] = (Byte)(configurationModel.Note >> 16);
            SendDataBuffer[34] = (Byte)(configurationModel.Note >> 24);
            //21、	Logging delay time 4 bytes eg . 60 minutes
            SendDataBuffer[35] = (Byte)configurationModel.DelayStartTime;
            SendDataBuffer[36] = (Byte)(configurationModel.DelayStartTime >> 8);
            SendDataBuffer[37] = (Byte)(configurationModel.DelayStartTime >> 16);
            SendDataBuffer[38] = (Byte)(configurationModel.DelayStartTime >> 24);
            //22、	Alarm Switch   0x00 OFF, 0x01 alarm without sound, 0x02 alarm with sound. 1byte.
            if (!configurationModel.AlarmEnbled)
                SendDataBuffer[39] = 0x00;
            else
            {
                // This is the reverse of the parse side: 2 reads back with sound enabled, 1
                // without.
                if (configurationModel.SoundAlarmEnbled)
                    SendDataBuffer[39] = 0x02;
                else
                    SendDataBuffer[39] = 0x01;
            }
            //23、	Reserved: 0xff.1 byte
            //24、	Internal alarm interval, 4 Bytes.
            SendDataBuffer[41] = (Byte)configurationModel.IntervalOfAlarm;
            SendDataBuffer[42] = (Byte)(configurationModel.IntervalOfAlarm >> 8);
            SendDataBuffer[43] = (Byte)(configurationModel.IntervalOfAlarm >> 16);
            SendDataBuffer[44] = (Byte)(configurationModel.IntervalOfAlarm >> 24);
            //25、	Alarm mode:    0x01 Consecutive , 0x02  one Time   0x00 OFF ,1byte
            SendDataBuffer[45] = (Byte)configurationModel.AlarmMode;
            //26、	Logger time zone, 1byte.
            if (configurationModel.TimeZone < 0)
            {
                // A negative zone sets bit 7 and puts the half-hour count in the low bits. For
                // example, -5.5 becomes 0x80 | 11 = 0x8B.
                SendDataBuffer[46] = 0x80;
                SendDataBuffer[46] |= (Byte)(-configurationModel.TimeZone * 2);
            }
            else
            {
                // A positive zone is sent as half hours, so 5.5 gives 11. Any part below a half
                // hour is truncated by the cast.
                SendDataBuffer[46] = (Byte)(configurationModel.TimeZone * 2);
            }
            //27、	Whether stop function enabled  0x00 = Stop function enabled, 0x01 = Stop function disabled
            SendDataBuffer[47] = HIDService.BoolToByte(configurationModel.IsDisableStopFunction);
            //28、	Enable Marking Events, 1 Enable Marking, 0 Disable Marking   1byte
            SendDataBuffer[48] = HIDService.BoolToByte(configurationModel.IsMarkEventEnabled);
            // RecordMode
            if (configurationModel.RecordMode == RecordMode.Continuous_FIFO)
                SendDataBuffer[49] = 0x01;
            else
                SendDataBuffer[49] = 0x00;
            // IsExternalSensorEnabled
            SendDataBuffer[50] = HIDService.BoolToByte(configurationModel.IsExternalSensorEnabled);
            // IsDisplayDuration
            SendDataBuffer[51] = HIDService.BoolToByte(configurationModel.IsDisplayDuration);
            //31、	Stop tag 0x55
            SendDataBuffer[60] = HIDService.STOP_TAG;
            //32、	CHECK code(5 up .. 30 down  the Exclusive or)
            SendDataBuffer[59] = HIDService.Check_code_caculate(SendDataBuffer, 59);
            SendDataPackage();
        }
        public void GetRemark() 
        {
            if (!CheckHIDDeviceFirst())
                return;
            SendDataBuffer[0] = HIDService.START_TAG;
            SendDataBuffer[1] = HIDService.GET_REMARK_TAG;
            SendDataBuffer[2] = HIDService.Check_code_caculate(SendDataBuffer, 2);
            SendDataBuffer[3] = HIDService.STOP_TAG;
            SendDataPackage();
        }
        public void SetRemark(String remark) 
        {
            if (!CheckHIDDeviceFirst())
                return;

            byte[] byteArr = Encoding.ASCII.GetBytes(remark);
            // An empty remark returns without sending anything and without any event.
            if (byteArr.Length == 0)
                return;
            //1	Start tag 0xAA,1 byte.
            //2	Command Code:0x06, 1 byte.
            //3	Reserved 0xff, 4 bytes.
            //4	Reserved 0xff, 1 byte.
            //5	Remark length,  0 - 50. 
            //-----------------------------------
            //6	Remark. 
            //Payload must be less than 64 bytes,
            //NackID(0x00),command code(0x06),3 reserver bytes need to occupy 5 bytes,
            //so payload bytes number must be not greater than (64-5)=59. 
            //Here, we use 50 for remark sting bytes, so (5 + 50) = 55. 
            //So remark must be less than 50.
            //With extra '\0' character appended to the string, 
            //when we received remark information from the device, 
            //'\0' can be used to cut the string.
            //7	CHECK code(1 up .. 6 down  the Exclusive or)
            //8	Stop tag 0x55
            int size;
            // At most 50 bytes are sent; a longer remark is cut to its first 50.
            if (byteArr.Length >= 50)
                size = 50;
            else
                size = byteArr.Length;
            SendDataBuffer[0] = HIDService.START_TAG;
            SendDataBuffer[1] = HIDService.SET_REMARK_TAG;
            // Bytes 7..56 are first filled with ASCII spaces, so a shorter remark is padded to 50.
            // A 5-byte remark, for example, leaves 45 spaces.
            for (int i = 7; i < 57; i++)
                SendDataBuffer[i] = 0x20;
            for (int i = 0; i < size; i++)
                SendDataBuffer[i + 7] = byteArr[i];
            // The stop tag at 58 may be written before the check code, because the code covers
            // only bytes 0..56.
            SendDataBuffer[58] = HIDService.STOP_TAG;
            SendDataBuffer[57] = HIDService.Check_code_caculate(SendDataBuffer, 57);
            SendDataPackage();
        }
        public void GetData(int offset, int size)
        {
            if(!CheckHIDDeviceFirst())
                return;
            SendDataBuffer[0] = HIDService.START_TAG;
            SendDataBuffer[1] = HIDService.GET_DATA_TAG;
            SendDataBuffer[2] = 0x00;
            // The offset is sent most significant byte first, the reverse of the reply's record
            // offsets. For example, 300 becomes 0x00,0x00,0x01,0x2C.
            SendDataBuffer[3] = (Byte)(offset >> 24);
            SendDataBuffer[4] = (Byte)(offset >> 16);
            SendDataBuffer[5] = (Byte)(offset >> 8);
            SendDataBuffer[6] = (Byte)offset;
            // Only the low 8 bits of size are sent, so 256 becomes 0.
            SendDataBuffer[7] = (Byte)size;
            SendDataBuffer[8] = HIDService.Check_code_caculate(SendDataBuffer, 8);
            SendDataBuffer[9] = HIDService.STOP_TAG;
            SendDataPackage();
        }
        public void ClearData()
        {
            if (!CheckHIDDeviceFirst())
                return;
            SendDataBuffer[0] = HIDService.START_TAG;
            SendDataBuffer[1] = HIDService.CLEAR_DATA_TAG;
            // Uses the same four-byte layout; a valid clear reply raises no event.
            SendDataBuffer[2] = HIDService.Check_code_caculate(SendDataBuffer, 2);
            SendDataBuffer[3] = HIDService.STOP_TAG;
            SendDataPackage();
        }
        public void ModifyData(int offset, DataModel data)
        {
            if(!CheckHIDDeviceFirst())
                return;
            SendDataBuffer[0] = HIDService.START_TAG;
            SendDataBuffer[1] = HIDService.MODIFY_DATA_TAG;
            SendDataBuffer[2] = 0x00;
            // The offset goes most significant byte first, as in GetData, and the values as signed
            // 16-bit tenths, least significant byte first, as SetConfiguration sends the limits.
            SendDataBuffer[3] = (Byte)(offset >> 24);
            SendDataBuffer[4] = (Byte)(offset >> 16);
            SendDataBuffer[5] = (Byte)(offset >> 8);
            SendDataBuffer[6] = (Byte)offset;
            // For example, a Data1 of 23.5 becomes 235 and is written as 0xEB,0x00.
            SendDataBuffer[7] = (Byte)(Int32)(data.Data1 * 10M);
            SendDataBuffer[8] = (Byte)((Int32)(data.Data1 * 10M) >> 8);
            SendDataBuffer[9] = (Byte)(Int32)(data.Data2 * 10M);
            SendDataBuffer[10] = (Byte)((Int32)(data.Data2 * 10M) >> 8);
            // The check code at 11 covers bytes 0..10.
            SendDataBuffer[11] = HIDService.Check_code_caculate(SendDataBuffer, 11);
            // The stop tag goes at 12. ParseDataPackage raises no event for the reply to this
            // command.
            SendDataBuffer[12] = HIDService.STOP_TAG;
            SendDataPackage();
        }
        public void StopRecording()
        {
            if (!CheckHIDDeviceFirst())
                return;
            SendDataBuffer[0] = HIDService.START_TAG;
            SendDataBuffer[1] = HIDService.STOP_RECORDING_TAG;
            // The reply is a bare acknowledgement checked at 3 and reported through
            // OnReplyOnCommandArrived.
            SendDataBuffer[2] = HIDService.Check_code_caculate(SendDataBuffer, 2);
            SendDataBuffer[3] = HIDService.STOP_TAG;
            SendDataPackage();
        }
        /// <summary>
        /// Send GetDeviceStatus command to the device
        /// </summary>
        public void GetDeviceStatus()
        {
            if (!CheckHIDDeviceFirst())
                return;
            SendDataBuffer[0] = HIDService.START_TAG;
            SendDataBuffer[1] = HIDService.GET_DEVICE_STATUS_TAG;
            // The reply is decoded in the GET_DEVICE_STATUS_TAG case and raised through
            // OnDeviceStatusArrived.
            SendDataBuffer[2] = HIDService.Check_code_caculate(SendDataBuffer, 2);
            SendDataBuffer[3] = HIDService.STOP_TAG;
            SendDataPackage();
        }
        #endregion
        public void FlushDevice()
        {
            // Only re-runs the port's presence check. A change of presence is seen only through
            // the specified-device handlers.
            _usbHidPort.CheckDevicePresent();
            return;
        }
    }
}
