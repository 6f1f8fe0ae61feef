/*
 * One named VI argument with a fixed direction; Value is settable so that results can be written
 * back after a call.
 */
namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    public class VIParameter
    {
        public VIParameterDirection Direction { get; }
        public string Name { get; }

        public object Value { get; set; }

        public VIParameter(string name, object value, VIParameterDirection direction)
        {
            Name = name;
            Value = value;
            Direction = direction;
        }
    }
}
