/*
 * Holds one device configuration as bindable properties, and most setters raise a change
 * notification through RaisePropertyChanged only when the value differs. The interval exists
 * twice: as Note, a count of seconds, and as its Hours/Minutes/Seconds split in shared backing
 * fields. Setting Note re-splits it. Setting a part rebuilds Note only when IsLegal accepts all
 * three parts. Each Note change, and each legal part change, ends in CalculateDaysFormNote, which
 * derives Days from Note, DeviceType and IsExternalSensorEnabled. Switching IsFahrenheitDisplay
 * converts the stored temperature limits to the new unit, and turning AlarmEnbled off resets every
 * limit and alarm setting.
 */
using ValriVia.Validations;
using System;

namespace ValriVia
{
    public partial class ConfigurationModel : NotificationObject
    {
        /// <summary>
        /// Backing fields for the interval split of Note; Note's setter writes them directly and
        /// notifies them, bypassing the Hours/Minutes/Seconds setters so no recursive
        /// recalculation happens.
        /// </summary>
        private int hours = 0;
        private int minutes = 0;
        private int seconds = 0;
        /// <summary>
        /// Days is derived rather than entered: CalculateDaysFormNote rewrites it through the Days
        /// setter whenever the interval is recalculated.
        /// </summary>
        private int days = 0;

        /// <summary>
        /// Unlike the other properties, DeviceType raises no notification and does not recalculate
        /// Days. A new device type only affects Days at the next CalculateDaysFormNote call, for
        /// example from a Note or IsExternalSensorEnabled change.
        /// </summary>
        public DeviceType DeviceType { get; set; }

        private bool isValid;
        /// <summary>
        /// Like most properties in this class, the setter raises PropertyChanged only when the
        /// value changes, so assigning the current value is silent. In the constructor, assignments
        /// that equal the field defaults therefore notify nothing.
        /// </summary>
        public bool IsValid 
        { 
            set 
            {
                if (isValid != value)
                {
                    isValid = value;
                    RaisePropertyChanged("IsValid");
                }                                        
            } 
            get
            {
                return isValid;
            }
        }

        private int sectionNumber;
        public int SectionNumber
        {
            get
            {
                return sectionNumber;
            }
            set
            {
                if (sectionNumber != value)
                {
                    sectionNumber = value;
                    RaisePropertyChanged("SectionNumber");
                }
            }
        }

        private ConfigStatus configurationStatus;
        public ConfigStatus ConfigurationStatus 
        { 
            get
            {
                return configurationStatus;
            }
            set
            {
                if(configurationStatus != value)
                {
                    configurationStatus = value;
                    RaisePropertyChanged("ConfigurationStatus");
                }
            }
        }

        private System.DateTime configuratedTime;
        public System.DateTime ConfiguratedTime
        {
            get
            {
                return configuratedTime;
            }
            set
            {
                if (configuratedTime != value)
                {
                    configuratedTime = value;
                    RaisePropertyChanged("ConfiguratedTime");
                }
            }
        }

