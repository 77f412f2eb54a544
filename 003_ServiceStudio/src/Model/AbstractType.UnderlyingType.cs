using TypeKind = BridaNia.RuntimeCommon.TypeKind;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractType
    {
        /// <summary>
        /// The basic kind of value this type stands for (Integer, Text, Identifier, Record, List, ...).
        /// </summary>
        public abstract TypeKind UnderlyingType { get; }
    }
}
