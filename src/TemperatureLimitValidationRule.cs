using System.Globalization;
using System.Windows.Controls;

namespace ValriVia.Validations
{
    /// <summary>
    /// Accepts a temperature limit within -30 to 70 °C, the range CDCService.CheckConfiguration
    /// allows, taken in °F (-22 to 158) while Fahrenheit is set. Each rule type T keeps its own
    /// unit flag.
    /// </summary>
    public abstract class TemperatureLimitRule<T> : ValidationRule
    {
        private static bool isFahrenheit;

        public static void setFahrenheit(bool fahrenheit)
        {
            isFahrenheit = fahrenheit;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            decimal low = isFahrenheit ? -22M : -30M;
            decimal high = isFahrenheit ? 158M : 70M;
            decimal limit;
            if (decimal.TryParse(value as string, NumberStyles.Number, cultureInfo, out limit) && limit >= low && limit <= high)
            {
                return ValidationResult.ValidResult;
            }
            return new ValidationResult(false, low + " ~ " + high);
        }
    }

    /// <summary>
    /// The logger's own temperature limits.
    /// </summary>
    public class TemperatureLimitValidationRule : TemperatureLimitRule<TemperatureLimitValidationRule>
    {
    }

    /// <summary>
    /// The probe's temperature limits.
    /// </summary>
    public class TemperatureLimitExternalValidationRule : TemperatureLimitRule<TemperatureLimitExternalValidationRule>
    {
    }
}
