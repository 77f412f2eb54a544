using System.Collections.Generic;
using ServiceStudio.Model;

namespace ServiceStudio.WebReferences {
    /// <summary>
    /// Represents a property accessor in the class that will be generated for the web reference.
    /// </summary>
    partial class MemberInfo {

        /// <summary>
        /// The name of the property to be generated.
        /// </summary>
        public string Name {
            get; set;
        }

        /// <summary>
        /// The name of the property in the schema that it represents.
        /// </summary>
        public string OriginalName {
            get; set;
        }

        /// <summary>
        /// Description of the field in the schema
        /// </summary>
        public string Description {
            get; set;
        }

        /// <summary>
        /// Setting this property to true means that when a value is read from the schema
        /// if the value is 'nill' the default value is returned instead of null.
        /// </summary>
        public AbstractType Type {
            get; set;
        }

        public bool IsNillable {
            // IsNillable is only stored here. Reading the value back and choosing between null and
            // the default value happens elsewhere.
            get; set;
        }

        /// <summary>
        /// Represents the minimum number of times the member needs to occur within the scope of its parent member.
        /// </summary>
        public string MinOccurs {
            get; set;
        }

        /// <summary>
        /// Represents the max number of times the member needs to occur within the scope of its parent member.
        /// </summary>
        public string MaxOccurs {
            get; set;
        }

        /// <summary>
        /// Represents the default value that this member should assume when its not assigned.
        /// </summary>
        public string DefaultValue {
            get; set;
        }

        /// <summary>
        /// Represents whether this memberInfo is an xs:any element
        /// </summary>
        public bool IsAny {
            get; set;
        }

        /// <summary>
        /// Represents whether this memberInfo is a single xs:choice
        /// </summary>
        public bool IsChoice {
            get; set;
        }

        /// <summary>
        /// The namespace of the original element
        /// </summary>
        public string OriginalNameSpace {
            get; set;
        }

        /// <summary>
        /// When this member info represents a xs:choice, this property represents the list of its options
        /// </summary>
        public IEnumerable<MemberInfo> ChoiceFields {
            get; set;
        }

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="name">The name of this property in the generated class</param>
        /// <param name="originalName">The name of this property in the soap schema</param>
        /// <param name="description">The text documentation of the field in the schema</param>
        /// <param name="type">The type of the property</param>
        /// <param name="isNillable">Whether to use null or the default value if the value is not assigned to this member.</param>
        /// <param name="minOccurs">Represents the minimum number of times the member needs to occur within the scope of its parent member.</param>
        /// <param name="defaultValue">Represents the default value that this member should assume when its not assigned.</param>
        /// <param name="maxOccurs">Represents the maximum number of times the member needs to occur within the scope of its parent member.</param>
        /// <param name="originalNameSpace">The namespace of the original element</param>
        public MemberInfo(string name, string originalName, string description, AbstractType type, bool isNillable, string minOccurs, string maxOccurs, string defaultValue, string originalNameSpace) {
            Name = name;
            OriginalName = originalName;
            Description = description;
            Type = type;
            IsNillable = isNillable;
            // A missing minOccurs or maxOccurs falls back to "1", the XML Schema default, which
            // means exactly one occurrence. The values stay strings because maxOccurs may be
            // "unbounded".
            MinOccurs = minOccurs ?? "1";
            MaxOccurs = maxOccurs ?? "1";
            DefaultValue = defaultValue;
            // A new member starts as a plain element. IsAny and IsChoice are set afterwards by
            // whoever builds an xs:any or xs:choice member.
            IsAny = false;
            IsChoice = false;
            OriginalNameSpace = originalNameSpace;
            // Starts as an empty list rather than null, so callers can enumerate ChoiceFields even
            // when the member is not a choice.
            ChoiceFields = new List<MemberInfo>();
        }
    }
}
