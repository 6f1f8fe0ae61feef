/*
 * Ordered list of VI arguments that converts to and from parallel arrays of names and values.
 * Position is the link between them: GetNamesAndValues emits entries in insertion order, and
 * SetValues writes results back by the same index.
 */
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    public class VIParameters
    {
        private readonly List<VIParameter> _parameters;

        public VIParameters()
        {
            _parameters = new List<VIParameter>();
        }

        public void Add(string name, object value, VIParameterDirection direction)
        {
            _parameters.Add(new VIParameter(name, value, direction));
        }

        public object GetParameterValue(string name)
        {
            // Returns the first parameter with that name, so later duplicates are never read; an
            // unknown name makes First throw InvalidOperationException.
            return _parameters.First(p => p.Name == name).Value;
        }

        public void GetNamesAndValues(out object names, out object values)
        {
            var namesArray = new object[_parameters.Count];
            var valuesArray = new object[_parameters.Count];
            var i = 0;
            foreach (var parameter in _parameters)
            {
                namesArray[i] = parameter.Name;
                valuesArray[i] = parameter.Value;
                i++;
            }

            names = namesArray;
            values = valuesArray;
        }

        /// <summary>
        /// For example, after Add("a") and Add("b"), passing {1, 2} sets a=1 and b=2. values must
        /// be an object[] no longer than the list.
        /// </summary>
        public void SetValues(object values)
        {
            var array = (object[]) values;
            for (var i = 0; i < array.Length; i++)
            {
                _parameters[i].Value = array[i];
            }
        }
    }
}
