using System;
using System.IO.Ports;
using System.Windows;

namespace ValriVia
{
    /// <summary>
    /// One logger configuration. The view model keeps one copy as reported by the device and one
    /// being edited.
    /// </summary>
    public class ConfigurationModel : NotificationObject
    {
        /// <summary>
        /// Unix epoch base; its Kind is Unspecified, not Utc.
        /// </summary>
        public DateTime DateTimeBase = new DateTime(1970, 1, 1, 0, 0, 0);

        private bool isValid;
        public bool IsValid
        {
            get
            {
                return isValid;
            }
            set
            {
                if (isValid == value) return;
                isValid = value;
                this.RaisePropertyChanged("IsValid");
            }
        }

        private DateTime configuratedTime;
        public DateTime ConfiguratedTime 
        {
            get
            {
                return configuratedTime;
            }
            set
            {
                if (configuratedTime == value) return;
                configuratedTime = value;
                this.RaisePropertyChanged("ConfiguratedTime");
            }
        }

        /// <summary>
        /// UTC offset in hours, half hours allowed; IsLegal accepts -12 to 14 inclusive.
        /// </summary>
        private double timeZone;
        public double TimeZone
        {
            get
            {
                return timeZone;
            }
            set
            {
                if (timeZone == value) return;
                timeZone = value;
                this.RaisePropertyChanged("TimeZone");
            }
        }

        /// <summary>
        /// Used as seconds: the view model adds (Offset1 - 1) * Note seconds for the stop time, and
        /// CalculateDaysFormNote turns it into days.
        /// </summary>
        private int note;
        public int Note
        {
            get
            {
                return note;
            }
            set
            {
                if (note == value) return;
                note = value;
                this.RaisePropertyChanged("Note");
            }
        }

        private bool isExternalSensorEnabled;
        public bool IsExternalSensorEnabled
        {
            get
            {
                return isExternalSensorEnabled;
            }
            set
            {
                if (isExternalSensorEnabled == value) return;
                isExternalSensorEnabled = value;
                this.RaisePropertyChanged("IsExternalSensorEnabled");
            }
        }

        private bool isDisableStopFunction;
        public bool IsDisableStopFunction
        {
            get
            {
                return isDisableStopFunction;
            }
            set
            {
                if (isDisableStopFunction == value) return;
                isDisableStopFunction = value;
                this.RaisePropertyChanged("IsDisableStopFunction");
            }
        }

        private bool isMarkEventEnabled;
        public bool IsMarkEventEnabled
        {
            get
            {
                return isMarkEventEnabled;
            }
            set
            {
                if (isMarkEventEnabled == value) return;
                isMarkEventEnabled = value;
                this.RaisePropertyChanged("IsMarkEventEnabled");
            }
        }

        private string remark;
        public string Remark
        {
            get
            {
                return remark;
            }
            set
            {
                if (remark == value) return;
                remark = value;
                this.RaisePropertyChanged("Remark");
            }
        }

        /// <summary>
        /// IsLegal caps this at 1000 and does not reject negative values.
        /// </summary>
        private int delayStartTime;
        public int DelayStartTime
        {
            get
            {
                return delayStartTime;
            }
            set
            {
                if (delayStartTime == value) return;
                delayStartTime = value;
                this.RaisePropertyChanged("DelayStartTime");
            }
        }

        private bool alarmEnbled;
        public bool AlarmEnbled
        {
            get
            {
                return alarmEnbled;
            }
            set
            {
                if (alarmEnbled == value) return;
                alarmEnbled = value;
                this.RaisePropertyChanged("AlarmEnbled");
            }
        }

        private AlarmMode alarmMode;
        public  AlarmMode AlarmMode
        {
            get
            {
                return alarmMode;
            }
            set
            {
                if (alarmMode == value) return;
                alarmMode = value;
                this.RaisePropertyChanged("AlarmMode");
            }
        }
        
        /// <summary>
        /// Must be 0..255 when alarms are enabled.
        /// </summary>
        private int intervalOfAlarm;
        public int IntervalOfAlarm
        {
            get
            {
                return intervalOfAlarm;
            }
            set
            {
                if (intervalOfAlarm == value) return;
                intervalOfAlarm = value;
                this.RaisePropertyChanged("IntervalOfAlarm");
            }
        }

