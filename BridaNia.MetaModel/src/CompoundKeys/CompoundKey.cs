using System;
using System.Text;
using JetBrains.Annotations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace BridaNia.MetaModel.CompoundKeys
{
    /// <summary>
    /// CompoundKey base class. Format can be described as follows:
    ///    compoundKey ::= [compoundKey '/'] compoundKeyPart | '/'
    ///    compoundKeyPart ::= localKey '.' objectKey
    ///                             localKey = (GA|GB|GC|GD|GE|GG|GH|GZ|AP|AW|SC|OE|AK|AL|BP|DB|HP|SQ|KV|EP|ED|BL|PE|PD|PV|PU|FA|FL|XV|RU|FO|
    ///                                         FT|XC|XP|PT|RW|SS|LG|AS|EA|DL|RI|RT|FS|RQ|RK|CL|AC|RO|XF|XK|RV|CN|TI|TD|TS|FD|TF|FC|DA|RL|
    ///                                         RN|OP|OQ|OW|OV|OM|OX|OU|OL|OO|QC|OT|ON|OR|KC|AN|AB|AE|CM|CU|CV|HL|BI|IA|IC|AA|XM|AD|RP|
    ///                                         KR|EE|ET|CA|BX|DR|DN|DG|DQ|DX|DC|BU|BQ|BN|BO|KW|QU|QH|QE|QS|QT|QQ|RS|TT|XE|XD|PO|FR|FQ|CQ)
    ///                             objectKey = 32-character alpha-numeric hash | '2'+hexadecimal-number
    ///    example: 12/.GCB420E638955859F.AP2 
    ///    compoundKey 12/.GCB420E638955859F.AP2 is defined by two compoundKeyParts plus an optional parentCompoundKey
    ///         parentCompoundKey: 12/.GCB420E638955859F 
    ///         compoundKeyPart: AP2
    ///    Calling Parse with the example above returns a ChildCompoundKey.
    ///    
    /// </summary>
    [PublicAPI]
    [Serializable]
    public abstract class CompoundKey : ICompoundKey, IEquatable<ICompoundKey>
    {
        public abstract void Accept(ICompoundKeyVisitor visitor);

        public const char PathSeparator = '/';

        public const char GroupKeySeparator = '.';

        public abstract void SerializeToString(StringBuilder buffer, Action<StringBuilder, CompoundKeyPart> encoder);

        /// <summary>
        /// Splits at the last separator: for "/X" the rest is "/" (the root), and with no separator
        /// the rest is null.
        /// </summary>
        private static string GetSerializedCompoundPart(string serializedForm, out string rest)
        {
            var index = serializedForm.LastIndexOf(PathSeparator);
            if (index == -1)
            {
                rest = null;
                return serializedForm;
            }

            rest = index == 0 ? PathSeparator.ToString() : serializedForm.Substring(0, index);
            return serializedForm.Substring(index + 1);
        }
        
        public static CompoundKey Parse(string str)
        {
            return Parse(str, s => CompoundKeyPart.Parse(s));
        }

        /// <summary>
        /// Parses from the right: the last segment becomes the child or parent marker, and the text
        /// before it is parsed recursively as its parent, so "12/.G1.AP2" yields a ChildCompoundKey
        /// whose part is "AP2".
        /// </summary>
        public static CompoundKey Parse([CanBeNull] string str, Func<string, CompoundKeyPart> decoder)
        {
            if (str.IsEmpty())
            {
                return null;
            }

            if (str == PathSeparator.ToString())
            {
                return RootCompoundKey.Instance;
            }

            if (str == CurrentCompoundKey.SerializedForm)
            {
                return CurrentCompoundKey.Instance;
            }

            // A system key is accepted only as the whole string; "%X/Y" falls through to path
            // parsing.
            if (str.StartsWith(SystemCompoundKey.Prefix) && !str.Contains(PathSeparator.ToString()))
            {
                // A pure system key.
                return new SystemCompoundKey(ObjectKey.Parse(str.Substring(SystemCompoundKey.Prefix.Length)));
            }

            // Find the last separator
            string str2 = null;
            var index = str.LastIndexOf(PathSeparator);
            if (index != -1)
            {
                // Separate the rightmost part: the last ObjectKey
                if (index == 0)
                {
                    // Starts with a separator - its an absolute reference - the second part is pure "/"
                    str2 = PathSeparator.ToString();
                }
                else
                {
                    str2 = str.Substring(0, index);
                }

                // Get the remaining keys
                str = str.Substring(index + 1);
            }

            // Parse the other objects
            var other = Parse(str2, decoder);
            // "." may only stand alone, never as the parent of another segment.
            DebugExtensions.MustNotBe<CurrentCompoundKey>(other);

            // Check if is a parent reference
            if (str == ParentCompoundKey.SerializedForm)
            {
                // The str2 is another ObjectKey - parse it as parent
                if (other == null)
                    return ParentCompoundKey.FinalParentCompoundKey;

                // Reuses the shared "^/^" instance; deeper chains build new ParentCompoundKey
                // objects.
                if (other == ParentCompoundKey.FinalParentCompoundKey)
                    return ParentCompoundKey.ParentParentCompoundKey;

                // This cast throws if "^" follows a segment that is not itself a parent marker,
                // such as a child or the root.
                return new ParentCompoundKey((ParentCompoundKey)other);
            }

            // Remaining is a Child
            return new ChildCompoundKey(other, decoder(str));
        }

        /// <summary>
        /// Serializes the key in a string with "friendly" character encoding. Safe to use in files or HTML/CSS/JS
        /// </summary>
        /// <returns>The serialized key in the format "[serializedParent/]&lt;ObjectKey&gt;"</returns>
        public string SerializeToString()
        {
            var buffer = new StringBuilder();
            SerializeToString(buffer, (buff, part) => part.SerializeToString(buff));
            return buffer.ToString();
        }

        /// <summary>
        /// Serializes the key in a string using the "SerializeToString()" method
        /// </summary>
        /// <returns>The serialized key in the format "[serializedParent/]&lt;ObjectKey&gt;"</returns>
        public sealed override string ToString()
        {
            return this.SerializeToString();
        }

        protected static void SerializeCompoundKeyWithParent(StringBuilder buffer, CompoundKey parent, Action<StringBuilder, CompoundKeyPart> encoder)
        {
            if (parent == null)
            {
                return;
            }

            // The root already writes "/", so appending a separator here would produce "//".
            if (RootCompoundKey.Instance.Equals(parent))
            {
                // Return single "/" (slash)
                // No need to add the "/" to the end - the parent will do it
                buffer.Append(PathSeparator);
                return;
            }
            
            // Delegate the serialization of the parent
            parent.SerializeToString(buffer, encoder);

            // Add the separator between the parent and the child
            buffer.Append(PathSeparator);
        }

        /// <summary>
        /// Returns true if the given serialized form is a serialized SystemCompoundKey
        /// </summary>
        public static bool IsSystemKeyInSerializedForm(string serializedForm)
        {
            return serializedForm != null && serializedForm.StartsWith(SystemCompoundKey.Prefix);
        }

        /// <summary>
        /// Equality operator - use this to compare keys
        /// </summary>
        public static bool operator ==(CompoundKey a, CompoundKey b)
        {
            // The casts to object avoid calling this operator again while checking for null.
            if (((object)a) == null)
            {
                return ((object)b) == null;
            }
            return a.Equals((ICompoundKey) b);
        }

        /// <summary>
        /// Inequality operator - use this to compare keys
        /// </summary>
        public static bool operator !=(CompoundKey a, CompoundKey b)
        {
            if (((object)a) == null)
            {
                return ((object)b) != null;
            }

            return !a.Equals((ICompoundKey)b);
        }


        /// <summary>
        /// The base class forbids hashing and object equality; every concrete key overrides both.
        /// </summary>
        public override int GetHashCode()
        {
            throw new InvalidOperationException();
        }

        public override bool Equals(object obj)
        {
            throw new InvalidOperationException();
        }

        public abstract bool Equals(ICompoundKey other);
        
        public virtual bool EqualsIgnoringOriginalCollections(CompoundKey other)
        {
            return Equals(other);
        }
    }
}
