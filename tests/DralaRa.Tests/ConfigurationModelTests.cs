using ValriVia;
using Xunit;

namespace DralaRa.Tests
{
    public class ConfigurationModelTests
    {
        [Fact]
        public void IntervalPartsFollowTheNoteAndBack()
        {
            ConfigurationModel configuration = new ConfigurationModel();

            configuration.Note = 3725;
            Assert.Equal(new[] { 1, 2, 5 }, new[] { configuration.Hours, configuration.Minutes, configuration.Seconds });

            configuration.Hours = 2;
            Assert.Equal(7325, configuration.Note);
            // A TH1XD stores 16000 samples a channel.
            Assert.Equal(16000 * 7325 / 86400, configuration.Days);

            // Parts outside IsLegal keep the last legal note.
            configuration.Minutes = 61;
            Assert.Equal(7325, configuration.Note);
        }

        [Fact]
        public void SwitchingTheAlarmOffResetsTheLimits()
        {
            ConfigurationModel configuration = new ConfigurationModel();
            configuration.AlarmEnbled = true;
            configuration.HighLimitTemperature1 = 30M;
            configuration.IntervalOfAlarm = 5;

            configuration.AlarmEnbled = false;

            Assert.Equal(0M, configuration.HighLimitTemperature1);
            Assert.Equal(0, configuration.IntervalOfAlarm);
        }

        [Fact]
        public void InverseLimitsAreRefused()
        {
            ConfigurationModel configuration = new ConfigurationModel();
            configuration.HighLimitHumidity1 = 20M;
            configuration.LowLimitHumidity1 = 80M;

            Assert.False(configuration.checkConfiguration());
        }
    }
}
