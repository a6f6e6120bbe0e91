/*
 * Runs HIDService against StandInLogger through UsbHidPort, which raises each reply as an event
 * before the sending call returns, so a test sends a command and then reads what its handlers
 * stored. Write acknowledgements collect in replies from OnReplyOnCommandArrived, while the read
 * helpers each subscribe to one data event and return what it delivered. The constructor resets
 * the static logger to an attached, stopped one with no configuration or samples before the
 * service calls FlushDevice. Other tests cover device arrival and removal, requests sent from a
 * reply handler and a reply with a wrong check code.
 */
using System;
using System.Collections.Generic;
using UsbLibrary;
using ValriVia;
using Xunit;

// HIDService keeps its port and state in static fields.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DralaRa.Tests
{
    public class HIDServiceTests
    {
        private readonly HIDService hid;
        private readonly List<bool> replies = new List<bool>();

        public HIDServiceTests()
        {
            StandInLogger.Reset();
            hid = new HIDService();
            hid.OnReplyOnCommandArrived += (sender, args) => replies.Add(args);
            hid.FlushDevice();
        }

        private DeviceStatusModel ReadStatus()
        {
            // No waiting is needed because the reply is delivered inside GetDeviceStatus; each
            // call adds another handler, which only sets its own local.
            DeviceStatusModel status = null;
            hid.OnDeviceStatusArrived += (sender, args) => status = args;
            hid.GetDeviceStatus();
            return status;
        }

        private ConfigurationModel ReadConfiguration()
        {
            ConfigurationModel configuration = null;
            hid.OnConfigurationArrived += (sender, args) => configuration = args;
            hid.GetConfiguration();
            return configuration;
        }

        private List<DataModel> ReadData(int offset, int size)
        {
            List<DataModel> data = null;
            hid.OnDeviceDataArrived += (sender, args) => data = args;
            hid.GetData(offset, size);
            return data;
        }

        /// <summary>
        /// Note 3725 is 1 h 2 min 5 s, so Minutes reads back 2; every low limit lies below its high
        /// one.
        /// </summary>
        private static ConfigurationModel NewConfiguration()
        {
            ConfigurationModel configuration = new ConfigurationModel();
            configuration.AlarmEnbled = true;
            configuration.SoundAlarmEnbled = true;
            configuration.HighLimitTemperature1 = 25.3M;
            configuration.LowLimitTemperature1 = -24.1M;
            configuration.HighLimitHumidity1 = 80M;
            configuration.LowLimitHumidity1 = 20M;
            configuration.IntervalOfAlarm = 5;
            configuration.TimeZone = -5.5;
            configuration.Note = 3725;
            configuration.IsDisplayDuration = true;
            return configuration;
        }

        [Fact]
        public void LoggerIsFoundAndRemoved()
        {
            List<bool> found = new List<bool>();
            HIDService service = new HIDService();
            service.OnDeviceDetectedStatusArrived += (sender, args) => found.Add(args);
            service.FlushDevice();
            StandInLogger.Detach();
            // HIDEventHandle is static and takes WM_DEVICECHANGE event codes: 0x8004 for removal,
            // 0x8000 for arrival.
            HIDService.HIDEventHandle(new IntPtr(0x8004));
            StandInLogger.Attach();
            HIDService.HIDEventHandle(new IntPtr(0x8000));

            // Found on flush, gone once removal is handled with the logger detached, found again
            // after it is reattached and arrival is handled.
            Assert.Equal(new[] { true, false, true }, found);
        }

        [Fact]
        public void StatusReportsTheSamples()
        {
            StandInLogger.AddSample(20M, 50M);
            StandInLogger.AddSample(21M, 51M);

            DeviceStatusModel status = ReadStatus();

            Assert.True(status.IsValid);
            // A logger never configured is stopped; MaxOffset is the sample count, 2.
            Assert.Equal(DeviceStatus.STOP, status.DeviceStatus);
            Assert.Equal(2, status.MaxOffset);
        }

        [Fact]
        public void RequestSentFromAReplyHandlerIsAnswered()
        {
            // MainWindowViewModel polls this way: each reply's handler sends the next request.
            DeviceInformationModel information = null;
            hid.OnDeviceStatusArrived += (sender, args) => hid.GetDeviceInformation();
            hid.OnDeviceInformationArrived += (sender, args) => information = args;

            // UsbHidPort queues the information reply while the status reply is being delivered
            // and hands it over once that handler returns, still inside GetDeviceStatus, so
            // information is set when this call returns.
            hid.GetDeviceStatus();

            Assert.True(information.IsValid);
        }

        [Fact]
        public void InformationIsWrittenAndTheSerialNumberCountsUp()
        {
            DeviceInformationModel information = new DeviceInformationModel();
            information.SerialNumber = "T0000099";
            information.DeviceType = DeviceType.T1XD_EMR00;
            information.Calibration3 = 7;
            DeviceInformationModel read = null;
            hid.OnDeviceInformationArrived += (sender, args) => read = args;

            hid.SetDeviceInformation(information);
            hid.GetDeviceInformation();

            // Only the write is acknowledged; the read answers on OnDeviceInformationArrived.
            Assert.Equal(new[] { true }, replies);
            // The service advances the serial number on the model passed in, while the logger
            // keeps T0000099 as written.
            Assert.Equal("T0000100", information.SerialNumber);
            Assert.True(read.IsValid);
            Assert.Equal("T0000099", read.SerialNumber);
            Assert.Equal(DeviceType.T1XD_EMR00, read.DeviceType);
            // Calibration3 survives because the logger keeps bytes 19 to 32, the calibrations and
            // serial number.
            Assert.Equal(7, read.Calibration3);
        }

        [Fact]
        public void ConfigurationIsWrittenAndReadBack()
        {
            bool success = false;
            hid.OnSetConfigurationSuccessArrived += (sender, args) => success = args;

            hid.SetConfiguration(NewConfiguration());
            ConfigurationModel read = ReadConfiguration();

            // Success arrives on OnSetConfigurationSuccessArrived; ClearDataEmptiesTheLogger shows
            // the write is also acknowledged in replies.
            Assert.True(success);
            Assert.True(read.IsValid);
            Assert.Equal(ConfigStatus.gConfigRunning_c, read.ConfigurationStatus);
            Assert.Equal(25.3M, read.HighLimitTemperature1);
            Assert.Equal(-24.1M, read.LowLimitTemperature1);
            Assert.Equal(80M, read.HighLimitHumidity1);
            // An equal pair, here the unused probe's 0/0, reads back hidden.
            Assert.Equal(2313M, read.HighLimitTemperature2);
            Assert.True(read.AlarmEnbled);
            Assert.True(read.SoundAlarmEnbled);
            Assert.Equal(-5.5, read.TimeZone);
            Assert.Equal(3725, read.Note);
            Assert.Equal(2, read.Minutes);
            Assert.True(read.IsDisplayDuration);
        }

        [Fact]
        public void ConfigurationWithTheAlarmOffReadsZeroLimits()
        {
            ConfigurationModel configuration = NewConfiguration();
            configuration.AlarmEnbled = false;
            // This 30 is set after the alarm is switched off and is still expected to read back as
            // 0.
            configuration.HighLimitTemperature1 = 30M;

            hid.SetConfiguration(configuration);
            ConfigurationModel read = ReadConfiguration();

            Assert.False(read.AlarmEnbled);
            Assert.Equal(0M, read.HighLimitTemperature1);
        }

        [Fact]
        public void RemarkIsWrittenAndReadBack()
        {
            string remark = null;
            hid.OnDeviceRemarkArrived += (sender, args) => remark = args;

            hid.SetRemark("Cold chain 7");
            hid.GetRemark();

            // GetRemark answers on OnDeviceRemarkArrived, not in replies; the logger returns all
            // 50 remark bytes, so the text comes back padded to 50 characters.
            Assert.Equal(new[] { true }, replies);
            Assert.Equal("Cold chain 7".PadRight(50), remark);
        }

        [Fact]
        public void EmptyRemarkIsNotSent()
        {
            hid.SetRemark("First");
            hid.SetRemark("");
            string remark = null;
            hid.OnDeviceRemarkArrived += (sender, args) => remark = args;
            hid.GetRemark();

            // The empty remark adds nothing to replies, and the logger keeps First.
            Assert.Equal(new[] { true }, replies);
            Assert.Equal("First", remark.TrimEnd());
        }

        [Fact]
        public void RunningInformationHasTheStatistics()
        {
            hid.SetConfiguration(NewConfiguration());
            // Tenths 200 and 304 give max 30.4, min 20 and average 252, 25.2 °C; humidity 500 and
            // 700 average 600, 60 %.
            StandInLogger.AddSample(20M, 50M);
            StandInLogger.AddSample(30.4M, 70M);
            RunningInformationModel running = null;
            hid.OnRunningInformationArrived += (sender, args) => running = args;

            hid.GetRunningInformation();

            Assert.Equal(2, running.Offset1);
            Assert.Equal(30.4M, running.MaxTemperature1);
            Assert.Equal(20M, running.MinTemperature1);
            Assert.Equal(25.2M, running.AverageTemperature1);
            // Mean kinetic temperature weights warm samples more, so it lies between the average
            // and the maximum.
            Assert.InRange(running.MKT1, 25.2M, 30.4M);
            Assert.Equal(60M, running.AverageHumidity1);
            // No probe: its statistics read hidden.
            Assert.Equal(2313M, running.MaxTemperature2);
        }

        [Fact]
        public void StopRecordingStopsTheLogger()
        {
            hid.SetConfiguration(NewConfiguration());

            hid.StopRecording();

            // One acknowledgement for the configuration write, one for stopping.
            Assert.Equal(new[] { true, true }, replies);
            Assert.Equal(ConfigStatus.gConfigStoped_c, ReadConfiguration().ConfigurationStatus);
            // Stopping leaves the configuration status stopped and the logger STOP.
            Assert.Equal(DeviceStatus.STOP, ReadStatus().DeviceStatus);
        }

        [Fact]
        public void ClearDataEmptiesTheLogger()
        {
            hid.SetConfiguration(NewConfiguration());
            StandInLogger.AddSample(20M, 50M);

            hid.ClearData();
            ConfigurationModel configuration = ReadConfiguration();

            // Only the configuration is acknowledged; a cleared logger raises nothing.
            Assert.Equal(new[] { true }, replies);
            Assert.Equal(0, ReadStatus().MaxOffset);
            Assert.False(configuration.IsValid);
            Assert.Equal(ConfigStatus.gConfigNone_c, configuration.ConfigurationStatus);
        }

        [Fact]
        public void GetDataReturnsTheSamplesFromTheOffset()
        {
            StandInLogger.AddSample(20.1M, 55.5M);
            StandInLogger.AddSample(-3.2M, 60M);
            StandInLogger.AddSample(25M, 61.2M);

            // From offset 1 the logger sends min(13, 13, 3 - 1) = 2 records, and offsets stay
            // absolute: the second one returned is sample 2.
            List<DataModel> data = ReadData(1, 13);

            Assert.Equal(2, data.Count);
            Assert.Equal(-3.2M, data[0].Data1);
            Assert.Equal(60M, data[0].Data2);
            Assert.Equal(2, data[1].Offset);
            Assert.Equal(25M, data[1].Data1);
            Assert.Equal(61.2M, data[1].Data2);
        }

        [Fact]
        public void ModifyDataChangesTheSample()
        {
            StandInLogger.AddSample(20M, 50M);
            StandInLogger.AddSample(21M, 51M);

            // The logger is stopped, so the change at offset 1 is accepted, sent as tenths -185
            // and 400.
            hid.ModifyData(1, new DataModel(1, -18.5M, 40M));
            List<DataModel> data = ReadData(1, 1);

            Assert.Equal(-18.5M, data[0].Data1);
            Assert.Equal(40M, data[0].Data2);
        }

        [Fact]
        public void CommandsWithoutALoggerReportFailure()
        {
            StandInLogger.Detach();
            // After the removal code, with nothing attached, a read and a write each report false.
            HIDService.HIDEventHandle(new IntPtr(0x8004));

            hid.GetDeviceStatus();
            hid.SetRemark("Remark");

            Assert.Equal(new[] { false, false }, replies);
        }

        [Fact]
        public void ReplyWithAWrongCheckCodeIsRefused()
        {
            DeviceStatusModel status = null;
            hid.OnDeviceStatusArrived += (sender, args) => status = args;
            // Byte 0 holds STOP_TAG and byte 1 the status tag 0, so the buffer is read as a status
            // reply whose check code stands at 39.
            byte[] reply = new byte[65];
            reply[0] = 0x55;
            reply[3] = 1;
            // The XOR of bytes 0 to 38 is 0x54.
            reply[39] = 0x55;

            hid.ParseDataPackage(reply);

            // The mismatch keeps OnDeviceStatusArrived silent and reports false in replies
            // instead.
            Assert.Null(status);
            Assert.Equal(new[] { false }, replies);
        }
    }
}
