/*
 * Checks ConfigurationModel alone, with no logger: the interval note and its hour, minute and
 * second parts, the storage days derived from it, the alarm switch, Fahrenheit conversion and
 * limit order.
 */
using System.Collections.Generic;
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
            List<string> changed = new List<string>();
            configuration.PropertyChanged += (sender, args) => changed.Add(args.PropertyName);

            // 3725 s is 1 h 2 min 5 s, and Days is 16000 × 3725 / 86400 = 689 in integer division.
            configuration.Note = 3725;
            Assert.Equal(new[] { 1, 2, 5 }, new[] { configuration.Hours, configuration.Minutes, configuration.Seconds });
            Assert.Subset(new HashSet<string>(changed), new HashSet<string> { "Hours", "Minutes", "Seconds", "Days" });
            Assert.Equal(16000 * 3725 / 86400, configuration.Days);

            // The note is rebuilt from all three parts: 2 × 3600 + 2 × 60 + 5 = 7325, which gives
            // 1356 days.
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

            // Switching the alarm off zeroes both the limit and the alarm interval set while it
            // was on.
            configuration.AlarmEnbled = false;

            Assert.Equal(0M, configuration.HighLimitTemperature1);
            Assert.Equal(0, configuration.IntervalOfAlarm);
        }

        [Fact]
        public void LimitsSurviveAFahrenheitRoundTrip()
        {
            ConfigurationModel configuration = new ConfigurationModel();

            // Each limit must come back as exactly the decimal it started from.
            Assert.Equal(25.3M, configuration.FahrenheitToCelsius(configuration.CelsiusToFahrenheit(25.3M)));
            Assert.Equal(-24.1M, configuration.FahrenheitToCelsius(configuration.CelsiusToFahrenheit(-24.1M)));
        }

        [Fact]
        public void InverseLimitsAreRefused()
        {
            ConfigurationModel configuration = new ConfigurationModel();
            configuration.HighLimitHumidity1 = 20M;
            configuration.LowLimitHumidity1 = 80M;

            // A low humidity limit above the high one fails the check.
            Assert.False(configuration.checkConfiguration());
        }
    }
}
