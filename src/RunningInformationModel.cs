/*
 * Holds the decoded reply of CDCService.GetRunningInformation as properties that call
 * RaisePropertyChanged when they change. Each setter returns early when the new value equals the
 * current one, so only real changes are announced. The constructor sets every property except
 * StopRunningTime to a zero or current-time default, and these defaults are what a caller sees
 * when there is no device or the reply is rejected.
 */
using System;

namespace ValriVia
{
    public class RunningInformationModel : NotificationObject
    {
        /// <summary>
        /// The three alarm flags come from bits 0, 1 and 2 of reply byte 3, in that order.
        /// </summary>
        private bool isInternalTemperatureAlarmed;
        private bool isInternalHumidityAlarmed;
        private bool isExternalTemperatureAlarmed;
        /// <summary>
        /// Decoded from reply bytes 7..12. If those bytes do not form a valid date, it gets the
        /// current time instead.
        /// </summary>
        private DateTime startRunningTime;
        /// <summary>
        /// No method in this document sets this field, and the constructor leaves it out, so it
        /// stays at the default DateTime value.
        /// </summary>
        private DateTime stopRunningTime;
        /// <summary>
        /// Offset1 and Offset2 are 32-bit values, low byte first, from reply bytes 13..16 and
        /// 17..20.
        /// </summary>
        private int offset1;
        private int offset2;

        /// <summary>
        /// The temperature values are signed tenths from reply bytes 21..36, two bytes each, low
        /// byte first, decoded by ConvertByteToDecimal, so 0x2C, 0x01 gives 30.0.
        /// </summary>
        private decimal maxTemperature1;
        private decimal minTemperature1;
        private decimal averageTemperature1;
        private decimal mkt1;
        private decimal maxTemperature2;
        private decimal minTemperature2;
        private decimal averageTemperature2;
        private decimal mkt2;

        /// <summary>
        /// The humidity values are decoded the same way from reply bytes 37..48: max, min and
        /// average for channel 1, then the same for channel 2.
        /// </summary>
        private decimal maxHumidity1;
        private decimal minHumidity1;
        private decimal averageHumidity1;

        private decimal maxHumidity2;
        private decimal minHumidity2;
        private decimal averageHumidity2;

        /// <summary>
        /// From reply bytes 49..50, high byte first, so the value stays within 0..65535.
        /// </summary>
        private int remainingDelayTime;

        /// <summary>
        /// Every setter here follows the same pattern: compare, return on equal, store, then call
        /// RaisePropertyChanged with the property's own name.
        /// </summary>
        public bool IsInternalTemperatureAlarmed {
            get {
                return this.isInternalTemperatureAlarmed;
            }
            set {
                if (this.isInternalTemperatureAlarmed == value)
                    return;

                this.isInternalTemperatureAlarmed = value;
                RaisePropertyChanged("IsInternalTemperatureAlarmed");
            }
        }
        public bool IsInternalHumidityAlarmed {
            get {
                return this.isInternalHumidityAlarmed;
            }
            set {
                if (this.isInternalHumidityAlarmed == value)
                    return;

                this.isInternalHumidityAlarmed = value;
                RaisePropertyChanged("IsInternalHumidityAlarmed");
            }
        }
        public bool IsExternalTemperatureAlarmed {
            get {
                return this.isExternalTemperatureAlarmed;
            }
            set {
                if (this.isExternalTemperatureAlarmed == value)
                    return;

                this.isExternalTemperatureAlarmed = value;
                RaisePropertyChanged("IsExternalTemperatureAlarmed");
            }
        }
        public DateTime StartRunningTime {
            get {
                return this.startRunningTime;
            }
            set {
                if (this.startRunningTime == value)
                    return;

                this.startRunningTime = value;
                RaisePropertyChanged("StartRunningTime");
            }
        }
        /// <summary>
        /// Unlike the other properties, it is filled neither by the constructor nor by
        /// GetRunningInformation.
        /// </summary>
        public DateTime StopRunningTime {
            get {
                return this.stopRunningTime;
            }
            set {
                if (this.stopRunningTime == value)
                    return;

                this.stopRunningTime = value;
                RaisePropertyChanged("StopRunningTime");
            }
        }
        public int Offset1 {
            get {
                return this.offset1;
            }
            set {
                if (this.offset1 == value)
                    return;

                this.offset1 = value;
                RaisePropertyChanged("Offset1");
            }
        }
        public int Offset2 {
            get {
                return this.offset2;
            }
            set {
                if (this.offset2 == value)
                    return;

                this.offset2 = value;
                RaisePropertyChanged("Offset2");
            }
        }
        // Temperature
        public decimal MaxTemperature1 {
            get {
                return this.maxTemperature1;
            }
            set {
                if (this.maxTemperature1 == value)
                    return;

                this.maxTemperature1 = value;
                RaisePropertyChanged("MaxTemperature1");
            }
        }
        /// <summary>
        /// Min and Average for channel 1 come from reply bytes 23..24 and 25..26.
        /// </summary>
        public decimal MinTemperature1 {
            get {
                return this.minTemperature1;
            }
            set {
                if (this.minTemperature1 == value)
                    return;

                this.minTemperature1 = value;
                RaisePropertyChanged("MinTemperature1");
            }
        }
        public decimal AverageTemperature1 {
            get {
                return this.averageTemperature1;
            }
            set {
                if (this.averageTemperature1 == value)
                    return;

                this.averageTemperature1 = value;
                RaisePropertyChanged("AverageTemperature1");
            }
        }
        /// <summary>
        /// Read from reply bytes 27..28 as signed tenths, like the other channel 1 values.
        /// </summary>
        public decimal MKT1 {
            get {
                return this.mkt1;
            }
            set {
                if (this.mkt1 == value)
                    return;

                this.mkt1 = value;
                RaisePropertyChanged("MKT1");
            }
        }
        /// <summary>
        /// The channel 2 values use bytes 29..36 in the order max, min, average, MKT2.
        /// </summary>
        public decimal MaxTemperature2 {
            get {
                return this.maxTemperature2;
            }
            set {
                if (this.maxTemperature2 == value)
                    return;

                this.maxTemperature2 = value;
                RaisePropertyChanged("MaxTemperature2");
            }
        }
        public decimal MinTemperature2 {
            get {
                return this.minTemperature2;
            }
            set {
                if (this.minTemperature2 == value)
                    return;

                this.minTemperature2 = value;
                RaisePropertyChanged("MinTemperature2");
            }
        }
        public decimal AverageTemperature2 {
            get {
                return this.averageTemperature2;
            }
            set {
                if (this.averageTemperature2 == value)
                    return;

                this.averageTemperature2 = value;
                RaisePropertyChanged("AverageTemperature2");
            }
        }
        public decimal MKT2 {
            get {
                return this.mkt2;
            }
            set {
                if (this.mkt2 == value)
                    return;

                this.mkt2 = value;
                RaisePropertyChanged("MKT2");
            }
        }
        
