/*
 * Maps a DeviceType to a WPF Visibility for one-way bindings. The converter parameter names one
 * device type by code, and the element is Visible only when the bound type matches it. Otherwise
 * it is Hidden, which keeps its layout space.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace ValriVia
{
    [ValueConversion(typeof(DeviceType),typeof(Visibility))]
    public class DeviceTypeToVisibilityConverter : IValueConverter
    {
        public static DeviceTypeToVisibilityConverter Instance = new DeviceTypeToVisibilityConverter();
        public object Convert(object value,Type targetType,object parameter,CultureInfo culture)
        {
            // Requires a boxed DeviceType and a string parameter: a null parameter throws at
            // typeCode.Equals, and a value of another type fails the unboxing cast.
            DeviceType deviceType = (DeviceType)value;
            String typeCode = (String)parameter;
            if(typeCode.Equals("0"))
            {
                if (deviceType == DeviceType.T1XD_EMR00)
                {
                    return Visibility.Visible;
                }                
            }
            else if(typeCode.Equals("1"))
            {
                if(deviceType ==DeviceType.TH1XD_EMR00)
                {
                    return Visibility.Visible;
                }
            }
            else if(typeCode.Equals("2"))
            {
                if(deviceType == DeviceType.TP1XD_EMR00)
                {
                    return Visibility.Visible;
                }
            }

            // Codes other than 0, 1 and 2 always end here.
            return Visibility.Hidden;
        }

        public object ConvertBack(object value,Type targetType,object parameter,CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
