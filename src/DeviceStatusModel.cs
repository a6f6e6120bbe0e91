/*
 * Holds the decoded reply of CDCService.GetDeviceStatus as properties that call
 * RaisePropertyChanged when they change. Each setter returns early on an equal value, so a
 * notification is raised only for a real change.
 */
using System;

namespace ValriVia
{
    public class DeviceStatusModel : NotificationObject
    {
        private bool isValid;
        private DeviceStatus deviceStatus;
        private bool isAlarming;
        /// <summary>
        /// Holds reply byte 6 as read, with no scaling.
        /// </summary>
        private byte battery;
        private DateTime deviceDateTimeNow;
        private string alias;
        /// <summary>
        /// Holds the 32-bit value from reply bytes 33..36.
        /// </summary>
        private int maxOffset;

        public bool IsValid {
            get {
                return this.isValid;
            }
            set {
                if (isValid == value)
                    return;

                this.isValid = value;
                RaisePropertyChanged("IsValid");
            }
        }
        public DeviceStatus DeviceStatus {
            get {
                return this.deviceStatus;
            }
            set {
                if (this.deviceStatus == value)
                    return;

                this.deviceStatus = value;
                RaisePropertyChanged("DeviceStatus");
            }
        }
        public bool IsAlarming {
            get {
                return this.isAlarming;
            }
            set {
                if (this.isAlarming == value)
                    return;

                this.isAlarming = value;
                RaisePropertyChanged("IsAlarming");
            }
        }
        public byte Battery {
            get {
                return this.battery;
            }
            set {
                if (this.battery == value)
                    return;

                this.battery = value;
                RaisePropertyChanged("Battery");
            }
        }
        public DateTime DeviceDateTimeNow {
            get {
                return this.deviceDateTimeNow;
            }
            set {
                if (this.deviceDateTimeNow == value)
                    return;

                this.deviceDateTimeNow = value;
                RaisePropertyChanged("DeviceDateTimeNow");
            }
        }
        public string Alias {
            get {
                return this.alias;
            }
            set {
                // Strings compare by value here, so setting the same text again raises no
                // notification.
                if (this.alias == value)
                    return;

                this.alias = value;
                RaisePropertyChanged("Alias");
            }
        }
        public int MaxOffset {
            get {
                return this.maxOffset;
            }
            set {
                if (this.maxOffset == value)
                    return;

                this.maxOffset = value;
                RaisePropertyChanged("MaxOffset");
            }
        }

        /// <summary>
        /// GetDeviceStatus returns these defaults unchanged when there is no device or the reply is
        /// rejected. DeviceDateTimeNow is then the construction time, not a device time.
        /// </summary>
        public DeviceStatusModel()
        {
            this.IsValid = false;
            this.DeviceStatus = DeviceStatus.STOP;
            this.IsAlarming = false;
            this.Battery = 0;
            this.DeviceDateTimeNow = DateTime.Now;
            this.Alias = "";
            this.MaxOffset = 0;
        }
    }
} //end name space
