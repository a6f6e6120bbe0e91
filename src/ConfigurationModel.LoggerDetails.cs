/*
 * Adds logger details to the partial ConfigurationModel: a fixed 1970-01-01 base time, device
 * flags, a logger ID and a day count. Of the properties here, only IsWirelessConnection and
 * DaysFromNote notify bindings, and only when the value really changes. It also declares
 * ConfigStatus, whose implicit values run from 0 to 3, and the two AlarmMode choices.
 */
using System;
using System.IO.Ports;
using System.Windows;

namespace ValriVia
{
    public partial class ConfigurationModel : NotificationObject
    {
        /// <summary>
        /// A public field, not a property, so WPF bindings cannot observe it; its Kind is
        /// Unspecified.
        /// </summary>
        public DateTime DateTimeBase = new DateTime(1970, 1, 1, 0, 0, 0);

        /// <summary>
        /// This one raises no PropertyChanged, so bindings do not see changes made to it.
        /// </summary>
        public bool IsV2Device
        {
            get;set;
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

        public string LoggerID
        {
            get;set;
        }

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
    }

    public enum ConfigStatus
    {
        gConfigNone_c = 0,
        gConfigReady_c,
        gConfigRunning_c,
        gConfigStoped_c,
    }
    public enum AlarmMode
    {
        Cumulative,
        Consecutive,
    }
}
