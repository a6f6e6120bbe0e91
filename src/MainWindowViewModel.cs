/*
 * Drives the main window by keeping two copies of each device record: the FromDevice properties
 * are filled from device replies, and the Now properties are edited by the user and written back.
 * Requests go out through an IHIDService and answers return as events, so a read is a chain in
 * which each handler asks for the next block only when the last one is valid. A one-second
 * DispatcherTimer refreshes clock fields and restarts that chain on seconds divisible by five.
 * Writing runs the other way: ConfigurationSet validates and sends ConfigurationNow, and its
 * success event sends the remark.
 */
using ValriVia;
using QuasaRex;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace ValriVia
{
    public class MainWindowViewModel:NotificationObject
    {
        private ResourceDictionary langRd = null;
        /// <summary>
        /// Static, so every instance of the view model shares it; the constructor creates, wires
        /// and starts it.
        /// </summary>
        private static DispatcherTimer _dateTimeTimer;

        /// <summary>
        /// Device replies arrive as events, and each handler below requests the next block. One
        /// ShowDeviceMsg call therefore walks status, information, configuration, remark, then
        /// running information.
        /// </summary>
        IHIDService hIDService;
        /// <summary>
        /// Only the detection event sets this. ShowDeviceMsg reads it to choose between polling the
        /// device and marking every cached record invalid.
        /// </summary>
        private bool isDeviceFinded;
        public bool IsDeviceFinded
        {
            get
            {
                return isDeviceFinded;
            }
            set
            {
                if (isDeviceFinded == value) return;
                isDeviceFinded = value;
                this.RaisePropertyChanged("IsDeviceFinded");
            }
        }

        private FlushTime flushTime = new FlushTime();
        public FlushTime FlushTime
        {
            get
            {
                return flushTime;
            }
            set
            {
                if (flushTime == value) return;
                flushTime = value;
                this.RaisePropertyChanged("FlushTime");
            }
        }

        /// <summary>
        /// Each information reply replaces this object; PropertyChanged fires only when a different
        /// instance arrives.
        /// </summary>
        private DeviceInformationModel deviceInformationFromDevice = new DeviceInformationModel();
        public DeviceInformationModel DeviceInformationFromDevice
        {
            get
            {
                return deviceInformationFromDevice;
            }
            set
            {
                if (deviceInformationFromDevice == value) return;
                deviceInformationFromDevice = value;
                this.RaisePropertyChanged("DeviceInformationFromDevice");
            }
        }

        /// <summary>
        /// This is the copy that Set writes. The timer overwrites its ManufactureDateTime with the
        /// PC's local time on every tick.
        /// </summary>
        private DeviceInformationModel deviceInformationNow = new DeviceInformationModel();
        public DeviceInformationModel DeviceInformationNow
        {
            get
            {
                return deviceInformationNow;
            }
            set
            {
                if (deviceInformationNow == value) return;
                deviceInformationNow = value;
                this.RaisePropertyChanged("DeviceInformationNow");
            }
        }

        /// <summary>
        /// This is the first block of each read chain, and its IsValid decides whether the chain
        /// continues.
        /// </summary>
        private DeviceStatusModel deviceStatusFromDevice = new DeviceStatusModel();
        public DeviceStatusModel DeviceStatusFromDevice
        {
            get
            {
                return deviceStatusFromDevice;
            }
            set
            {
                if (deviceStatusFromDevice == value) return;
                deviceStatusFromDevice = value;
                this.RaisePropertyChanged("DeviceStatusFromDevice");
            }
        }

        /// <summary>
        /// Each configuration reply replaces this object, and the remark handler then updates it in
        /// place. Its Note also feeds the stop-time arithmetic for running information, which
        /// arrives later in the same chain.
        /// </summary>
        private ConfigurationModel configurationFromDevice = new ConfigurationModel();
        public ConfigurationModel ConfigurationFromDevice
        {
            get
            {
                return configurationFromDevice;
            }
            set
            {
                if (configurationFromDevice == value) return;
                configurationFromDevice = value;
                this.RaisePropertyChanged("ConfigurationFromDevice");
            }
        }
        /// <summary>
        /// This is the configuration the user edits and ConfigurationSet sends.
        /// ConfigurationSynchronize copies device values into it on demand, and both the checkbox
        /// setters and the information handler zero some of its limits.
        /// </summary>
        private ConfigurationModel configurationNow = new ConfigurationModel();
        public ConfigurationModel ConfigurationNow
        {
            get
            {
                return configurationNow;
            }
            set
            {
                if (configurationNow == value) return;
                configurationNow = value;
                this.RaisePropertyChanged("ConfigurationNow");
            }
        }

        private RunningInformationModel runningInformationFromDevice= new RunningInformationModel();
        public RunningInformationModel RunningInformationFromDevice
        {
            get
            {
                return runningInformationFromDevice;
            }
            set
            {
                if (runningInformationFromDevice == value) return;
                runningInformationFromDevice = value;
                this.RaisePropertyChanged("RunningInformationFromDevice");
            }
        }

        /// <summary>
        /// Holds the display name matching the device's time-zone number; when no list entry
        /// matches, it keeps its earlier value.
        /// </summary>
        private string timeZoneFromDevice;
        public string TimeZoneFromDevice
        {
            get
            {
                return timeZoneFromDevice;
            }
            set
            {
                if (timeZoneFromDevice == value) return;
                timeZoneFromDevice = value;
                this.RaisePropertyChanged("TimeZoneFromDevice");
            }
        }

        /// <summary>
        /// Thirty-six offsets from -12 to +14 hours, some on the half hour. Matching against these
        /// numbers uses exact double equality, which works because each listed value is a whole or
        /// half number and so exactly representable.
        /// </summary>
        private ObservableCollection<TimeZoneItem> timeZoneList = new ObservableCollection<TimeZoneItem>
        {
            new TimeZoneItem{TimeZoneName="UTC-12:00",TimeZoneNumber=-12},
            new TimeZoneItem{TimeZoneName="UTC-11:00 ",TimeZoneNumber=-11},
            new TimeZoneItem{TimeZoneName="UTC-10:00 ",TimeZoneNumber=-10},
            new TimeZoneItem{TimeZoneName="UTC-09:30 ",TimeZoneNumber=-9.5},
            new TimeZoneItem{TimeZoneName="UTC-09:00 ",TimeZoneNumber=-9},
            new TimeZoneItem{TimeZoneName="UTC-08:00 ",TimeZoneNumber=-8},
            new TimeZoneItem{TimeZoneName="UTC-07:00 ",TimeZoneNumber=-7},
            new TimeZoneItem{TimeZoneName="UTC-06:00 ",TimeZoneNumber=-6},
            new TimeZoneItem{TimeZoneName="UTC-05:00 ",TimeZoneNumber=-5},
            new TimeZoneItem{TimeZoneName="UTC-04:00 ",TimeZoneNumber=-4},
            new TimeZoneItem{TimeZoneName="UTC-03:30 ",TimeZoneNumber=-3.5},
            new TimeZoneItem{TimeZoneName="UTC-03:00 ",TimeZoneNumber=-3},
            new TimeZoneItem{TimeZoneName="UTC-02:00 ",TimeZoneNumber=-2},
            new TimeZoneItem{TimeZoneName="UTC-01:00 ",TimeZoneNumber=-1},
            new TimeZoneItem{TimeZoneName="UTC+00:00 ",TimeZoneNumber=0},
            new TimeZoneItem{TimeZoneName="UTC+01:00 ",TimeZoneNumber=1},
            new TimeZoneItem{TimeZoneName="UTC+02:00 ",TimeZoneNumber=2},
            new TimeZoneItem{TimeZoneName="UTC+03:00 ",TimeZoneNumber=3},
            new TimeZoneItem{TimeZoneName="UTC+03:30 ",TimeZoneNumber=3.5},
            new TimeZoneItem{TimeZoneName="UTC+04:00 ",TimeZoneNumber=4},
            new TimeZoneItem{TimeZoneName="UTC+04:30 ",TimeZoneNumber=4.5},
            new TimeZoneItem{TimeZoneName="UTC+05:00 ",TimeZoneNumber=5},
            new TimeZoneItem{TimeZoneName="UTC+05:30 ",TimeZoneNumber=5.5},
            new TimeZoneItem{TimeZoneName="UTC+06:00 ",TimeZoneNumber=6},
            new TimeZoneItem{TimeZoneName="UTC+06:30 ",TimeZoneNumber=6.5},
            new TimeZoneItem{TimeZoneName="UTC+07:00 ",TimeZoneNumber=7},
            new TimeZoneItem{TimeZoneName="UTC+08:00 ",TimeZoneNumber=8},
            new TimeZoneItem{TimeZoneName="UTC+08:30 ",TimeZoneNumber=8.5},
            new TimeZoneItem{TimeZoneName="UTC+09:00 ",TimeZoneNumber=9},
            new TimeZoneItem{TimeZoneName="UTC+09:30 ",TimeZoneNumber=9.5 },
            new TimeZoneItem{TimeZoneName="UTC+10:00 ",TimeZoneNumber=10},
            new TimeZoneItem{TimeZoneName="UTC+10:30 ",TimeZoneNumber=10.5},
            new TimeZoneItem{TimeZoneName="UTC+11:00 ",TimeZoneNumber=11},
            new TimeZoneItem{TimeZoneName="UTC+12:00 ",TimeZoneNumber=12},
            new TimeZoneItem{TimeZoneName="UTC+13:00 ",TimeZoneNumber=13},
            new TimeZoneItem{TimeZoneName="UTC+14:00 ",TimeZoneNumber=14},
        };
        public ObservableCollection<TimeZoneItem> TimeZoneList
        {
            get
            {
                return timeZoneList;
            }
            set
            {
                if (timeZoneList == value) return;
                timeZoneList = value;
                this.RaisePropertyChanged("TimeZoneList");
            }
        }

        /// <summary>
        /// Must not be null once the timer runs, because ShowCurTimer and FillInConfiguration read
        /// its TimeZoneNumber without a check.
        /// </summary>
        private TimeZoneItem selectedTimeZoneItem;
        public TimeZoneItem SelectedTimeZoneItem
        {
            get
            {
                return selectedTimeZoneItem;
            }
            set
            {
                if (selectedTimeZoneItem == value) return;
                selectedTimeZoneItem = value;
                this.RaisePropertyChanged("SelectedTimeZoneItem");
            }
        }

        /// <summary>
        /// Starts at the same path that Maximum sets when returning to Normal, so the image matches
        /// the initial window state.
        /// </summary>
        private string imgPathOfMaximum = "/img/3.png";
        public string ImgPathOfMaximum
        {
            get
            {
                return imgPathOfMaximum;
            }
            set
            {
                if (imgPathOfMaximum == value) return;
                imgPathOfMaximum = value;
                this.RaisePropertyChanged("ImgPathOfMaximum");
            }
        }

        /// <summary>
        /// Unchecking zeroes both logger temperature limits in ConfigurationNow before notifying,
        /// while checking leaves them as they are. ConfigurationSet checks limit order only for
        /// channels whose box is ticked.
        /// </summary>
        private bool isTemperatureOfLoggerSensorChecked;
        public bool IsTemperatureOfLoggerSensorChecked
        {
            get
            {
                return isTemperatureOfLoggerSensorChecked;
            }
            set
            {
                if (isTemperatureOfLoggerSensorChecked == value) return;
                isTemperatureOfLoggerSensorChecked = value;
                if (!isTemperatureOfLoggerSensorChecked)
                {
                    ConfigurationNow.HighLimitTemperature1 = 0.0M;
                    ConfigurationNow.LowLimitTemperature1 = 0.0M;
                }
                this.RaisePropertyChanged("IsTemperatureOfLoggerSensorChecked");
            }
        }
        /// <summary>
        /// Follows the same pattern for the probe temperature pair, HighLimitTemperature2 and
        /// LowLimitTemperature2.
        /// </summary>
        private bool isTemperatureOfProbeSensorChecked;
        public bool IsTemperatureOfProbeSensorChecked
        {
            get
            {
                return isTemperatureOfProbeSensorChecked;
            }
            set
            {
                if (isTemperatureOfProbeSensorChecked == value) return;
                isTemperatureOfProbeSensorChecked = value;
                if (!isTemperatureOfProbeSensorChecked)
                {
                    ConfigurationNow.HighLimitTemperature2 = 0.0M;
                    ConfigurationNow.LowLimitTemperature2 = 0.0M;
                }
                this.RaisePropertyChanged("IsTemperatureOfProbeSensorChecked");
            }
        }

        /// <summary>
        /// Follows the same pattern for the first humidity pair; the second humidity pair has no
        /// such flag.
        /// </summary>
        private bool isHumidityOfLoggerSensorChecked;
        public bool IsHumidityOfLoggerSensorChecked
        {
            get
            {
                return isHumidityOfLoggerSensorChecked;
            }
            set
            {
                if (isHumidityOfLoggerSensorChecked == value) return;
                isHumidityOfLoggerSensorChecked = value;
                if (!isHumidityOfLoggerSensorChecked)
                {
                    ConfigurationNow.HighLimitHumidity1 = 0.0M;
                    ConfigurationNow.LowLimitHumidity1 = 0.0M;
                }
                this.RaisePropertyChanged("IsHumidityOfLoggerSensorChecked");
            }
        }

        /// <summary>
        /// Each command gets its ExecuteAction in the constructor, and the window commands expect
        /// the Window itself as their parameter.
        /// </summary>
        public DelegateCommand SetCommand { get; set; }
        public DelegateCommand StopCommand { get; set; }
        public DelegateCommand ClearDataCommand { get; set; }
        public DelegateCommand GenerateCSVCommand { get; set; }
        public DelegateCommand GeneratePDFCommand { get; set; }

        public DelegateCommand ConfigurationSetCommand { get; set; }
        public DelegateCommand ConfigurationSynchronizeCommand { get; set; }

        public DelegateCommand CloseWindowCommand { get; set; }
        public DelegateCommand MinimumCommand { get; set; }
        public DelegateCommand MaximumCommand { get; set; }

        public DelegateCommand AutoFlushCommand { get; set; }

        public MainWindowViewModel()
        {
            SetCommand = new DelegateCommand();
            SetCommand.ExecuteAction = Set;
            ClearDataCommand = new DelegateCommand();
            ClearDataCommand.ExecuteAction = ClearData;
            GenerateCSVCommand = new DelegateCommand();
            GenerateCSVCommand.ExecuteAction = GenerateCSV;
            GeneratePDFCommand = new DelegateCommand();
            GeneratePDFCommand.ExecuteAction = GeneratePDF;

            ConfigurationSetCommand = new DelegateCommand();
            ConfigurationSetCommand.ExecuteAction = ConfigurationSet;
            ConfigurationSynchronizeCommand = new DelegateCommand();
            ConfigurationSynchronizeCommand.ExecuteAction = ConfigurationSynchronize;

            CloseWindowCommand = new DelegateCommand();
            CloseWindowCommand.ExecuteAction = CloseWindow;
            MaximumCommand = new DelegateCommand();
            MaximumCommand.ExecuteAction = Maximum;
            MinimumCommand = new DelegateCommand();
            MinimumCommand.ExecuteAction = Minimum;

            StopCommand = new DelegateCommand();
            StopCommand.ExecuteAction = Stop;

            // Every reply handler is attached before the FlushDevice call at the end of the
            // constructor.
            hIDService = new HIDService();
            hIDService.OnConfigurationArrived += Device_OnConfigurationArrived;
            hIDService.OnDeviceInformationArrived += Device_OnInformationArrived;
            hIDService.OnDeviceStatusArrived += Device_OnDeviceStatusArrived;
            hIDService.OnDeviceRemarkArrived += Device_OnDeviceRemarkArrived;
            hIDService.OnRunningInformationArrived += Device_OnRunningInformationArrived;
            hIDService.OnReplyOnCommandArrived += Device_OnReplyOnCommandArrived;
            hIDService.OnDeviceDetectedStatusArrived += OnDeviceDetectedStatusArrived;
            hIDService.OnSetConfigurationSuccessArrived += OnSetConfigurationSuccessArrived;

            // ShowCurTimer reads the selection from the first tick on: the PC's own UTC offset,
            // else UTC+00:00.
            double localTimeZone = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours;
            // Example: a PC at UTC+05:45 has an offset of 5.75, which has no entry, so UTC+00:00
            // is chosen. First cannot throw because the list contains 0.
            SelectedTimeZoneItem = timeZoneList.FirstOrDefault(item => item.TimeZoneNumber == localTimeZone)
                ?? timeZoneList.First(item => item.TimeZoneNumber == 0);

            // Ticks run on the dispatcher of the creating thread, so the handler updates bound
            // properties on the UI thread.
            _dateTimeTimer = new DispatcherTimer();
            _dateTimeTimer.Tick += new EventHandler(ShowCurTimer);
            _dateTimeTimer.Interval = new TimeSpan(0, 0, 0, 1, 0);
            _dateTimeTimer.Start();

            // Called last, after the handlers, the time-zone selection and the timer are all in
            // place.
            hIDService.FlushDevice();
        }

        /// <summary>
        /// Configuration and remark are written in two steps. The remark goes out only after the
        /// configuration write reports success.
        /// </summary>
        private void OnSetConfigurationSuccessArrived(object sender, bool args)
        {
            hIDService.SetRemark(ConfigurationNow.Remark);
        }

        /// <summary>
        /// This is the only place IsDeviceFinded changes.
        /// </summary>
        private void OnDeviceDetectedStatusArrived(object sender, bool args)
        {
            IsDeviceFinded = args;
        }

        /// <summary>
        /// A false reply shows the localized FAILURE string, and a true one restarts the read chain
        /// at once instead of waiting for the next five-second tick.
        /// </summary>
        private void Device_OnReplyOnCommandArrived(object sender, bool args)
        {
            if (!args)
            {
                MessageBox.Show((string)Application.Current.FindResource("FAILURE"));
            }
            else
            {
                ShowDeviceMsg();
            }
        }

        /// <summary>
        /// Stop time is start plus (Offset1 - 1) times Note seconds, where Note comes from
        /// ConfigurationFromDevice, which the chain reads before this block. Example: Offset1 = 10
        /// and Note = 60 give 540 seconds, nine minutes after start. An Offset1 of 1, 0 or less
        /// leaves stop equal to start. Both branches store the reply object itself and then change
        /// its StopRunningTime.
        /// </summary>
        private void Device_OnRunningInformationArrived(object sender, RunningInformationModel args)
        {
            if (args.Offset1 > 0)
            {
                RunningInformationFromDevice = args;
                RunningInformationFromDevice.StopRunningTime = RunningInformationFromDevice.StartRunningTime.AddSeconds(
                    (RunningInformationFromDevice.Offset1-1) * ConfigurationFromDevice.Note);
            }
            else 
            {
                RunningInformationFromDevice = args;
                RunningInformationFromDevice.StopRunningTime = RunningInformationFromDevice.StartRunningTime;
            }
        }

        /// <summary>
        /// Writes the remark into the existing ConfigurationFromDevice instead of replacing it, so
        /// ConfigurationFromDevice's own PropertyChanged is not raised here.
        /// </summary>
        private void Device_OnDeviceRemarkArrived(object sender, string args)
        {
            ConfigurationFromDevice.Remark = args;
            // Matches the number exactly; for example, TimeZone 5.5 finds the UTC+05:30 entry.
            for (int i = 0; i < timeZoneList.Count; i++)
            {
                if (timeZoneList[i].TimeZoneNumber == ConfigurationFromDevice.TimeZone)
                {
                    TimeZoneFromDevice = TimeZoneList[i].TimeZoneName;
                    break;
                }
            }
            // Running information is fetched only in the running or stopped state; in None or
            // Ready the chain ends at the remark.
            if (ConfigurationFromDevice.ConfigurationStatus == ConfigStatus.gConfigRunning_c || 
                ConfigurationFromDevice.ConfigurationStatus == ConfigStatus.gConfigStoped_c)
            {
                hIDService.GetRunningInformation();
            }
        }

        /// <summary>
        /// An invalid status ends the chain here, and nothing later is requested.
        /// </summary>
        private void Device_OnDeviceStatusArrived(object sender, DeviceStatusModel args)
        {
            DeviceStatusFromDevice = args;
            if (DeviceStatusFromDevice.IsValid)
            {
                hIDService.GetDeviceInformation();
            }
        }

        private void Device_OnInformationArrived(object sender, DeviceInformationModel args)
        {
            DeviceInformationFromDevice = args;
            if (DeviceInformationFromDevice.IsValid)
            {
                // The device type decides which limit pair is cleared. TH1XD_EMR00 loses the
                // external sensor and its probe temperature limits, and every other type loses the
                // first humidity limits.
                ConfigurationNow.DeviceType = DeviceInformationFromDevice.DeviceType; 
                if(ConfigurationNow.DeviceType == DeviceType.TH1XD_EMR00)
                {
                    ConfigurationNow.IsExternalSensorEnabled = false;
                    ConfigurationNow.HighLimitTemperature2 = 0.0M;
                    ConfigurationNow.LowLimitTemperature2 = 0.0M;
                }
                else
                {
                    ConfigurationNow.HighLimitHumidity1 = 0.0M;
                    ConfigurationNow.LowLimitHumidity1 = 0.0M;
                }
                // Days are recomputed only when IsLegal holds, but the configuration is requested
                // either way.
                if (ConfigurationNow.IsLegal())
                    ConfigurationNow.CalculateDaysFormNote();
                hIDService.GetConfiguration();
            }
        }

        /// <summary>
        /// An invalid configuration ends the chain before the remark is read.
        /// </summary>
        void Device_OnConfigurationArrived(object sender, ConfigurationModel args)
        {
            // Even an invalid reply becomes the shown value before the check.
            ConfigurationFromDevice = args;
            if (ConfigurationFromDevice.IsValid)
            {
                hIDService.GetRemark();
            }
        }

        /// <summary>
        /// With a device present, this starts a new read chain. Without one, it marks every cached
        /// record invalid, turns the alarm off in ConfigurationNow and resets the status to None,
        /// which is the status Set accepts.
        /// </summary>
        void ShowDeviceMsg()
        {
            if (IsDeviceFinded)
            {
                hIDService.GetDeviceStatus();
            }
            else
            {
                DeviceStatusFromDevice.IsValid = false;
                DeviceInformationFromDevice.IsValid =false;
                ConfigurationFromDevice.IsValid =false;
                ConfigurationNow.AlarmEnbled = false;

                ConfigurationFromDevice.ConfigurationStatus = ConfigStatus.gConfigNone_c;
            }
        }

        /// <summary>
        /// Example: at 08:00 UTC with UTC+05:30 selected, ConfiguratedTime becomes 13:30, and
        /// AddHours keeps the Utc Kind of UtcNow.
        /// </summary>
        void ShowCurTimer(object sender, EventArgs e)
        {
            DeviceInformationNow.ManufactureDateTime = DateTime.Now;
            ConfigurationNow.ConfiguratedTime = DateTime.UtcNow.AddHours(SelectedTimeZoneItem.TimeZoneNumber);
            // Polling follows the wall-clock second, not a tick count, so a chain starts about
            // every five seconds. DispatcherTimer timing is not exact, so a tick delayed past such
            // a second misses that poll.
            if (DateTime.Now.Second % 5 == 0)
                ShowDeviceMsg();
        }

        /// <summary>
        /// The parameter must be the Window; any other value leaves window null and the next line
        /// throws.
        /// </summary>
        private void Minimum(object parameter)
        {
            Window window = parameter as Window;
            window.WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// Follows the same parameter rule as Minimum, and the image path follows the new state:
        /// 3.png for Normal and 4.png for Maximized.
        /// </summary>
        private void Maximum(object parameter)
        {
            Window window = parameter as Window;
            if (window.WindowState == System.Windows.WindowState.Maximized)
            {
                window.WindowState = WindowState.Normal;
                ImgPathOfMaximum = "/img/3.png";
            }
            else
            {
                window.WindowState = WindowState.Maximized;
                ImgPathOfMaximum = "/img/4.png";
            }
        }
        /// <summary>
        /// Follows the same parameter rule as Minimum.
        /// </summary>
        private void CloseWindow(object parameter)
        {
            Window window = parameter as Window;
            window.Close();
        }

        /// <summary>
        /// Unlike Set and ConfigurationSet, this sends its request without a status check first.
        /// </summary>
        private void Stop(object parameter)
        {
            hIDService.StopRecording();
        }
        private void ClearData(object parameter)
        {
            hIDService.ClearData();
        }
        /// <summary>
        /// Both export commands only show the localized DEVELOP string.
        /// </summary>
        private void GenerateCSV(object parameter)
        {
            MessageBox.Show((string)Application.Current.FindResource("DEVELOP"));
        }

        private void GeneratePDF(object parameter)
        {
            MessageBox.Show((string)Application.Current.FindResource("DEVELOP"));
        }

        /// <summary>
        /// Copies the device configuration into ConfigurationNow field by field, so the object the
        /// view binds to stays the same.
        /// </summary>
        private void ConfigurationSynchronize(object parameter)
        {
            ConfigurationNow.IsFahrenheitDisplay = ConfigurationFromDevice.IsFahrenheit;
            ConfigurationNow.IsFahrenheit = ConfigurationFromDevice.IsFahrenheit;
            ConfigurationNow.IsMarkEventEnabled = ConfigurationFromDevice.IsMarkEventEnabled;
            ConfigurationNow.Remark = ConfigurationFromDevice.Remark;

            // The selection moves only on an exact match; otherwise the current selection stays.
            for (int i = 0; i < timeZoneList.Count; i++)
            {
                if (timeZoneList[i].TimeZoneNumber == ConfigurationFromDevice.TimeZone)
                {
                    SelectedTimeZoneItem = timeZoneList[i];
                    break;
                }
            }
            ConfigurationNow.Hours = ConfigurationFromDevice.Hours;
            ConfigurationNow.Minutes = ConfigurationFromDevice.Minutes;
            ConfigurationNow.Seconds = ConfigurationFromDevice.Seconds;
            ConfigurationNow.IsDisplayDuration = ConfigurationFromDevice.IsDisplayDuration;
            ConfigurationNow.RecordMode = ConfigurationFromDevice.RecordMode;
            ConfigurationNow.IsExternalSensorEnabled = ConfigurationFromDevice.IsExternalSensorEnabled;
            ConfigurationNow.DelayStartTime = ConfigurationFromDevice.DelayStartTime;
            ConfigurationNow.IsDisableStopFunction = ConfigurationFromDevice.IsDisableStopFunction;

            // Alarm details are copied only when the device has alarms on; with alarms off,
            // ConfigurationNow keeps its earlier mode, interval and limits.
            ConfigurationNow.AlarmEnbled = ConfigurationFromDevice.AlarmEnbled;
            if (ConfigurationNow.AlarmEnbled)
            {
                ConfigurationNow.AlarmMode = ConfigurationFromDevice.AlarmMode;
                ConfigurationNow.IntervalOfAlarm = ConfigurationFromDevice.IntervalOfAlarm;
                ConfigurationNow.SoundAlarmEnbled = ConfigurationFromDevice.SoundAlarmEnbled;

                // A channel counts as enabled on the device when its high limit exceeds its low
                // limit. Example: high 30.0 and low 2.0 tick the box and copy both. High 0 and low
                // 0 untick it, and if it was ticked, that setter zeroes Now's limits.
                if (ConfigurationFromDevice.HighLimitTemperature1 > ConfigurationFromDevice.LowLimitTemperature1)
                {
                    IsTemperatureOfLoggerSensorChecked = true;
                    ConfigurationNow.HighLimitTemperature1 = ConfigurationFromDevice.HighLimitTemperature1;
                    ConfigurationNow.LowLimitTemperature1 = ConfigurationFromDevice.LowLimitTemperature1;
                }
                else
                {
                    IsTemperatureOfLoggerSensorChecked = false;
                }

                if (ConfigurationFromDevice.HighLimitTemperature2 > ConfigurationFromDevice.LowLimitTemperature2)
                {
                    IsTemperatureOfProbeSensorChecked = true;
                    ConfigurationNow.HighLimitTemperature2 = ConfigurationFromDevice.HighLimitTemperature2;
                    ConfigurationNow.LowLimitTemperature2 = ConfigurationFromDevice.LowLimitTemperature2;

                }
                else
                {
                    IsTemperatureOfProbeSensorChecked = false;
                }

                if (ConfigurationFromDevice.HighLimitHumidity1 > ConfigurationFromDevice.LowLimitHumidity1)
                {
                    IsHumidityOfLoggerSensorChecked = true;
                    ConfigurationNow.HighLimitHumidity1 = ConfigurationFromDevice.HighLimitHumidity1;
                    ConfigurationNow.LowLimitHumidity1 = ConfigurationFromDevice.LowLimitHumidity1;

                }
                else
                {
                    IsHumidityOfLoggerSensorChecked = false;
                }

                // The second humidity pair has no box, so its limits are copied when correctly
                // ordered and otherwise left unchanged.
                if (ConfigurationFromDevice.HighLimitHumidity2 > ConfigurationFromDevice.LowLimitHumidity2)
                {
                    ConfigurationNow.HighLimitHumidity2 = ConfigurationFromDevice.HighLimitHumidity2;
                    ConfigurationNow.LowLimitHumidity2 = ConfigurationFromDevice.LowLimitHumidity2;
                }
            }
        }

        private void ConfigurationSet(object parameter)
        {
             if (!(ConfigurationFromDevice.ConfigurationStatus != ConfigStatus.gConfigRunning_c && 
                ConfigurationFromDevice.ConfigurationStatus != ConfigStatus.gConfigReady_c) || ConfigurationFromDevice.IsValid)
            {
               MessageBox.Show((string)Application.Current.FindResource("ERROR_NOT_CLEAR"));
            }
            else if (ConfigurationNow.checkConfiguration())
            {
                // The time zone goes into ConfigurationNow before the limit checks, so it is
                // updated even when a check below rejects the attempt.
                FillInConfiguration();
                
                // Each ticked channel needs its high limit strictly above its low limit, so equal
                // limits such as 25 and 25 are rejected. Unticked channels, whose limits were
                // zeroed, are skipped.
                if (ConfigurationNow.AlarmEnbled)
                {
                    if (IsTemperatureOfLoggerSensorChecked)
                    {
                        if (ConfigurationNow.HighLimitTemperature1 <= ConfigurationNow.LowLimitTemperature1)
                        {
                            MessageBox.Show((string)Application.Current.FindResource("ERROR_INVERSE_PARAMETERS"));
                            return;
                        }
                    }
                    if (IsTemperatureOfProbeSensorChecked)
                    {
                        if (ConfigurationNow.HighLimitTemperature2 <= ConfigurationNow.LowLimitTemperature2)
                        {
                            MessageBox.Show((string)Application.Current.FindResource("ERROR_INVERSE_PARAMETERS"));
                            return;
                        }
                    }
                    if (IsHumidityOfLoggerSensorChecked)
                    {
                        if (ConfigurationNow.HighLimitHumidity1 <= ConfigurationNow.LowLimitHumidity1)
                        {
                            MessageBox.Show((string)Application.Current.FindResource("ERROR_INVERSE_PARAMETERS"));
                            return;
                        }

                    }
                }
                // The success event then triggers the remark write in
                // OnSetConfigurationSuccessArrived.
                hIDService.SetConfiguration(ConfigurationNow);
            }
            else
            {
                MessageBox.Show((string)Application.Current.FindResource("ERROR_INVERSE_PARAMETERS"));
            }
        }

        /// <summary>
        /// Device information can be written only while the device reports no configuration.
        /// ShowDeviceMsg also resets the status to None when no device is found.
        /// </summary>
        private void Set(object parameter)
        {
            if (ConfigurationFromDevice.ConfigurationStatus == ConfigStatus.gConfigNone_c) //没有配置过
                hIDService.SetDeviceInformation(DeviceInformationNow);
            else
                MessageBox.Show((string)Application.Current.FindResource("ERROR_SET_CONFIG"));//提示配置已启动，需要停止
        }

        /// <summary>
        /// Copies the numeric offset of the selection; for example, UTC+09:30 becomes 9.5.
        /// </summary>
        void FillInConfiguration()
        {
            ConfigurationNow.TimeZone = SelectedTimeZoneItem.TimeZoneNumber;
        }

    }


    /// <summary>
    /// Pairs a display name with an offset in hours. The code compares the number, adds it to UTC
    /// and writes it into the configuration, while the name is only shown.
    /// </summary>
    public class TimeZoneItem
    {
        public string TimeZoneName
        {
            get;
            set;
        }

        public double TimeZoneNumber
        {
            get;
            set;
        }
    }

    public class FlushTime
    {
        public string Name
        {
            get;
            set;
        }

        public int Time
        {
            get;
            set;
        }
    }
}