        /// <summary>
        /// The ...1 and ...2 limit pairs are stored in whichever unit IsFahrenheitDisplay selects.
        /// The IsFahrenheitDisplay setter converts them in place, while these setters take the
        /// value as given and do not compare it with the low limit.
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
                if (highLimitTemperature1 != value)
                {
                    highLimitTemperature1 = value;
                    RaisePropertyChanged("HighLimitTemperature1");
                }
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
                if (lowLimitTemperature1 != value)
                {
                    lowLimitTemperature1 = value;
                    RaisePropertyChanged("LowLimitTemperature1");
                }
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
                if (highLimitTemperature2 != value)
                {
                    highLimitTemperature2 = value;
                    RaisePropertyChanged("HighLimitTemperature2");
                }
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
                if (lowLimitTemperature2 != value)
                {
                    lowLimitTemperature2 = value;
                    RaisePropertyChanged("LowLimitTemperature2");
                }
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
                if (highLimitHumidity1 != value)
                {
                    highLimitHumidity1 = value;
                    RaisePropertyChanged("HighLimitHumidity1");
                }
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
                if (lowLimitHumidity1 != value)
                {
                    lowLimitHumidity1 = value;
                    RaisePropertyChanged("LowLimitHumidity1");
                }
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
                if (highLimitHumidity2 != value)
                {
                    highLimitHumidity2 = value;
                    RaisePropertyChanged("HighLimitHumidity2");
                }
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
                if (lowLimitHumidity2 != value)
                {
                    lowLimitHumidity2 = value;
                    RaisePropertyChanged("LowLimitHumidity2");
                }
            }
        }

        /// <summary>
        /// Switching the display unit first updates IsFahrenheit, then gives both temperature
        /// validation rules the new unit, then converts the stored limits. The notification for
        /// IsFahrenheitDisplay itself is raised last, after any converted limits have raised
        /// theirs.
        /// </summary>
        private bool isFahrenheitDisplay;
        public bool IsFahrenheitDisplay
        {
            get
            {
                return isFahrenheitDisplay;
            }
            set
            {
                if (isFahrenheitDisplay != value)
                {
                    isFahrenheitDisplay = value;
                    // isFahrenheit now holds the new unit, so the branches below convert toward
                    // it: when it is true the limits are treated as Celsius and converted to
                    // Fahrenheit, otherwise the reverse.
                    this.IsFahrenheit = value;

                    TemperatureLimitValidationRule.setFahrenheit(isFahrenheitDisplay);
                    TemperatureLimitExternalValidationRule.setFahrenheit(isFahrenheitDisplay);
                    // When the alarm is disabled, nothing is converted; only the unit flag and the
                    // validation rules change.
                    if (AlarmEnbled)
                    {
                        // The test is strictly greater, so a pair whose high equals its low, such
                        // as both 0, is left unconverted. E.g. 30 and 10 Celsius become 30*9/5+32
                        // = 86 and 10*9/5+32 = 50 Fahrenheit.
                        if(HighLimitTemperature1>LowLimitTemperature1)
                        {
                            if(isFahrenheit)
                            {
                                HighLimitTemperature1 = CelsiusToFahrenheit(HighLimitTemperature1);
                                LowLimitTemperature1 = CelsiusToFahrenheit(LowLimitTemperature1);
                            }
                            else {
                                HighLimitTemperature1 = FahrenheitToCelsius(HighLimitTemperature1);
                                LowLimitTemperature1 = FahrenheitToCelsius(LowLimitTemperature1);
                            }
                        }
                        // The ...2 pair is converted only while the external sensor is enabled;
                        // otherwise it keeps its old unit although the display unit has changed.
                        if (this.IsExternalSensorEnabled)
                        {
                            if (HighLimitTemperature2 > LowLimitTemperature2)
                            {
                                if (isFahrenheit)
                                {
                                    HighLimitTemperature2 = CelsiusToFahrenheit(HighLimitTemperature2);
                                    LowLimitTemperature2 = CelsiusToFahrenheit(LowLimitTemperature2);
                                }
                                else
                                {
                                    HighLimitTemperature2 = FahrenheitToCelsius(HighLimitTemperature2);
                                    LowLimitTemperature2 = FahrenheitToCelsius(LowLimitTemperature2);
                                }
                            }
                        }
                    }
                    RaisePropertyChanged("IsFahrenheitDisplay");
                }
            }
        }

        /// <summary>
        /// IsFahrenheit mirrors IsFahrenheitDisplay whenever the display setter runs. Setting it
        /// directly converts no limit and does not update the validation rules, which is how the
        /// constructor sets it.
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
                if(isFahrenheit != value)
                {
                    isFahrenheit = value;
                    RaisePropertyChanged("IsFahrenheit");
                }
            }
        }


        private int note;
        public int Note 
        { 
            set 
            {
                if (note != value)
                {
                    note = value;
                    // Integer division and remainder split the total, e.g. 3725 gives hours 1,
                    // minutes 125/60 = 2 and seconds 5. Hours is not capped here, so 40000 gives
                    // 11 hours, outside the range IsLegal accepts.
                    hours = note / 3600;
                    minutes = (note % 3600) / 60;
                    seconds = (note % 60);
                    RaisePropertyChanged("Hours");
                    RaisePropertyChanged("Minutes");
                    RaisePropertyChanged("Seconds");
                    // Days is refreshed before Note is announced, so a handler reacting to Note
                    // already sees the matching Days.
                    CalculateDaysFormNote();
                    RaisePropertyChanged("Note");
                }
            } 
            get
            {
                return note;
            }
        }

        private int delayStartTime;
        public int DelayStartTime 
        { 
            get
            {
                return delayStartTime;
            }
            set
            {
                if (delayStartTime != value)
                {
                    delayStartTime = value;
                    RaisePropertyChanged("DelayStartTime");
                }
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
                if(alarmEnbled != value)
                {
                    alarmEnbled = value;
                    // Turning the alarm off resets the dependent settings through their setters,
                    // so each raises its own notification before AlarmEnbled does. Limits are
                    // zeroed whatever the temperature unit, and turning the alarm back on restores
                    // none of the old values.
                    if (!value)
                    {
                        SoundAlarmEnbled = false;
                        HighLimitHumidity1 = 0;
                        HighLimitHumidity2 = 0;
                        LowLimitHumidity1 = 0;
                        LowLimitHumidity2 = 0;
                        HighLimitTemperature1 = 0;
                        HighLimitTemperature2 = 0;
                        LowLimitTemperature1 = 0;
                        LowLimitTemperature2 = 0;
                        AlarmMode = AlarmMode.Consecutive;
                        IntervalOfAlarm = 0;
                    }
                    RaisePropertyChanged("AlarmEnbled");
                }
            }
        }

        private bool soundAlarmEnbled;
        public bool SoundAlarmEnbled 
        { 
            get
            {
                return soundAlarmEnbled;
            }
            set
            {
                if (soundAlarmEnbled != value)
                {
                    soundAlarmEnbled = value;
                    RaisePropertyChanged("SoundAlarmEnbled");
                }
            }
        }

        private int intervalOfAlarm;
        public int IntervalOfAlarm 
        { 
            get
            {
                return intervalOfAlarm;
            }
            set
            {
                if (intervalOfAlarm != value)
                {
                    intervalOfAlarm = value;
                    RaisePropertyChanged("IntervalOfAlarm");
                }
            }
        }

        private AlarmMode alarmMode;
        public AlarmMode AlarmMode
        {
            get
            {
                return alarmMode;
            }
            set
            {
                if (alarmMode != value)
                {
                    alarmMode = value;
                    RaisePropertyChanged("AlarmMode");
                }
            }
        }

        private double timeZone;
        public double TimeZone 
        { 
            get
            {
                return timeZone;
            }
            set
            {
                if (timeZone != value)
                {
                    timeZone = value;
                    RaisePropertyChanged("TimeZone");
                }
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
                if (isDisableStopFunction != value)
                {
                    isDisableStopFunction = value;
                    RaisePropertyChanged("IsDisableStopFunction");
                }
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
                if (isMarkEventEnabled != value)
                {
                    isMarkEventEnabled = value;
                    RaisePropertyChanged("IsMarkEventEnabled");
                }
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
                if (recordMode != value)
                {
                    recordMode = value;
                    RaisePropertyChanged("RecordMode");
                }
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
                if (isExternalSensorEnabled != value)
                {
                    isExternalSensorEnabled = value;
                    // The sensor mode decides whether CalculateDaysFormNote doubles Days.
                    // Rebuilding Note from the parts normally yields the current Note, so the Note
                    // setter's guard does nothing and this direct CalculateDaysFormNote call is
                    // what refreshes Days. When the parts fail IsLegal, Days keeps its old value.
                    if (IsLegal())
                    {
                        Note = (Hours) * 60 * 60 + Minutes * 60 + Seconds;
                        CalculateDaysFormNote();
                    }
                    RaisePropertyChanged("IsExternalSensorEnabled");
                }
                
            }
        }


        private bool isDisplayDuration;
        public bool IsDisplayDuration
        {
            get { return isDisplayDuration; }
            set
            {
                if (isDisplayDuration != value)
                {
                    isDisplayDuration = value;
                    RaisePropertyChanged("IsDisplayDuration");
                }
            }
        }

        /// <summary>
        /// String != compares content, so assigning an equal string held in another instance raises
        /// no notification.
        /// </summary>
        private string remark;
        public string Remark
        {
            get
            {
                return remark;
            }
            set
            {
                if (remark != value)
                {
                    remark = value;
                    RaisePropertyChanged("Remark");
                }
            }
        }

        /// <summary>
        /// The part setters store the new part first and rebuild Note only if IsLegal accepts all
        /// three parts. An out-of-range part, e.g. Hours 11, stays in its field while Note and Days
        /// keep their old values.
        /// </summary>
        public int Hours 
        { 
            get
            {
                return hours;
            }
            set
            {
                if (hours != value)
                {
                    hours = value;
                    if (IsLegal())
                    {
                        // The explicit CalculateDaysFormNote covers the case where the rebuilt
                        // total equals the current Note, because the Note setter's guard then
                        // skips its own recalculation.
                        Note = (Hours) * 60 * 60 + Minutes * 60 + Seconds;
                        CalculateDaysFormNote();
                    }
                    RaisePropertyChanged("Hours");
                }
            }
        }

        public int Minutes
        {
            get
            {
                return minutes;
            }
            set
            {
                if (minutes != value)
                {
                    minutes = value;
                    if (IsLegal())
                    {
                        // Assigning Note re-splits it, which carries a 60 into the next part:
                        // Hours 1 with Minutes 60 gives Note 7200, and the fields then read Hours
                        // 2 and Minutes 0.
                        Note = (Hours) * 60 * 60 + Minutes * 60 + Seconds;
                        CalculateDaysFormNote();
                    }
                    RaisePropertyChanged("Minutes");
                }
            }
        }

        public int Seconds
        {
            get
            {
                return seconds;
            }
            set
            {
                if (seconds != value)
                {
                    seconds = value;
                    if (IsLegal())
                    {
                        // Seconds 60 carries the same way, e.g. 0:1:60 gives Note 120 and reads
                        // back as 0:2:0.
                        Note = (Hours) * 60 * 60 + Minutes * 60 + Seconds;
                        CalculateDaysFormNote();
                    }
                    RaisePropertyChanged("Seconds");
                }                
            }
        }
        /// <summary>
        /// The setter is public, but any value set here is overwritten by the next
        /// CalculateDaysFormNote.
        /// </summary>
        public int Days
        {
            get
            {
                return days;
            }
            set
            {
                if (days != value)
                {
                    days = value;
                    RaisePropertyChanged("Days");
                }
            }
        }

        /// <summary>
        /// Each assignment goes through its setter, so Note = 60 already runs CalculateDaysFormNote
        /// with DeviceType at its default value and the external sensor off. AlarmEnbled and
        /// IsExternalSensorEnabled receive their field defaults, so their reset and recalculation
        /// branches do not run here.
        /// </summary>
        public ConfigurationModel()
        {
            IsValid = false;
            SectionNumber = 0;
            ConfigurationStatus = ConfigStatus.gConfigNone_c;
            ConfiguratedTime = System.DateTime.Now;
            HighLimitTemperature1 = 0;
            LowLimitTemperature1 = 0;
            HighLimitTemperature2 = 0;
            LowLimitTemperature2 = 0;
            HighLimitHumidity1 = 0;
            LowLimitHumidity1 = 0;
            HighLimitHumidity2 = 0;
            LowLimitHumidity2 = 0;
            // The constructor sets IsFahrenheit rather than IsFahrenheitDisplay, so it neither
            // converts limits nor calls setFahrenheit on the validation rules. Because
            // isFahrenheit is already false, nothing is raised.
            this.IsFahrenheit = false;
            // Note is set before Minutes so Minutes is already 1 when assigned and its setter
            // has nothing to recalculate; both describe a 60 second interval.
            Note = 60;
            Minutes = 1;
            DelayStartTime = 0;
            AlarmEnbled = false;
            SoundAlarmEnbled = false;
            IntervalOfAlarm = 0;
            AlarmMode = AlarmMode.Consecutive;
            TimeZone = 0;
            IsDisableStopFunction = false;
            IsMarkEventEnabled = true;
            RecordMode = RecordMode.Stop_Recording;
            IsExternalSensorEnabled = false;
            IsDisplayDuration = false;
            this.Remark = "None";
        }

        /// <summary>
        /// Returns false as soon as any high limit is below its low limit. Equal limits pass, so
        /// the all-zero defaults are accepted. The ...2 pairs are checked even while the external
        /// sensor is disabled, and the method neither looks at the interval nor sets IsValid.
        /// </summary>
        public bool checkConfiguration()
        {
            //check temperature1
            if (this.HighLimitTemperature1 < this.LowLimitTemperature1)
            {
                return false;
            }

            //check humidity1
            if (this.HighLimitHumidity1 < this.LowLimitHumidity1)
            {
                return false;
            }

            if(HighLimitTemperature2 < LowLimitTemperature2)
            {
                return false;
            }

            if(HighLimitHumidity2 <  LowLimitHumidity2)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts Hours 0 to 10 and Minutes and Seconds 0 to 60 inclusive, but not all three zero.
        /// The largest accepted Note is therefore 10*3600 + 60*60 + 60 = 39660 seconds, and 0:0:0,
        /// which would give Note 0, is rejected.
        /// </summary>
        public bool IsLegal()
        {
            if (Hours >= 0 && Hours <= 10 && Minutes >= 0 && Minutes <= 60 && Seconds >= 0 && Seconds <= 60 && !(Hours == 0 && Minutes == 0 && Seconds == 0))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts Note seconds to whole days scaled by 16000, truncating at each integer
        /// division. E.g. Note 5400 gives 16000*5400/86400 = 1000, and Note 60 gives
        /// 960000/60/60/24 = 11. Within the IsLegal range, 16000 * Note is at most 634560000, below
        /// int.MaxValue.
        /// </summary>
        public void CalculateDaysFormNote()
        {
            int perChannelDays = 16000 * Note / 60 / 60 / 24;
            // The TH1XD_EMR00 device type and an enabled external sensor both keep the per-channel
            // figure; every other case doubles it, e.g. 1000 becomes 2000.
            if (DeviceType == DeviceType.TH1XD_EMR00)
            {
                Days = perChannelDays;
            }
            else if (IsExternalSensorEnabled == true)
            {
                Days = perChannelDays;
            }
            else
            {
                Days = perChannelDays * 2;
            }
        }
            
        
        /// <summary>
        /// Works in exact decimal tenths of a degree and rounds to the nearest, e.g. 98.6 gives
        /// 986, (666*5)/9 = 370, so 37.0.
        /// </summary>
        public decimal FahrenheitToCelsius(decimal temperature)
        {
            // A second decimal is carried into the rounding, e.g. 100.05 gives 1000.5 - 320 =
            // 680.5, times 5 over 9 is about 378.06, rounded to 378, so 37.8.
            return Math.Round((temperature * 10 - 320) * 5 / 9) / 10;
        }


        /// <summary>
        /// Exact decimal arithmetic, e.g. 37 gives 98.6, so a Celsius-Fahrenheit-Celsius round trip
        /// gives back the limit it started from.
        /// </summary>
        public decimal CelsiusToFahrenheit(decimal temperature)
        {
            // The result is not rounded, so a one-decimal Celsius value can give two decimals,
            // e.g. 37.8 gives 340.2/5 + 32 = 100.04.
            return (temperature * 9 / 5) + 32;
        }
    }
}
