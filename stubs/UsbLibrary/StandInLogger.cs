// Stand-in for the USB temperature/humidity logger, a device these machines don't have. It checks
// the request frames that HIDService and CDCService build, answers them from its own state in the
// reply layouts they read, and keeps what it is sent. It is not the device's firmware.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UsbLibrary
{
    /// <summary>
    /// One plain logger, attached from the moment the library loads. Samples get into it only
    /// through AddSample.
    /// </summary>
    public static class StandInLogger
    {
        private const byte START_TAG = 0xAA;
        private const byte STOP_TAG = 0x55;
        private const byte GET_DEVICE_STATUS = 0;
        private const byte GET_DEVICE_INFORMATION = 1;
        private const byte GET_CONFIGURATION = 2;
        private const byte GET_REMARK = 3;
        private const byte GET_RUNNING_INFORMATION = 4;
        private const byte SET_CONFIGURATION = 5;
        private const byte SET_REMARK = 6;
        private const byte SET_DEVICE_INFORMATION = 7;
        private const byte GET_DATA = 8;
        private const byte CLEAR_DATA = 9;
        private const byte MODIFY_DATA = 10;
        private const byte STOP_RECORDING = 11;
        // ConfigStatus and DeviceStatus values.
        private const byte CONFIG_NONE = 0;
        private const byte CONFIG_RUNNING = 2;
        private const byte CONFIG_STOPPED = 3;
        private const byte STOP = 0;
        private const byte RECORDING = 1;
        // The type byte of a TH1XD_EMR00, whose second channel is humidity, not a probe.
        private const byte TYPE_TH1XD = 0;
        // Records in one GET_DATA reply: four bytes each from byte 7, before the count at 59.
        private const int RECORDS_PER_REPLY = 13;

        // Where the check code stands, by command tag, in a request and in a reply as HIDService
        // reads it; CDCService reads the information reply's at 34.
        private static readonly int[] RequestCheckIndex = { 2, 2, 2, 2, 2, 59, 57, 34, 8, 2, 11, 2 };
        private static readonly int[] ReplyCheckIndex = { 39, 35, 59, 57, 51, 3, 3, 3, 60, 4, 3, 3 };

        // Information, configuration and remark are kept at the byte positions of their replies.
        private static byte[] information;
        private static byte[] configuration;
        private static byte[] remark;
        private static byte configurationValid;
        private static byte configurationStatus;
        private static byte deviceStatus;
        private static readonly List<short> data1 = new List<short>();
        private static readonly List<short> data2 = new List<short>();

        public static bool Attached { get; private set; }

        static StandInLogger()
        {
            Reset();
        }

        public static void Attach()
        {
            Attached = true;
        }

        public static void Detach()
        {
            Attached = false;
        }

        /// <summary>
        /// Back to an attached logger as it leaves the factory: no configuration, no samples.
        /// </summary>
        public static void Reset()
        {
            Attached = true;
            information = new byte[64];
            information[3] = 1;
            information[6] = TYPE_TH1XD;
            PutDateTime(information, 7, DateTime.Now);
            Encoding.ASCII.GetBytes("V1.0").CopyTo(information, 13);
            Encoding.ASCII.GetBytes("T0000001").CopyTo(information, 25);
            configuration = new byte[64];
            remark = new byte[64];
            configurationValid = 0;
            configurationStatus = CONFIG_NONE;
            deviceStatus = STOP;
            data1.Clear();
            data2.Clear();
        }

        /// <summary>
        /// Records one sample of both channels, in degrees or percent.
        /// </summary>
        public static void AddSample(decimal value1, decimal value2)
        {
            data1.Add((short)(value1 * 10));
            data2.Add((short)(value2 * 10));
        }

        /// <summary>
        /// The reply to one request, or null when nothing answers: no logger attached, or a frame
        /// whose tags or check code are wrong. HID frames carry the XOR of every byte before the
        /// check code; CDC frames the XOR from byte 2, and a CDC reply ends with START_TAG.
        /// </summary>
        public static byte[] Answer(byte[] request, bool cdc)
        {
            int checkFrom = cdc ? 2 : 0;
            if (!Attached || request.Length < 4 || request[0] != START_TAG || request[1] >= RequestCheckIndex.Length)
            {
                return null;
            }
            byte tag = request[1];
            int check = RequestCheckIndex[tag];
            if (request.Length < check + 2 || request[check] != Xor(request, checkFrom, check) || request[check + 1] != STOP_TAG)
            {
                return null;
            }

            byte[] reply = new byte[64];
            reply[0] = STOP_TAG;
            reply[1] = tag;
            int offset;
            switch (tag)
            {
                case GET_DEVICE_STATUS:
                    reply[3] = 1;
                    reply[4] = deviceStatus;
                    reply[6] = 100;
                    PutDateTime(reply, 7, DateTime.Now);
                    Encoding.ASCII.GetBytes("Stand-in logger").CopyTo(reply, 13);
                    PutInt32(reply, 33, data1.Count);
                    break;
                case GET_DEVICE_INFORMATION:
                    Array.Copy(information, 3, reply, 3, 30);
                    break;
                case GET_CONFIGURATION:
                    reply[3] = configurationValid;
                    reply[6] = configurationStatus;
                    Array.Copy(configuration, 7, reply, 7, 45);
                    break;
                case GET_REMARK:
                    Array.Copy(remark, 7, reply, 7, 50);
                    break;
                case GET_RUNNING_INFORMATION:
                    // The run started at the configured time.
                    Array.Copy(configuration, 7, reply, 7, 6);
                    PutInt32(reply, 13, data1.Count);
                    PutStatistics(reply, 21, data1, true);
                    if (information[6] == TYPE_TH1XD)
                    {
                        PutStatistics(reply, 37, data2, false);
                    }
                    else
                    {
                        PutInt32(reply, 17, data2.Count);
                        PutStatistics(reply, 29, data2, true);
                    }
                    break;
                case SET_CONFIGURATION:
                    Array.Copy(request, 7, configuration, 7, 45);
                    configurationValid = 1;
                    configurationStatus = CONFIG_RUNNING;
                    deviceStatus = RECORDING;
                    break;
                case SET_REMARK:
                    Array.Copy(request, 7, remark, 7, 50);
                    break;
                case SET_DEVICE_INFORMATION:
                    // Test mode, type, manufacture time, then calibrations and serial number.
                    information[4] = request[4];
                    information[6] = request[6];
                    Array.Copy(request, 7, information, 7, 6);
                    Array.Copy(request, 19, information, 19, 14);
                    break;
                case GET_DATA:
                    offset = GetOffset(request);
                    int count = Math.Max(0, Math.Min(Math.Min((int)request[7], RECORDS_PER_REPLY), data1.Count - offset));
                    PutInt32(reply, 3, offset);
                    for (int i = 0; i < count; i++)
                    {
                        PutInt16(reply, 7 + i * 4, data1[offset + i]);
                        PutInt16(reply, 9 + i * 4, data2[offset + i]);
                    }
                    reply[59] = (byte)count;
                    break;
                case CLEAR_DATA:
                    data1.Clear();
                    data2.Clear();
                    configurationValid = 0;
                    configurationStatus = CONFIG_NONE;
                    // Progress in percent.
                    reply[3] = 100;
                    break;
                case MODIFY_DATA:
                    offset = GetOffset(request);
                    if (deviceStatus == STOP && offset >= 0 && offset < data1.Count)
                    {
                        data1[offset] = (short)(request[7] | request[8] << 8);
                        data2[offset] = (short)(request[9] | request[10] << 8);
                    }
                    else
                    {
                        reply[2] = 1;
                    }
                    break;
                case STOP_RECORDING:
                    configurationStatus = CONFIG_STOPPED;
                    deviceStatus = STOP;
                    break;
            }

            int replyCheck = cdc && tag == GET_DEVICE_INFORMATION ? 34 : ReplyCheckIndex[tag];
            reply[replyCheck] = Xor(reply, checkFrom, replyCheck);
            if (cdc)
            {
                reply[replyCheck + 1] = START_TAG;
                Array.Resize(ref reply, replyCheck + 2);
            }
            return reply;
        }

        private static byte Xor(byte[] data, int from, int to)
        {
            byte code = 0;
            for (int i = from; i < to; i++)
            {
                code ^= data[i];
            }
            return code;
        }

        /// <summary>
        /// A request's offset, bytes 3 to 6, most significant first.
        /// </summary>
        private static int GetOffset(byte[] request)
        {
            return request[3] << 24 | request[4] << 16 | request[5] << 8 | request[6];
        }

        private static void PutInt16(byte[] data, int index, int value)
        {
            data[index] = (byte)value;
            data[index + 1] = (byte)(value >> 8);
        }

        private static void PutInt32(byte[] data, int index, int value)
        {
            PutInt16(data, index, value);
            PutInt16(data, index + 2, value >> 16);
        }

        private static void PutDateTime(byte[] data, int index, DateTime time)
        {
            data[index] = (byte)(time.Year - 1900);
            data[index + 1] = (byte)time.Month;
            data[index + 2] = (byte)time.Day;
            data[index + 3] = (byte)time.Hour;
            data[index + 4] = (byte)time.Minute;
            data[index + 5] = (byte)time.Second;
        }

        /// <summary>
        /// Maximum, minimum and average of the samples in tenths, then for a temperature its mean
        /// kinetic temperature (activation energy over the gas constant: 10000 K).
        /// </summary>
        private static void PutStatistics(byte[] data, int index, List<short> samples, bool temperature)
        {
            if (samples.Count == 0)
            {
                return;
            }
            PutInt16(data, index, samples.Max());
            PutInt16(data, index + 2, samples.Min());
            PutInt16(data, index + 4, (int)Math.Round(samples.Average(sample => (double)sample)));
            if (temperature)
            {
                double mean = samples.Average(sample => Math.Exp(-10000 / (sample / 10.0 + 273.15)));
                PutInt16(data, index + 6, (int)Math.Round((10000 / -Math.Log(mean) - 273.15) * 10));
            }
        }
    }
}
