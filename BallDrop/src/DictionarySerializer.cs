/*
 * Lets XmlSerializer write and read a dictionary. Original is ignored, and KeysAndValues exposes
 * its pairs as a list. On each read while Original is set, the list is rebuilt from Original. When
 * Original is null, the serializer fills the list through the getter, and ToDictionary turns it
 * back into a Dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace BallDrop
{
    public class DictionarySerializer<K, V>
    {
        public DictionarySerializer() { }

        public DictionarySerializer(IDictionary<K, V> original)
        {
            Original = original;
        }

        [XmlIgnore]
        public IDictionary<K, V> Original { get; set; }

        private Collection<KeyAndValue> _list;

        [XmlElement]
        public Collection<KeyAndValue> KeysAndValues
        {
            get
            {
                if (_list == null) _list = new Collection<KeyAndValue>();
                if (Original == null) return _list;
                _list.Clear();

                foreach (KeyValuePair<K, V> kvp in Original)
                {
                    _list.Add(new KeyAndValue { Key = kvp.Key, Value = kvp.Value });
                }
                return _list;
            }
        }

        public Dictionary<K, V> ToDictionary()
        {
            // Enumerable.ToDictionary throws if the list holds the same key twice.
            return KeysAndValues.ToDictionary(key => key.Key, value => value.Value);
        }

        public class KeyAndValue
        {
            public K Key { get; set; }
            public V Value { get; set; }
        }
    }
}
