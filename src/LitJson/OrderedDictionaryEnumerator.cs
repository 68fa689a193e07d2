#region Header
/**
 * OrderedDictionaryEnumerator.cs
 *   Dictionary enumerator for ordered dictionaries.
 **/
#endregion


using System.Collections;
using System.Collections.Generic;


namespace LitJson
{
    /// <summary>
    /// Adapts a generic enumerator of string-keyed JsonData pairs to the non-generic
    /// IDictionaryEnumerator interface, so entries come out in the wrapped sequence's order.
    /// </summary>
    internal class OrderedDictionaryEnumerator :
    IDictionaryEnumerator, IEnumerator
    {
        /// <summary>
        /// Every member reads or advances this wrapped enumerator, and the class keeps no other
        /// state.
        /// </summary>
        IEnumerator<KeyValuePair<string, JsonData>> list_enumerator;

        public object Current
        {
            // Boxes the same pair that Entry builds, so a non-generic foreach gets DictionaryEntry
            // values.
            get { return Entry; }
        }

        public DictionaryEntry Entry
        {
            get
            {
                // Before MoveNext or after it returns false, this returns whatever the wrapped
                // Current returns.
                KeyValuePair<string, JsonData> curr = list_enumerator.Current;
                return new DictionaryEntry(curr.Key, curr.Value);
            }
        }

        public object Key
        {
            get { return list_enumerator.Current.Key; }
        }

        public object Value
        {
            get { return list_enumerator.Current.Value; }
        }

        public OrderedDictionaryEnumerator(
            IEnumerator<KeyValuePair<string, JsonData>> enumerator)
        {
            list_enumerator = enumerator;
        }

        public bool MoveNext()
        {
            return list_enumerator.MoveNext();
        }

        public void Reset()
        {
            // Forwarded as is, so Reset only works if the wrapped enumerator supports it.
            list_enumerator.Reset();
        }
    }
}