        /// <summary>
        /// When alarms are enabled, temperature limits must lie in -40..50 and humidity limits at
        /// most 100. The ordering of high above low is checked by the view model, not here.
        /// </summary>
        private decimal highLimitTemperature1;
        public decimal HighLimitTemperature1
        {
            get
            {
                return highLimitTemperature1;
            }
            set
            {
                if (highLimitTemperature1 == value) return;
                highLimitTemperature1 = value; 
                this.RaisePropertyChanged("HighLimitTemperature1");
            }
        }

        private decimal lowLimitTemperature1;
        
        public decimal LowLimitTemperature1
        {
            get
            {
                return lowLimitTemperature1;
            }
            set
            {
                if (lowLimitTemperature1 == value) return;
                lowLimitTemperature1 = value;
                this.RaisePropertyChanged("LowLimitTemperature1");
            }
        }
        
        private decimal highLimitTemperature2;
        public decimal HighLimitTemperature2
        {
            get
            {
                return highLimitTemperature2;
            }
            set
            {
                if (highLimitTemperature2 == value) return;
                highLimitTemperature2 = value;
                this.RaisePropertyChanged("HighLimitTemperature2");
            }
        }

        private decimal lowLimitTemperature2;        
        public decimal LowLimitTemperature2
        {
            get
            {
                return lowLimitTemperature2;
            }
            set
            {
                if (lowLimitTemperature2 == value) return;
                lowLimitTemperature2 = value;
                this.RaisePropertyChanged("LowLimitTemperature2");
            }
        }

        private decimal highLimitHumidity1;
        public decimal HighLimitHumidity1
        {
            get
            {
                return highLimitHumidity1;
            }
            set
            {
                if (highLimitHumidity1 == value) return;
                highLimitHumidity1 = value;
                this.RaisePropertyChanged("HighLimitHumidity1");
            }
        }

        private decimal lowLimitHumidity1;
        public decimal LowLimitHumidity1
        {
            get
            {
                return lowLimitHumidity1;
            }
            set
            {
                if (lowLimitHumidity1 == value) return;
                lowLimitHumidity1 = value;
                this.RaisePropertyChanged("LowLimitHumidity1");
            }
        }

        private decimal highLimitHumidity2;
        public decimal HighLimitHumidity2
        {
            get
            {
                return highLimitHumidity2;
            }
            set
            {
                if (highLimitHumidity2 == value) return;
                highLimitHumidity2 = value;
                this.RaisePropertyChanged("HighLimitHumidity2");
            }
        }

        private decimal lowLimitHumidity2;
        public decimal LowLimitHumidity2
        {
            get
            {
                return lowLimitHumidity2;
            }
            set
            {
                if (lowLimitHumidity2 == value) return;
                lowLimitHumidity2 = value;
                this.RaisePropertyChanged("LowLimitHumidity2");
            }
        }

        /// <summary>
        /// ConfigurationSynchronize sets both flags from the device's IsFahrenheit.
        /// </summary>
        private bool isFahrenheit;
        public bool IsFahrenheit
        {
            get
            {
                return isFahrenheit;
            }
            set
            {
                if (isFahrenheit == value) return;
                isFahrenheit = value;
                this.RaisePropertyChanged("IsFahrenheit");
            }
        }

        private bool isFahrenheitDisplay;
        public bool IsFahrenheitDisplay
        {
            get
            {
                return isFahrenheitDisplay;
            }
            set
            {
                if (isFahrenheitDisplay == value) return;
                isFahrenheitDisplay = value;
                this.RaisePropertyChanged("IsFahrenheitDisplay");
            }
        }

        /// <summary>
        /// These two raise no PropertyChanged, so bindings do not see changes made to them.
        /// </summary>
        public bool IsV2Device
        {
            get;set;
        }
        public bool SoundAlarmEnbled
        {
            get;set;
        }

        /// <summary>
        /// IsLegal requires Hours &lt; 24, Minutes &lt; 60 and Seconds &lt; 60.
        /// </summary>
        private byte hours;
        public byte Hours
        {
            get
            {
                return hours;
            }
            set
            {
                if (hours == value) return;
                hours = value;
                this.RaisePropertyChanged("Hours");
            }
        }

        private byte minutes;
        public byte Minutes
        {
            get
            {
                return minutes;
            }
            set
            {
                if (minutes == value) return;
                minutes = value;
                this.RaisePropertyChanged("Minutes");
            }
        }

        private byte seconds;
        public byte Seconds
        {
            get
            {
                return seconds;
            }
            set
            {
                if (seconds == value) return;
                seconds = value;
                this.RaisePropertyChanged("Seconds");
            }
        }

