using System;
using System.Collections;
using System.Collections.Generic;

namespace HSPI_Solnorex.HomeSeerClasses
{
    /// <summary>
    /// Values kept by key, in the order they were first added. Keys(i) counts from 0 and
    /// GetItem(n) from 1, as the trigger and action numbers do.
    /// </summary>
    [Serializable]
    public class HsCollection : IEnumerable<object>
    {
        private readonly List<string> _keys = new List<string>();
        private readonly List<object> _values = new List<object>();

        /// <summary>Adds the value under the key, or replaces the value already there.</summary>
        public void Add(object value, string key)
        {
            int index = _keys.IndexOf(key);
            if (index >= 0)
            {
                _values[index] = value;
                return;
            }
            _keys.Add(key);
            _values.Add(value);
        }

        public int Count => _values.Count;

        public object this[string key] => _values[_keys.IndexOf(key)];

        public string Keys(int index) => _keys[index];

        public object GetItem(int number) => _values[number - 1];

        public string[] GetAllKeys() => _keys.ToArray();

        public IEnumerator<object> GetEnumerator() => _values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [Serializable]
    public class HsTrigger : HsCollection
    {
    }

    [Serializable]
    public class HsAction : HsCollection
    {
    }

    /// <summary>The house and unit code kept with an "Advanced" device.</summary>
    [Serializable]
    public class SampleClass
    {
        public string HouseCode { get; set; }
        public string DeviceCode { get; set; }
    }
}