        // Humidity
        public decimal MaxHumidity1 {
            get {
                return this.maxHumidity1;
            }
            set {
                if (this.maxHumidity1 == value)
                    return;

                this.maxHumidity1 = value;
                RaisePropertyChanged("MaxHumidity1");
            }
        }
        /// <summary>
        /// Channel 1 minimum, from reply bytes 39..40.
        /// </summary>
        public decimal MinHumidity1 {
            get {
                return this.minHumidity1;
            }
            set {
                if (this.minHumidity1 == value)
                    return;

                this.minHumidity1 = value;
                RaisePropertyChanged("MinHumidity1");
            }
        }
        public decimal AverageHumidity1 {
            get {
                return this.averageHumidity1;
            }
            set {
                if (this.averageHumidity1 == value)
                    return;

                this.averageHumidity1 = value;
                RaisePropertyChanged("AverageHumidity1");
            }
        }
        /// <summary>
        /// The channel 2 humidity values come from bytes 43..48.
        /// </summary>
        public decimal MaxHumidity2 {
            get {
                return this.maxHumidity2;
            }
            set {
                if (this.maxHumidity2 == value)
                    return;

                this.maxHumidity2 = value;
                RaisePropertyChanged("MaxHumidity2");
            }
        }
        public decimal MinHumidity2 {
            get {
                return this.minHumidity2;
            }
            set {
                if (this.minHumidity2 == value)
                    return;

                this.minHumidity2 = value;
                RaisePropertyChanged("MinHumidity2");
            }
        }
        public decimal AverageHumidity2 {
            get {
                return this.averageHumidity2;
            }
            set {
                if (this.averageHumidity2 == value)
                    return;

                this.averageHumidity2 = value;
                RaisePropertyChanged("AverageHumidity2");
            }
        }

        /// <summary>
        /// Holds the 16-bit value from bytes 49..50, with no unit conversion.
        /// </summary>
        public int RemainingDelayTime {
            get {
                return this.remainingDelayTime;
            }
            set {
                if (this.remainingDelayTime == value)
                    return;

                this.remainingDelayTime = value;
                RaisePropertyChanged("RemainingDelayTime");
            }

        }

        /// <summary>
        /// Setting through the properties means the default values go through the same equality
        /// checks as the device values. MaxTemperature1 starts as 0.00.
        /// </summary>
        public RunningInformationModel()
        {
            this.IsInternalTemperatureAlarmed = false;
            this.IsInternalHumidityAlarmed = false;
            this.IsExternalTemperatureAlarmed = false;
            this.StartRunningTime = DateTime.Now;
            this.Offset1 = 0;
            this.Offset2 = 0;
            this.MaxTemperature1 = 0.00M;
            this.MinTemperature1 = 0.00M;
            this.AverageTemperature1 = 0.00M;
            this.MKT1 = 0.00M;
            this.MaxTemperature2 = 0.00M;
            this.MinTemperature2 = 0.00M;
            this.AverageTemperature2 = 0.00M;
            this.MKT2 = 0.00M;
            this.MaxHumidity1 = 0.00M;
            this.MinHumidity1 = 0.00M;
            this.AverageHumidity1 = 0.00M;
            this.MaxHumidity2 = 0.00M;
            this.MinHumidity2 = 0.00M;
            this.AverageHumidity2 = 0.00M;
            this.RemainingDelayTime = 0;
        }
    }
} // End namespace
