/*
 * Exchanges framed byte packets with a data logger over the serial port that SerialPortClass
 * finds, one request and one reply per call, and turns replies into model objects or builds
 * requests from them. GetTargetDevice must run first: it sets the shared ComDevice, and every
 * command method returns an empty model, false or null while that is null. Each command builds a
 * request framed by START_TAG and STOP_TAG with an XOR check code from Check_code_caculate, and
 * opens the port, sends, and closes it again. Each reply is accepted only if
 * Check_Received_package passes. The private helpers then decode dates, signed tenths and flags at
 * fixed byte positions. CheckConfiguration and CheckDeviceInformation are separate range checks
 * that the send methods do not call.
 */
using UsbLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ValriVia
{
    class CDCService : ICDCService 
    {
# region Constant

        /// <summary>
        /// Passed as the last argument of every SendCommand call in this class.
        /// </summary>
        public const int RECEIVE_OVER_TIMR_IN_MILLISECOND = 5;
        /// <summary>
        /// Requests start with START_TAG and end with STOP_TAG. Check_Received_package expects
        /// replies the other way round: 0x55 in byte 0 and 0xAA right after the check code.
        /// </summary>
        public const byte START_TAG = 0xAA;
        public const byte STOP_TAG = 0x55;
        public const byte RESERVED_TAG = 0xFF;
        /// <summary>
        /// Command codes 0 to 11 go into byte 1 of a request, and Check_Received_package requires
        /// the same code in byte 1 of the reply.
        /// </summary>
        public const byte GET_DEVICE_STATUS_TAG = 0;
        public const byte GET_DEVICE_INFORMATION_TAG = 1;
        public const byte GET_CONFIGURATION_TAG = 2;
        public const byte GET_REMARK_TAG = 3;
        public const byte GET_RUNNING_INFORMATION_TAG = 4;
        public const byte SET_CONFIGURATION_TAG = 5;
        public const byte SET_REMARK_TAG = 6;
        public const byte SET_DEVICE_INFORMATION_TAG = 7;
        public const byte GET_DATA_TAG = 8;
        public const byte CLEAR_DATA_TAG = 9;
        public const byte MODIFY_DATA_TAG = 10;
        public const byte STOP_RECORDING_TAG = 11;
        /// <summary>
        /// Flag values on the wire. BoolToByte writes these two, and ByteToBool reads only exactly
        /// 1 as true, so a reply byte of 2 or 0xFF reads as false.
        /// </summary>
        public const byte POSSITIVE = 1;
        public const byte NEGATIVE = 0;
# endregion

        /// <summary>
        /// Null means no logger was found. Only GetTargetDevice sets it. Each command method opens
        /// it, does one exchange and closes it, so no port stays open between calls.
        /// </summary>
        private SerialPortClass ComDevice;

        public CDCService()
        { }

        /// <summary>
        /// Keeps the current port while its name is still in the list of found devices, and
        /// otherwise switches to the first one found. With an empty list it clears ComDevice and
        /// returns false, which makes every later command fail until a device is found again.
        /// </summary>
        public bool GetTargetDevice()
        {
            List<string> list = SerialPortClass.GetTargetDevice();
            if(list.Count > 0){
                if(ComDevice == null){
                    ComDevice = new SerialPortClass(list[0]);
                }
                else{
                    if(!list.Contains(ComDevice.PortName)){
                        ComDevice = new SerialPortClass(list[0]);
                    }
                }
            }
            else
            {
                ComDevice = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// ProgressRate is reply byte 3. It stays 0 when there is no device or the reply is
        /// rejected. With size 4 the accepted reply is 0x55, 9, 0, rate, check code, 0xAA.
        /// </summary>
        public bool ClearData(out byte ProgressRate){
            ProgressRate = 0;
            if(ComDevice == null){
                return false;
            }
            ComDevice.openPort();
            // For any four-byte request the check code is XOR over bytes 2 up to 1, which is an
            // empty range. It is therefore 0, and byte 2 stays 0.
            byte[] pkg = { START_TAG, CLEAR_DATA_TAG, 0, STOP_TAG };
            byte[] ReceiveBytes = new byte[10];
            pkg[2] = Check_code_caculate(pkg, pkg.Length - 2);
            ComDevice.SendCommand(pkg, ref ReceiveBytes, RECEIVE_OVER_TIMR_IN_MILLISECOND);
            ComDevice.closePort();
            if (Check_Received_package(ReceiveBytes, CLEAR_DATA_TAG, 4))
            {
                ProgressRate = ReceiveBytes[3];
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Returns a new ConfigurationModel in every case. When there is no device or the reply is
        /// rejected, nothing from the device is written into it.
        /// </summary>
        public ConfigurationModel GetConfiguration(){
            ConfigurationModel model = new ConfigurationModel();

            // Check device exsist or not
            if (ComDevice == null){
                return model;
            }
            ComDevice.openPort();

            // Prepare package
            byte[] pkg = { START_TAG, GET_CONFIGURATION_TAG, 0, STOP_TAG };
            // The reply has payload in bytes 3..58, its check code at 59 and 0xAA at 60, so it
            // needs at least 61 bytes of the 64 allocated.
            byte[] ReceiveBytes = new byte[64];
            pkg[2] = Check_code_caculate(pkg, pkg.Length - 2);
            ComDevice.SendCommand(pkg, ref ReceiveBytes, RECEIVE_OVER_TIMR_IN_MILLISECOND);
            ComDevice.closePort();

            if (Check_Received_package(ReceiveBytes, GET_CONFIGURATION_TAG, 59))
            {
                model.IsValid                    = ByteToBool(ReceiveBytes, 3);
                // Unlike the 32-bit fields below, the section number is high byte first: 0x01,
                // 0x02 gives 258.
                model.SectionNumber              = ReceiveBytes[4] << 8 | ReceiveBytes[5];
                model.ConfigurationStatus        = (ConfigStatus)ReceiveBytes[6];
                model.ConfiguratedTime           = GetDateTimeFromPacket(ReceiveBytes, 7);
                // Each limit is a signed 16-bit count of tenths, low byte first: 0x2C, 0x01 is
                // 300, which is 30.0, and 0x9C, 0xFF is -100, which is -10.0.
                model.HighLimitTemperature1      = ConvertByteToDecimal(ReceiveBytes, 13);
                model.LowLimitTemperature1       = ConvertByteToDecimal(ReceiveBytes, 15);
                // hide
                if (model.HighLimitTemperature1 == model.LowLimitTemperature1){
                    // This runs only when a pair reads back equal, so a distinct pair passes
                    // through unchanged. CheckConfiguration rejects 2313 as a limit, so such a
                    // model must be edited before it passes that check.
                    model.HighLimitTemperature1  = 2313M;
                    model.LowLimitTemperature1   = 2313M;
                }

                model.HighLimitTemperature2      = ConvertByteToDecimal(ReceiveBytes, 17);
                model.LowLimitTemperature2       = ConvertByteToDecimal(ReceiveBytes, 19);
                // hide
                if (model.HighLimitTemperature2 == model.LowLimitTemperature2){
                    model.HighLimitTemperature2  = 2313M;
                    model.LowLimitTemperature2   = 2313M;
                }

                model.HighLimitHumidity1         = ConvertByteToDecimal(ReceiveBytes, 21);
                model.LowLimitHumidity1          = ConvertByteToDecimal(ReceiveBytes, 23);
                // hide
                if (model.HighLimitHumidity1 == model.LowLimitHumidity1){
                    model.HighLimitHumidity1     = 2313M;
                    model.LowLimitHumidity1      = 2313M;
                }

                model.HighLimitHumidity2         = ConvertByteToDecimal(ReceiveBytes, 25);
                model.LowLimitHumidity2          = ConvertByteToDecimal(ReceiveBytes, 27);
                // hide
                if (model.HighLimitHumidity2 == model.LowLimitHumidity2){
                    model.HighLimitHumidity2     = 2313M;
                    model.LowLimitHumidity2      = 2313M;
                }

                model.IsFahrenheit               = ByteToBool(ReceiveBytes, 30);
                // Note, DelayStartTime and IntervalOfAlarm are 32-bit and low byte first: 0x0A, 0,
                // 0, 0 gives 10. Bytes 29 and 40 are not read.
                model.Note                       = ReceiveBytes[31] | ReceiveBytes[32] << 8 | ReceiveBytes[33] << 16 | ReceiveBytes[34] << 24;
                model.DelayStartTime             = ReceiveBytes[35] | ReceiveBytes[36] << 8 | ReceiveBytes[37] << 16 | ReceiveBytes[38] << 24;
                // SetConfiguration writes 0 for off, 1 for flash only and 2 for flash and sound.
                // Reading 0 gives AlarmEnbled false and SoundAlarmEnbled true, but
                // SetConfiguration tests AlarmEnbled first, so writing such a model back still
                // sends 0.
                model.AlarmEnbled                = ReceiveBytes[39] != 0;
                model.SoundAlarmEnbled           = ReceiveBytes[39] != 1;
                model.IntervalOfAlarm            = ReceiveBytes[41] | ReceiveBytes[42] << 8 | ReceiveBytes[43] << 16 | ReceiveBytes[44] << 24;
                model.AlarmMode                  = (AlarmMode)ReceiveBytes[45];
                // Bit 7 is the sign and the low 7 bits count half hours, as SetConfiguration
                // writes it.
                if ((ReceiveBytes[46] & 0x80) == 0x80)
                    model.TimeZone               = -(double)(ReceiveBytes[46] & 0x7F) / 2;
                else
                    model.TimeZone               = (double)ReceiveBytes[46] / 2;
                // These flags go through ByteToBool, so only a byte of exactly 1 sets them.
                model.IsDisableStopFunction      = ByteToBool(ReceiveBytes, 47);
                model.IsMarkEventEnabled         = ByteToBool(ReceiveBytes, 48);
                // Any nonzero byte reads as Continuous_FIFO. SetConfiguration writes 1 for that
                // mode and 0 for any other mode.
                if (ReceiveBytes[49] == 0)
                    model.RecordMode                 = RecordMode.Stop_Recording;
                else
                    model.RecordMode                 = RecordMode.Continuous_FIFO;
                model.IsExternalSensorEnabled    = ByteToBool(ReceiveBytes, 50);
            }

            return model;
        }

        /// <summary>
        /// The request carries offset high byte first in bytes 3..6 and only the low 8 bits of size
        /// in byte 7, so a size of 300 is sent as 44. Returns an empty list when there is no device
        /// or the reply is rejected.
        /// </summary>
        public List<DataModel> GetData(int offset, int size){
            List<DataModel> list = new List<DataModel>();

            // Check device exsist or not
            if (ComDevice == null)
            {
                return list;
            }
            ComDevice.openPort();

            // Prepare package
            byte[] pkg = { START_TAG, GET_DATA_TAG, 0, (byte)(offset >> 24), (byte)(offset >> 16), (byte)(offset >> 8), (byte)(offset), (byte)(size), 0, STOP_TAG };
            byte[] ReceiveBytes = new byte[64];
            // XOR of request bytes 2..7. For offset 256 and size 10 these are 0, 0, 0, 1, 0, 10,
            // so the check code is 1 ^ 10 = 11.
            pkg[8] = Check_code_caculate(pkg, pkg.Length - 2);
            ComDevice.SendCommand(pkg, ref ReceiveBytes, RECEIVE_OVER_TIMR_IN_MILLISECOND);
            ComDevice.closePort();

            // The check code sits at byte 60, after the count in byte 59, and 0xAA at 61.
            if (Check_Received_package(ReceiveBytes, GET_DATA_TAG, 60))
            {
                // Byte 59 of the reply holds the record count. Bytes 3..6 hold the first record's
                // offset, and record i's is i more. Record i is four bytes from 7 + i*4: Data1,
                // then Data2.
                for (int i = 0; i < ReceiveBytes[59]; i++){
                    // For example, if the first offset is 100 and the count is 2, record 100 reads
                    // its values from bytes 7..8 and 9..10, and record 101 from bytes 11..12 and
                    // 13..14.
                    list.Add(new DataModel((ReceiveBytes[3] | ReceiveBytes[4] << 8 | ReceiveBytes[5] << 16 | ReceiveBytes[6] << 24) + i, ConvertByteToDecimal(ReceiveBytes, 7 + i*4), ConvertByteToDecimal(ReceiveBytes, 9 + i*4)));
                }
            }

            return list;
        }

        /// <summary>
        /// Returns a new model that is filled only when the reply passes Check_Received_package
        /// with its check code at byte 34 and 0xAA at 35. Byte 5 of the reply is not read.
        /// </summary>
        public DeviceInformationModel GetDeviceInformation(){
            DeviceInformationModel model = new DeviceInformationModel();

            // Check device exsist or not
            if (ComDevice == null)
            {
                return model;
            }
            ComDevice.openPort();

            // Prepare package
            byte[] pkg = { START_TAG, GET_DEVICE_INFORMATION_TAG, 0, STOP_TAG };
            byte[] ReceiveBytes = new byte[40];
            pkg[2] = Check_code_caculate(pkg, pkg.Length - 2);
            ComDevice.SendCommand(pkg, ref ReceiveBytes, RECEIVE_OVER_TIMR_IN_MILLISECOND);
            ComDevice.closePort();

            if (Check_Received_package(ReceiveBytes, GET_DEVICE_INFORMATION_TAG, 34))
            {
                model.IsValid                        = ByteToBool(ReceiveBytes, 3);
                model.IsTestMode                     = ByteToBool(ReceiveBytes, 4);
                // Only 1 maps to T1XD_EMR00, as SetDeviceInformation writes it. Any other value
                // maps to TH1XD_EMR00.
                if (ReceiveBytes[6] == 1)
                {
                    model.DeviceType                 = DeviceType.T1XD_EMR00;
                }
                else
                {
                    model.DeviceType                 = DeviceType.TH1XD_EMR00;
                }
                model.ManufactureDateTime            = GetDateTimeFromPacket(ReceiveBytes, 7);
                // Text fields are ASCII, and every NUL is removed, not only trailing ones: "V1.2"
                // followed by two NULs becomes "V1.2".
                model.FirmwareVersion                = Encoding.ASCII.GetString(ReceiveBytes.Skip(13).Take(6).ToArray()).Replace("\0", "");
                model.Calibration1                   = ReceiveBytes[19]; // temperature channel 1
                model.Calibration2                   = ReceiveBytes[20]; // temperature channel 1
                model.Calibration3                   = ReceiveBytes[21]; // temperature channel 2
                model.Calibration4                   = ReceiveBytes[22]; // temperature channel 2
                model.Calibration5                   = ReceiveBytes[23]; // humidity channel 1
                model.Calibration6                   = ReceiveBytes[24]; // humidity channel 2
                // Seven bytes at 25..31, the same field that SetDeviceInformation fills.
                model.SerialNumber                   = Encoding.ASCII.GetString(ReceiveBytes.Skip(25).Take(7).ToArray()).Replace("\0", "");
            }
            return model;
        }

        /// <summary>
        /// Returns a new model that is filled only when the reply passes the checks, with its check
        /// code at byte 39 and 0xAA at 40.
        /// </summary>
        public DeviceStatusModel GetDeviceStatus()
        {
            DeviceStatusModel model = new DeviceStatusModel();

            // Check device exsist or not
            if (ComDevice == null)
            {
                return model;
            }
            ComDevice.openPort();

            // Prepare package
            byte[] pkg = { START_TAG, GET_DEVICE_STATUS_TAG, 0, STOP_TAG };
            byte[] ReceiveBytes = new byte[50];
            pkg[2] = Check_code_caculate(pkg, pkg.Length - 2);
            ComDevice.SendCommand(pkg, ref ReceiveBytes, RECEIVE_OVER_TIMR_IN_MILLISECOND);
            ComDevice.closePort();

            if (Check_Received_package(ReceiveBytes, GET_DEVICE_STATUS_TAG, 39))
            {
                model.IsValid                    = ByteToBool(ReceiveBytes, 3);
                model.DeviceStatus               = (DeviceStatus)ReceiveBytes[4];
                // Any nonzero byte counts as alarming here, whereas IsValid goes through
                // ByteToBool and needs exactly 1.
                model.IsAlarming                 = ReceiveBytes[5] != 0;
                model.Battery                    = ReceiveBytes[6];
                model.DeviceDateTimeNow          = GetDateTimeFromPacket(ReceiveBytes, 7);
                // Unlike the other text fields, NULs are kept, so a valid reply always gives a
                // 20-character alias including any padding.
                model.Alias                      = Encoding.ASCII.GetString(ReceiveBytes.Skip(13).Take(20).ToArray());
                // MaxOffset is 32-bit and low byte first, from bytes 33..36.
                model.MaxOffset                  = ReceiveBytes[33] | ReceiveBytes[34] << 8 | ReceiveBytes[35] << 16 | ReceiveBytes[36] << 24;
            }

            return model;
        }

        /// <summary>
        /// Returns null both when there is no device and when the reply is rejected. The text read
        /// is the 50 bytes at 7..56.
        /// </summary>
        public string GetRemark()
        {
            // Check device exsist or not
            if (ComDevice == null)
            {
                return null;
            }
            ComDevice.openPort();

            // Prepare package
            byte[] pkg = { START_TAG, GET_REMARK_TAG, 0, STOP_TAG };
            byte[] ReceiveBytes = new byte[64];
            pkg[2] = Check_code_caculate(pkg, pkg.Length - 2);
            ComDevice.SendCommand(pkg, ref ReceiveBytes, RECEIVE_OVER_TIMR_IN_MILLISECOND);
            ComDevice.closePort();

            if (Check_Received_package(ReceiveBytes, GET_REMARK_TAG, 57))
            {
                // Bytes 3..6 are not read. Only NULs are stripped, so the space padding that
                // SetRemark writes comes back as trailing spaces.
                return Encoding.ASCII.GetString(ReceiveBytes.Skip(7).Take(50).ToArray()).Replace("\0", "");
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a new model that is filled only from a reply with its check code at byte 51 and
        /// 0xAA at 52.
        /// </summary>
        public RunningInformationModel GetRunningInformation()
        {
            RunningInformationModel model = new RunningInformationModel();

            // Check device exsist or not
            if (ComDevice == null){
                return model;
            }
            ComDevice.openPort();

            // Prepare package
            byte[] pkg = { START_TAG, GET_RUNNING_INFORMATION_TAG, 0, STOP_TAG };
            byte[] ReceiveBytes = new byte[54];
            pkg[2] = Check_code_caculate(pkg, pkg.Length - 2);
            ComDevice.SendCommand(pkg, ref ReceiveBytes, RECEIVE_OVER_TIMR_IN_MILLISECOND);
            ComDevice.closePort();

            if (Check_Received_package(ReceiveBytes, GET_RUNNING_INFORMATION_TAG, 51))
            {
                // Byte 3 is a bit mask: 0x05 sets the internal and external temperature alarms and
                // leaves the humidity alarm false.
                model.IsInternalTemperatureAlarmed    = (ReceiveBytes[3] & 0x01) == 0x01;
                model.IsInternalHumidityAlarmed       = (ReceiveBytes[3] & 0x02) == 0x02;
                model.IsExternalTemperatureAlarmed    = (ReceiveBytes[3] & 0x04) == 0x04;
                // Bytes 4..6 are not read, and StopRunningTime is not set by this method.
                model.StartRunningTime                = GetDateTimeFromPacket(ReceiveBytes, 7);
                model.Offset1                         = ReceiveBytes[13] | ReceiveBytes[14] << 8 | ReceiveBytes[15] << 16 | ReceiveBytes[16] << 24;
                model.Offset2                         = ReceiveBytes[17] | ReceiveBytes[18] << 8 | ReceiveBytes[19] << 16 | ReceiveBytes[20] << 24;

                model.MaxTemperature1                 = ConvertByteToDecimal(ReceiveBytes, 21);
                model.MinTemperature1                 = ConvertByteToDecimal(ReceiveBytes, 23);
                model.AverageTemperature1             = ConvertByteToDecimal(ReceiveBytes, 25);
                model.MKT1                            = ConvertByteToDecimal(ReceiveBytes, 27);
                model.MaxTemperature2                 = ConvertByteToDecimal(ReceiveBytes, 29);
                model.MinTemperature2                 = ConvertByteToDecimal(ReceiveBytes, 31);
                model.AverageTemperature2             = ConvertByteToDecimal(ReceiveBytes, 33);
                model.MKT2                            = ConvertByteToDecimal(ReceiveBytes, 35);

                model.MaxHumidity1                    = ConvertByteToDecimal(ReceiveBytes, 37);
                model.MinHumidity1                    = ConvertByteToDecimal(ReceiveBytes, 39);
                model.AverageHumidity1                = ConvertByteToDecimal(ReceiveBytes, 41);
                model.MaxHumidity2                    = ConvertByteToDecimal(ReceiveBytes, 43);
                model.MinHumidity2                    = ConvertByteToDecimal(ReceiveBytes, 45);
                model.AverageHumidity2                = ConvertByteToDecimal(ReceiveBytes, 47);

                // This field is 16-bit and high byte first, so its range is 0..65535: 0x01, 0x2C
                // gives 300.
                model.RemainingDelayTime              = ReceiveBytes[49] << 8 | ReceiveBytes[50];
            }

            return model;
        }

        /// <summary>
        /// The offset is sent high byte first, as in GetData, and the values as signed tenths, low
        /// byte first, as in SetConfiguration. The logger refuses it while recording.
        /// </summary>
        public bool ModifyData(int offset, DataModel data){
            // Check device exsist or not
            if (ComDevice == null)
            {
                return false;
            }
            ComDevice.openPort();

            // Values are cast to tenths with truncation toward zero. 23.47 becomes 234, sent as
            // 0xEA, 0x00, and -5.0 becomes -50, sent as 0xCE, 0xFF. Only the low 16 bits are sent.
            int data1 = (int)(data.Data1 * 10);
            int data2 = (int)(data.Data2 * 10);
            byte[] pkg = { START_TAG, MODIFY_DATA_TAG, 0, (byte)(offset >> 24), (byte)(offset >> 16), (byte)(offset >> 8), (byte)(offset), (byte)data1, (byte)(data1 >> 8), (byte)data2, (byte)(data2 >> 8), 0, STOP_TAG };
            byte[] ReceiveBytes = new byte[8];
            // XOR over request bytes 2..10, covering the offset and both values.
            pkg[11] = Check_code_caculate(pkg, pkg.Length - 2);
            ComDevice.SendCommand(pkg, ref ReceiveBytes, RECEIVE_OVER_TIMR_IN_MILLISECOND);
            ComDevice.closePort();

            // With size 3 the accepted reply is 0x55, 10, 0, check code, 0xAA, with no payload.
            return Check_Received_package(ReceiveBytes, MODIFY_DATA_TAG, 3);
        }

        /// <summary>
        /// Sends the model's values without range checks; CheckConfiguration is a separate call.
        /// Returns false for a null model or a missing device before opening the port.
        /// </summary>
        public bool SetConfiguration(ConfigurationModel configurationModel){
            // Check device exsist or not
            if (ComDevice == null || configurationModel == null){
                return false;
            }
            ComDevice.openPort();

            // Bytes that are not assigned stay 0, including 2..6, which the device fills. The date
            // in 7..12 is stored as year minus 1900, then month to second, so 2024 is sent as 124.
            byte[] pkg = new byte[61];
            byte[] ReceiveBytes = new byte[8];

            // Modify value into the package need to send
            pkg[0] = START_TAG;
            pkg[1] = SET_CONFIGURATION_TAG;
            // pkg[2]  & pkg[3]  is reserved
            // pkg[4]  & pkg[5]  are section number and are auto filled by device
            // pkg[6]            is Configuration status and are auto filled by device
            pkg[7]  = (byte)(configurationModel.ConfiguratedTime.Year - 1900);
            pkg[8]  = (byte)(configurationModel.ConfiguratedTime.Month);
            pkg[9]  = (byte)(configurationModel.ConfiguratedTime.Day);
            pkg[10] = (byte)(configurationModel.ConfiguratedTime.Hour);
            pkg[11] = (byte)(configurationModel.ConfiguratedTime.Minute);
            pkg[12] = (byte)(configurationModel.ConfiguratedTime.Second);
            // Limits are sent as signed tenths, low byte first, the inverse of
            // ConvertByteToDecimal: 25.5 is 255, sent as 0xFF, 0x00, and -20 is -200, sent as
            // 0x38, 0xFF.
            pkg[13] = (byte)(int)(configurationModel.HighLimitTemperature1 * 10);
            pkg[14] = (byte)((int)(configurationModel.HighLimitTemperature1 * 10) >> 8);
            pkg[15] = (byte)(int)(configurationModel.LowLimitTemperature1 * 10);
            pkg[16] = (byte)((int)(configurationModel.LowLimitTemperature1 * 10) >> 8);
            pkg[17] = (byte)(int)(configurationModel.HighLimitTemperature2 * 10);
            pkg[18] = (byte)((int)(configurationModel.HighLimitTemperature2 * 10) >> 8);
            pkg[19] = (byte)(int)(configurationModel.LowLimitTemperature2 * 10);
            pkg[20] = (byte)((int)(configurationModel.LowLimitTemperature2 * 10) >> 8);
            pkg[21] = (byte)(int)(configurationModel.HighLimitHumidity1 * 10);
            pkg[22] = (byte)((int)(configurationModel.HighLimitHumidity1 * 10) >> 8);
            pkg[23] = (byte)(int)(configurationModel.LowLimitHumidity1 * 10);
            pkg[24] = (byte)((int)(configurationModel.LowLimitHumidity1 * 10) >> 8);
            pkg[25] = (byte)(int)(configurationModel.HighLimitHumidity2 * 10);
            pkg[26] = (byte)((int)(configurationModel.HighLimitHumidity2 * 10) >> 8);
            pkg[27] = (byte)(int)(configurationModel.LowLimitHumidity2 * 10);
            pkg[28] = (byte)((int)(configurationModel.LowLimitHumidity2 * 10) >> 8);

            // pkg[29]  is reserved
            pkg[30] = BoolToByte(configurationModel.IsFahrenheit);
            pkg[31] = (byte)(configurationModel.Note);
            pkg[32] = (byte)(configurationModel.Note >> 8);
            pkg[33] = (byte)(configurationModel.Note >> 16);
            pkg[34] = (byte)(configurationModel.Note >> 24);
            pkg[35] = (byte)(configurationModel.DelayStartTime);
            pkg[36] = (byte)(configurationModel.DelayStartTime >> 8);
            pkg[37] = (byte)(configurationModel.DelayStartTime >> 16);
            pkg[38] = (byte)(configurationModel.DelayStartTime >> 24);
            // AlarmEnbled is tested first, so SoundAlarmEnbled matters only when alarms are on.
            if (!configurationModel.AlarmEnbled)
                pkg[39] = 0;
            else if (configurationModel.SoundAlarmEnbled)
                pkg[39] = 2;                    // alarm with flash and sound
            else
                pkg[39] = 1;                    // alarm with flash only
            // pkg[40]  reserved
            pkg[41] = (byte)(configurationModel.IntervalOfAlarm);
            pkg[42] = (byte)(configurationModel.IntervalOfAlarm >> 8);
            pkg[43] = (byte)(configurationModel.IntervalOfAlarm >> 16);
            pkg[44] = (byte)(configurationModel.IntervalOfAlarm >> 24);
            pkg[45] = (byte)(configurationModel.AlarmMode);
            // Half hours with a sign bit: -5.5 is 0x80 | 11, which is 0x8B, and +8 is 16. A
            // quarter hour is truncated, so 5.75 is sent as 11, which reads back as 5.5.
            if (configurationModel.TimeZone < 0)
            {
                pkg[46] = 0x80;
                pkg[46] |= (byte)(-configurationModel.TimeZone*2);
            }
            else
            {
                pkg[46] = (byte)(configurationModel.TimeZone*2);
            }
            pkg[47] = BoolToByte(configurationModel.IsDisableStopFunction);     
            pkg[48] = BoolToByte(configurationModel.IsMarkEventEnabled);
            if (configurationModel.RecordMode == RecordMode.Continuous_FIFO)
                pkg[49] = 1;
            else
                pkg[49] = 0;
            pkg[50] = BoolToByte(configurationModel.IsExternalSensorEnabled);
            // pkg[51] ~ pkg[58] is reserved
            pkg[60] = STOP_TAG;
            // The check code covers bytes 2..58 only, so writing the stop tag at 60 first does not
            // change it.
            pkg[59] = Check_code_caculate(pkg, pkg.Length - 2);
            
            ComDevice.SendCommand(pkg, ref ReceiveBytes, RECEIVE_OVER_TIMR_IN_MILLISECOND);
            ComDevice.closePort();

            // The accepted reply is the five-byte acknowledgement: 0x55, 5, 0, check code, 0xAA.
            if (Check_Received_package(ReceiveBytes, SET_CONFIGURATION_TAG, 3))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Needs a serial number of at least 7 ASCII bytes and sends only the first 7, so extra
        /// characters are dropped. CheckDeviceInformation is stricter and requires exactly 7
        /// characters.
        /// </summary>
        public bool SetDeviceInformation(DeviceInformationModel deviceInformationModel){
            // Check device exsist or not
            if (ComDevice == null || deviceInformationModel == null)
            {
                return false;
            }
            ComDevice.openPort();

            byte[] SerialNumber = System.Text.Encoding.ASCII.GetBytes(deviceInformationModel.SerialNumber);
            // The port is already open at this point, so this early return closes it first.
            if (SerialNumber.Length < 7)
            {
                ComDevice.closePort();
                return false;
            }

            byte[] pkg = new byte[36];
            byte[] ReceiveBytes = new byte[8];

            pkg[0] = START_TAG;
            // Byte 6 is 1 only for T1XD_EMR00 and 0 otherwise, which GetDeviceInformation maps
            // back to the same types. Byte 5 and the firmware field 13..18 stay zero.
            pkg[1] = SET_DEVICE_INFORMATION_TAG;
            // pkg[2],pkg[3]  reserved
            // pkg[4]         test mode?
            pkg[4] = BoolToByte(deviceInformationModel.IsTestMode);
            // pkg[5]         reserved
            // pkg[6]         device type
            pkg[6] = (byte)(deviceInformationModel.DeviceType == DeviceType.T1XD_EMR00 ? 1 : 0);
            // pkg[7~12]           manufacture date and time
            pkg[7] = (byte)(deviceInformationModel.ManufactureDateTime.Year - 1900);
            pkg[8] = (byte)(deviceInformationModel.ManufactureDateTime.Month);
            pkg[9] = (byte)(deviceInformationModel.ManufactureDateTime.Day);
            pkg[10] = (byte)(deviceInformationModel.ManufactureDateTime.Hour);
            pkg[11] = (byte)(deviceInformationModel.ManufactureDateTime.Minute);
            pkg[12] = (byte)(deviceInformationModel.ManufactureDateTime.Second);
            // pkg[13~18]     Firmware Version reserved
            pkg[19] = deviceInformationModel.Calibration1;
            pkg[20] = deviceInformationModel.Calibration2;
            pkg[21] = deviceInformationModel.Calibration3;
            pkg[22] = deviceInformationModel.Calibration4;
            pkg[23] = deviceInformationModel.Calibration5;
            pkg[24] = deviceInformationModel.Calibration6;

            // fill all zero into Serial Number
            for (int i = 0; i < 7; i++)
                pkg[25 + i] = 0;
            // Copy serial number into SN filed
            for (int i = 0; i < 7; i++)
                pkg[25 + i] = (SerialNumber[i]);

            pkg[35] = STOP_TAG;
            // XOR over bytes 2..33, with the serial number already in 25..31.
            pkg[34] = Check_code_caculate(pkg, pkg.Length - 2);

            ComDevice.SendCommand(pkg, ref ReceiveBytes, RECEIVE_OVER_TIMR_IN_MILLISECOND);
            ComDevice.closePort();

            if (Check_Received_package(ReceiveBytes, SET_DEVICE_INFORMATION_TAG, 3))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sends up to 50 ASCII bytes of remark. A null or empty remark returns false, and a longer
        /// one is cut to its first 50 bytes.
        /// </summary>
        public bool SetRemark(string remark){
            // Check device exsist or not
            if (ComDevice == null || remark == null)
            {
                return false;
            }
            ComDevice.openPort();

            byte[] RemarkByteArray = Encoding.ASCII.GetBytes(remark);
            if(RemarkByteArray.Length == 0)
            {
                // The port was opened before the length check, so it is closed before returning.
                ComDevice.closePort();
                return false;
            }

            int size;
            if(RemarkByteArray.Length >= 50)
                size = 50;
            else
                size = RemarkByteArray.Length;

            byte[] pkg = new byte[59];
            byte[] ReceiveBytes = new byte[8];

            // Modify value into the package need to send
            pkg[0] = START_TAG;
            pkg[1] = SET_REMARK_TAG;
            // Bytes 7..56 are first filled with spaces, and then the remark overwrites the start:
            // "ABC" is sent as A, B, C followed by 47 spaces. Bytes 2..6 stay 0.
            for(int i = 7; i <57; i++)
                pkg[i] = 0x20;
            // Fill the remark
            for(int i = 0; i < size; i++)
                pkg[i+7] = RemarkByteArray[i];
            pkg[58] = STOP_TAG;
            // XOR over bytes 2..56, the zero bytes and the padded remark.
            pkg[57] = Check_code_caculate(pkg, pkg.Length - 2);

            ComDevice.SendCommand(pkg, ref ReceiveBytes, RECEIVE_OVER_TIMR_IN_MILLISECOND);
            ComDevice.closePort();

            if (Check_Received_package(ReceiveBytes, SET_REMARK_TAG, 3))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the same four-byte request form as ClearData, but expects a five-byte
        /// acknowledgement with no payload.
        /// </summary>
        public bool StopRecording(){
            // Check device exsist or not
            if (ComDevice == null)
            {
                return false;
            }
            ComDevice.openPort();

            byte[] pkg = { START_TAG, STOP_RECORDING_TAG,  0, STOP_TAG };
            byte[] ReceiveBytes = new byte[10];
            pkg[2] = Check_code_caculate(pkg, pkg.Length - 2);
            ComDevice.SendCommand(pkg, ref ReceiveBytes, RECEIVE_OVER_TIMR_IN_MILLISECOND);
            ComDevice.closePort();
            if (Check_Received_package(ReceiveBytes, STOP_RECORDING_TAG, 3))
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        #region Private Method

        /// <summary>
        /// XOR of data[2] through data[size - 1]; the leading tag and the command code are left
        /// out. With size 2 or less the loop does not run and the result is 0. Building requests
        /// and checking replies both use it, always with size equal to the check code's index.
        /// </summary>
        private static byte Check_code_caculate(byte[] data, int size)
        {
            byte CheckCode = 0;
            for (int i = 2; i < size; i++)
                CheckCode ^= data[i];
            return CheckCode;
        }

        /// <summary>
        /// size is the index of the reply's check code. The expected layout is 0x55, type, 0,
        /// payload in bytes 3..size-1, check code at size, then 0xAA. The checks run in order, and
        /// the first mismatch returns false.
        /// </summary>
        private static bool Check_Received_package(byte[] data, byte type, int size)
        {
            /// Check the size of the input data includs Check_code & stop_tag are right or not.
            /// If not return fales
            if(data.Length < (size + 1))
                return false;

            // check check_code of the package is equal to our calculat value or not.
            // if not, return fales
            if(data[size] != Check_code_caculate(data, size))
                return false;

            // Check STOP TAG is correct or not
            if(data[0] != STOP_TAG)
                return false;

            // Check head tag is corrct or not
            if(data[size + 1] != START_TAG)
                return false;

            // check pkg type is correct or not
            if(data[1] != type)
                return false;

            // check reserver reach is zero or not
            if(data[2] != 0)
                return false;

            return true;
        }

        /// <summary>
        /// Get DateTime from current byte[] in order.
        /// if date and time are incorrect format, 
        /// return DateTime.Now instead.
        /// </summary>
        /// <param name="data">package</param>
        /// <param name="offset">offset</param>
        /// <returns>DateTime</returns>
        private static DateTime GetDateTimeFromPacket(byte[] data, int offset)
        {
            DateTime dt = DateTime.Now;

            try
            {
                // The first byte holds the year minus 1900, so only years 1900..2155 can be
                // stored. An impossible value such as month 13 throws ArgumentOutOfRangeException,
                // which is caught, leaving the current time, so callers cannot tell a bad date
                // from a real one.
                dt = new DateTime(data[offset] + 1900, data[offset + 1], data[offset + 2], 
                    data[offset + 3], data[offset + 4], data[offset + 5]);
            }
            catch (Exception)
            {
            }

            return dt;
        }

        /// <summary>
        /// Convert byte array to decimal
        /// </summary>
        /// <param name="data">byte[]</param>
        /// <param name="offset">offset</param>
        /// <returns>decimal value</returns>
        private static decimal ConvertByteToDecimal(byte[] data, int offset)
        {
            // Low byte first, read as a signed 16-bit count of tenths: 0x2C, 0x01 is 300, which is
            // 30.0, and 0x9C, 0xFF is -100, which is -10.0.
            short tenths = (short)((data[offset + 1] << 8) + data[offset]);
            return Convert.ToDecimal((float)(tenths) / 10);
        }

        /// <summary>
        /// Only exactly 1 is true. 0, 2 and 0xFF all give false.
        /// </summary>
        private static bool ByteToBool(byte[] data, int offset){
            if (data[offset] == POSSITIVE)
                return true;
            else
                return false;
        }

        private static byte BoolToByte(bool b){
            if (b)
                return POSSITIVE;
            else
                return NEGATIVE;
        }

        #endregion

        #region Check Value

        /// <summary>
        /// High may equal low, but must not be below it. Temperature limits must lie within -30..70
        /// and humidity limits within 0..100. Note must be at least 10 and DelayStartTime not
        /// negative. SetConfiguration does not call this method.
        /// </summary>
        public bool CheckConfiguration(ConfigurationModel configurationModel)
        {
            // check High limit small than Low limit or not
            if(configurationModel.HighLimitTemperature1 < configurationModel.LowLimitTemperature1)
                return false;
            if(configurationModel.HighLimitTemperature2 < configurationModel.LowLimitTemperature2)
                return false;
            if(configurationModel.HighLimitHumidity1 < configurationModel.LowLimitHumidity1)
                return false;
            if(configurationModel.HighLimitHumidity2 < configurationModel.LowLimitHumidity2)
                return false;

            // check High limit small than 70
            if(configurationModel.HighLimitTemperature1 > 70)
                return false;
            if(configurationModel.HighLimitTemperature2 > 70)
                return false;
            // low Limit big than -30
            if(configurationModel.LowLimitTemperature1 < -30)
                return false;
            if(configurationModel.LowLimitTemperature2 < -30)
                return false;

            // High limit small than 100
            if(configurationModel.HighLimitHumidity1 > 100)
                return false;
            if(configurationModel.HighLimitHumidity2 > 100)
                return false;
            // low Limit big than 0
            if(configurationModel.LowLimitHumidity1 < 0)
                return false;
            if(configurationModel.LowLimitHumidity2 < 0)
                return false;

            // check Note is not smaller than 0x0A
            if (configurationModel.Note < 0x0A ||
                configurationModel.DelayStartTime < 0)
            {
                return false;
            }

            return true;
        }

        public bool CheckDeviceInformation(DeviceInformationModel deviceInformationModel)
        {
            // This counts characters, not bytes. SetDeviceInformation accepts any ASCII encoding
            // of at least 7 bytes but sends only the first 7.
            if(deviceInformationModel.SerialNumber.Length != 7)
                return false;

            return true;
        }

        #endregion

    }
}