        private bool isDisplayDuration;
        public bool IsDisplayDuration
        {
            get
            {
                return isDisplayDuration;
            }
            set
            {
                if (isDisplayDuration == value) return;
                isDisplayDuration = value;
                this.RaisePropertyChanged("IsDisplayDuration");
            }
        }

        private bool isWirelessConnection;
        public bool IsWirelessConnection
        {
            get
            {
                return isWirelessConnection;
            }
            set
            {
                if (isWirelessConnection == value) return;
                isWirelessConnection = value;
                this.RaisePropertyChanged("IsWirelessConnection");
            }
        }

        
        private RecordMode recordMode;
        public RecordMode RecordMode
        {
            get
            {
                return recordMode;
            }
            set
            {
                if (recordMode == value) return;
                recordMode = value;
                this.RaisePropertyChanged("RecordMode");
            }
        }

        private DeviceType deviceType;
        public DeviceType DeviceType
        {
            get
            {
                return deviceType;
            }
            set
            {
                if (deviceType == value) return;
                deviceType = value;
                this.RaisePropertyChanged("DeviceType");
            }
        }
        public string LoggerID
        {
            get;set;
        }

        /// <summary>
        /// Set and ConfigurationSet read this to decide whether writing is allowed.
        /// </summary>
        private ConfigStatus configurationStatus;
        public ConfigStatus ConfigurationStatus
        {
            get
            {
                return configurationStatus;
            }
            set
            {
                if (configurationStatus == value) return;
                configurationStatus = value;
                this.RaisePropertyChanged("ConfigurationStatus");
            }
        }

        /// <summary>
        /// Set by CalculateDaysFormNote.
        /// </summary>
        private int daysFromNote;
        public int DaysFromNote
        {
            get
            {
                return daysFromNote;
            }
            set
            {
                if (daysFromNote == value) return;
                daysFromNote = value;
                this.RaisePropertyChanged("DaysFromNote");
            }
        }


        /// <summary>
        /// Remark must not be null, since its Length is read directly; up to 256 characters pass.
        /// </summary>
        public bool checkConfiguration()
        {
            return IsLegal() && Remark.Length <= 256;
        }
        /// <summary>
        /// Bounds are inclusive. Alarm fields are checked only when AlarmEnbled; with alarms off,
        /// the limits may hold anything.
        /// </summary>
        public bool IsLegal()
        {
            if (TimeZone < -12 || TimeZone > 14 || TimeZone < -12 || TimeZone > 14 || Hours >= 24 || Minutes >= 60 ||
                Seconds >= 60 || DelayStartTime > 1000)
            {
                return false;
            }
            else
            {
                if (AlarmEnbled)
                {
                    if (IntervalOfAlarm < 0 || IntervalOfAlarm > 255)
                    {
                        return false;
                    }
                    if (this.SoundAlarmEnbled != false && this.SoundAlarmEnbled != true)
                    {
                        return false;
                    }
                    // Rejects AlarmMode values outside the two members, such as a cast integer.
                    if (this.AlarmMode != AlarmMode.Cumulative && this.AlarmMode != AlarmMode.Consecutive)
                    {
                        return false;
                    }
                    // Humidity has only an upper bound of 100, so a negative humidity limit
                    // passes.
                    if (HighLimitHumidity1 > 100.0M || LowLimitHumidity1 > 100.0M || HighLimitHumidity2 > 100.0M
                        || LowLimitHumidity2 > 100.0M || HighLimitTemperature1 > 50.0M || LowLimitTemperature1 > 50.0M
                        || HighLimitTemperature2 > 50.0M || LowLimitTemperature2 > 50.0M || HighLimitTemperature1 < -40.0M
                        || LowLimitTemperature1 < -40.0M || HighLimitTemperature2 < -40.0M || LowLimitTemperature2 < -40.0M)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        /// <summary>
        /// Note * 1000 seconds in whole days, truncated by integer division: Note = 600 gives
        /// 600000 / 86400 = 6.
        /// </summary>
        public void CalculateDaysFormNote()
        {
            DaysFromNote = (Note * 1000) / (3600 * 24);
        }
        
    }

    /// <summary>
    /// None is 0, the default for a new model. Set writes device information only in None,
    /// ConfigurationSet refuses Ready and Running, and running information is read only in Running
    /// or Stopped.
    /// </summary>
    public enum ConfigStatus
    {
        gConfigNone_c = 0,
        gConfigReady_c,
        gConfigRunning_c,
        gConfigStoped_c,
    }
    /// <summary>
    /// IsLegal accepts only these two values.
    /// </summary>
    public enum AlarmMode
    {
        Cumulative,
        Consecutive,
    }
}
