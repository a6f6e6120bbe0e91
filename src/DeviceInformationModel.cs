/*
 * Holds a device's identity and status for binding: validity and test-mode flags, device type,
 * manufacture time, firmware and serial strings, and six calibration bytes. Each setter stores its
 * value and raises a change notification only when the value differs, and no property is derived
 * from another. The constructor gives every property a starting value, such as the serial T0000000
 * and the firmware text N/A.
 */
using System;

namespace ValriVia
{
    public class DeviceInformationModel:NotificationObject
    {
        /// <summary>
        /// IsValid starts false, and no code in this class sets it true; it is a flag for callers
        /// to maintain.
        /// </summary>
        private bool isValid;
        public bool IsValid 
        { 
            set 
            {
                if(isValid != value)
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

        private bool isTestMode;
        public bool IsTestMode 
        { 
            set 
            {
                if(isTestMode != value)
                {
                    isTestMode = value;
                    RaisePropertyChanged("IsTestMode");
                }
            }
            get
            {
                return isTestMode;
            }
        }

        /// <summary>
        /// This DeviceType is separate from ConfigurationModel.DeviceType, which
        /// CalculateDaysFormNote reads; nothing in this class copies one into the other.
        /// </summary>
        private DeviceType deviceType;
        public DeviceType DeviceType 
        { 
            set 
            {
                if(deviceType != value)
                {
                    deviceType = value;
                    RaisePropertyChanged("DeviceType");
                }
            }
            get
            {
                return deviceType;
            }
        }

        /// <summary>
        /// DateTime equality compares ticks only, so a new value that differs only in Kind raises
        /// no notification.
        /// </summary>
        private DateTime manufactureDateTime;
        public DateTime ManufactureDateTime 
        { 
            set 
            {
                if(manufactureDateTime != value)
                {
                    manufactureDateTime = value;
                    RaisePropertyChanged("ManufactureDateTime");
                }
            }
            get
            {
                return manufactureDateTime;
            }
        }

        private string firmwareVersion;
        public string FirmwareVersion 
        { 
            set 
            {
                if(firmwareVersion != value)
                {
                    firmwareVersion = value;
                    RaisePropertyChanged("FirmwareVersion");
                }
            }
            get
            {
                return firmwareVersion;
            }
        }

        /// <summary>
        /// Each calibration value is a byte, so it holds 0 to 255. This class stores the six values
        /// as given and neither validates nor converts them.
        /// </summary>
        private byte calibration1;
        public byte Calibration1 
        { 
            set 
            {
                if(calibration1 != value)
                {
                    calibration1 = value;
                    RaisePropertyChanged("Calibration1");
                }
            }
            get
            {
                return calibration1;
            }
        }

        private byte calibration2;
        public byte Calibration2 
        { 
            set 
            {
                if(calibration2 != value)
                {
                    calibration2 = value;
                    RaisePropertyChanged("Calibration2");
                }
            }
            get
            {
                return calibration2;
            }
        }

        private byte calibration3;
        public byte Calibration3 
        { 
            set 
            {
                if(calibration3 != value)
                {
                    calibration3 = value;
                    RaisePropertyChanged("Calibration3");
                }
            }
            get
            {
                return calibration3;
            }
        }

        private byte calibration4;
        public byte Calibration4 
        { 
            set 
            {
                if(calibration4 != value)
                {
                    calibration4 = value;
                    RaisePropertyChanged("Calibration4");
                }
            }
            get
            {
                return calibration4;
            }
        }

        private byte calibration5;
        public byte Calibration5 
        { 
            set 
            {
                if(calibration5 != value)
                {
                    calibration5 = value;
                    RaisePropertyChanged("Calibration5");
                }
            }
            get
            {
                return calibration5;
            }
        }

        private byte calibration6;
        public byte Calibration6 
        { 
            set 
            {
                if(calibration6 != value)
                {
                    calibration6 = value;
                    RaisePropertyChanged("Calibration6");
                }
            }
            get
            {
                return calibration6;
            }
            
        }

        private string serialNumber;
        public string SerialNumber
        {
            set
            {
                if (serialNumber != value)
                {
                    serialNumber=value;
                    RaisePropertyChanged("SerialNumber");
                }
            }
            get
            {
                return serialNumber;
            }
        }

        /// <summary>
        /// Only assignments that differ from the field defaults raise notifications here: the
        /// manufacture time, serial number, firmware text and, if it differs from the enum default,
        /// the device type. The zero calibrations and false flags are silent.
        /// </summary>
        public DeviceInformationModel()
        {
            // The manufacture time starts as the local clock at construction, not as a value read
            // from a device.
            this.ManufactureDateTime = DateTime.Now;
            this.SerialNumber = "T0000000";
            this.Calibration1 = 0;
            this.Calibration2 = 0;
            this.Calibration3 = 0;
            this.Calibration4 = 0;
            this.Calibration5 = 0;
            this.Calibration6 = 0;
            this.IsValid = false;
            this.IsTestMode = false;
            // TH1XD_EMR00 is the type for which ConfigurationModel.CalculateDaysFormNote does not
            // double Days, and the one DeviceTypeToVisibilityConverter shows for parameter 1.
            this.DeviceType = DeviceType.TH1XD_EMR00;
            // Both N/A and T0000000 are plain strings; nothing in this class parses or checks
            // their format.
            this.FirmwareVersion = "N/A";
        }
    }
}
