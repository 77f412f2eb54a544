/*
 * Mutable generic key-value pair. Its parameterless constructor and public setters let it be
 * created empty and filled in later.
 */
namespace ServiceStudio.UserSettings
{
    public class DictionaryEntry<TKey,TValue>
    {
        TKey _key;
        TValue _value;

        /// <summary>
        /// Key and Value stay at default(TKey) and default(TValue) until they are set.
        /// </summary>
        public DictionaryEntry()
        {
        }

        public DictionaryEntry(TKey key, TValue value)
        {
            this.Key = key;
            this.Value = value;
        }

        public TKey Key
        {
            get
            {
                return _key;
            }
            set
            {
                _key = value;
            }
        }

        public TValue Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
    }
}
