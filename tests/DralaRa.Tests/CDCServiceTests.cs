/*
 * Runs CDCService against StandInLogger through SerialPortClass, whose SendCommand answers before
 * it returns, so each test writes, reads back and asserts in plain order. The logger is static and
 * outlives each test object, so the constructor resets it to an attached, unconfigured logger with
 * no samples and finds its port. The assertions fix how the service maps models onto the logger's
 * bytes: values in tenths, seven-character serial numbers, fifty-character remarks, and the states
 * that writing a configuration, stopping and clearing leave.
 */
using System.Collections.Generic;
using UsbLibrary;
using ValriVia;
using Xunit;

namespace DralaRa.Tests
{
    public class CDCServiceTests
    {
        private readonly CDCService cdc = new CDCService();

        public CDCServiceTests()
        {
            StandInLogger.Reset();
            // The port is found only while the logger is attached; SerialPortClass then lists
            // COM3.
            Assert.True(cdc.GetTargetDevice());
        }

        private static ConfigurationModel NewConfiguration()
        {
            ConfigurationModel configuration = new ConfigurationModel();
            configuration.AlarmEnbled = true;
            configuration.HighLimitTemperature1 = 25.3M;
            configuration.LowLimitTemperature1 = -24.1M;
            configuration.TimeZone = -3.5;
            configuration.Note = 600;
            configuration.RecordMode = RecordMode.Continuous_FIFO;
            return configuration;
        }

        [Fact]
        public void StatusAndInformationAreRead()
        {
            // The status reply carries the sample count from byte 33, so one sample gives
            // MaxOffset 1.
            StandInLogger.AddSample(20M, 50M);

            DeviceStatusModel status = cdc.GetDeviceStatus();
            DeviceInformationModel information = cdc.GetDeviceInformation();

            Assert.True(status.IsValid);
            Assert.Equal(1, status.MaxOffset);
            Assert.True(information.IsValid);
            // Reset stores T0000001, but the serial number reads back as seven characters; type
            // byte 0 reads as TH1XD_EMR00.
            Assert.Equal("T000000", information.SerialNumber);
            Assert.Equal(DeviceType.TH1XD_EMR00, information.DeviceType);
        }

        private bool WriteT1xdInformation()
        {
            DeviceInformationModel information = new DeviceInformationModel();
            information.SerialNumber = "T123456";
            information.DeviceType = DeviceType.T1XD_EMR00;
            return cdc.SetDeviceInformation(information);
        }

        [Fact]
        public void T1xdInformationIsWrittenAndReadBack()
        {
            Assert.True(WriteT1xdInformation());
            DeviceInformationModel read = cdc.GetDeviceInformation();

            Assert.Equal("T123456", read.SerialNumber);
            Assert.Equal(DeviceType.T1XD_EMR00, read.DeviceType);
        }

        [Fact]
        public void ConfigurationIsWrittenAndReadBack()
        {
            Assert.True(cdc.SetConfiguration(NewConfiguration()));
            ConfigurationModel read = cdc.GetConfiguration();

            Assert.True(read.IsValid);
            Assert.Equal(ConfigStatus.gConfigRunning_c, read.ConfigurationStatus);
            Assert.Equal(-24.1M, read.LowLimitTemperature1);
            Assert.Equal(-3.5, read.TimeZone);
            Assert.Equal(600, read.Note);
            Assert.True(read.AlarmEnbled);
            Assert.False(read.SoundAlarmEnbled);
            Assert.Equal(RecordMode.Continuous_FIFO, read.RecordMode);
        }

        [Fact]
        public void RemarkIsWrittenAndReadBack()
        {
            Assert.True(cdc.SetRemark("Cold chain 7"));

            Assert.Equal("Cold chain 7".PadRight(50), cdc.GetRemark());
            Assert.False(cdc.SetRemark(""));
        }

        [Fact]
        public void RunningInformationHasTheStatistics()
        {
            // A T1XD's second channel is the probe.
            WriteT1xdInformation();
            cdc.SetConfiguration(NewConfiguration());
            StandInLogger.AddSample(20M, -5M);
            StandInLogger.AddSample(22M, -7M);

            RunningInformationModel running = cdc.GetRunningInformation();

            // Under the T1XD type the second channel is counted on its own and gets temperature
            // statistics; channel 1 averages (200 + 220) / 2 = 210 tenths, 21 °C, and channel 2's
            // minimum is -70 tenths.
            Assert.Equal(2, running.Offset1);
            Assert.Equal(2, running.Offset2);
            Assert.Equal(21M, running.AverageTemperature1);
            Assert.Equal(-7M, running.MinTemperature2);
        }

        [Fact]
        public void StopRecordingAndClearData()
        {
            cdc.SetConfiguration(NewConfiguration());
            StandInLogger.AddSample(20M, 50M);
            byte progress;

            Assert.True(cdc.StopRecording());
            Assert.Equal(ConfigStatus.gConfigStoped_c, cdc.GetConfiguration().ConfigurationStatus);
            // Clearing empties both channels, marks the configuration invalid and reports progress
            // 100.
            Assert.True(cdc.ClearData(out progress));

            Assert.Equal(100, progress);
            Assert.Equal(0, cdc.GetDeviceStatus().MaxOffset);
            Assert.False(cdc.GetConfiguration().IsValid);
        }

        [Fact]
        public void GetDataAndModifyData()
        {
            StandInLogger.AddSample(20.1M, 55.5M);
            StandInLogger.AddSample(-3.2M, 60M);

            // No configuration was written, so the logger is stopped and accepts the change, sent
            // as tenths 199 and -15.
            Assert.True(cdc.ModifyData(0, new DataModel(0, 19.9M, -1.5M)));
            // The logger sends min(13, 13, 2 - 0) = 2 records.
            List<DataModel> data = cdc.GetData(0, 13);

            Assert.Equal(2, data.Count);
            Assert.Equal(19.9M, data[0].Data1);
            Assert.Equal(-1.5M, data[0].Data2);
            Assert.Equal(1, data[1].Offset);
            Assert.Equal(-3.2M, data[1].Data1);
            Assert.Equal(60M, data[1].Data2);
        }

        [Fact]
        public void ModifyDataWhileRecordingIsRefused()
        {
            StandInLogger.AddSample(20M, 50M);
            cdc.SetConfiguration(NewConfiguration());

            // Writing the configuration set the logger recording, and a recording logger refuses
            // the change, so the sample stays 20.
            Assert.False(cdc.ModifyData(0, new DataModel(0, 1M, 1M)));
            Assert.Equal(20M, cdc.GetData(0, 1)[0].Data1);
        }

        [Fact]
        public void WithoutALoggerCallsFail()
        {
            StandInLogger.Detach();

            // The port found before is kept, but nothing answers on it.
            Assert.False(cdc.StopRecording());
            Assert.Null(cdc.GetRemark());
            // With nothing attached, SerialPortClass lists no port and each reply buffer is left
            // untouched.
            Assert.False(cdc.GetTargetDevice());
            Assert.False(cdc.GetDeviceStatus().IsValid);
            Assert.False(cdc.SetRemark("Remark"));
        }
    }
}
