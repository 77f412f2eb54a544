using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Import;

namespace ServiceStudio.Model {
    public static partial class BasicTypes {

        public sealed partial class UnknownRecordList : AbstractSerializableType, IRecordListType {
    
            /// <summary>
            /// Yields metadata only when the requested element type is IIntermediateObject. For any
            /// other type it yields nothing and instead runs the check, so callers get an empty
            /// sequence rather than a partial list.
            /// </summary>
            protected override IEnumerable<CollectionMetadata> __CollectionsMetadata<Type>() {
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return UnknownRecordList.MetadataCollectionMetadata;
                } else {
                    // Runs lazily, since this is an iterator: the check happens only when the
                    // sequence is enumerated, not when the method is called.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }

        public sealed partial class BinaryData : AbstractDatabaseType, BridaNia.Model.Types.IBasicType {

            /// <summary>
            /// Passes its own type as the generic argument, so the base kind class is tied to
            /// exactly this kind.
            /// </summary>
            public sealed partial class Kind : AbstractDatabaseTypeKind<BasicTypes.BinaryData.Kind> {
            }
        }

        /// <summary>
        /// Boolean, Currency, Date and DateTime derive from AbstractConstantDBType, while
        /// BinaryData derives only from AbstractDatabaseType.
        /// </summary>
        public sealed partial class Boolean : AbstractConstantDBType, BridaNia.Model.Types.IBasicType {

            public sealed partial class Kind : AbstractConstantDBTypeKind<BasicTypes.Boolean.Kind> {
            }
        }

        public sealed partial class Currency : AbstractConstantDBType, BridaNia.Model.Types.IBasicType {

            public sealed partial class Kind : AbstractConstantDBTypeKind<BasicTypes.Currency.Kind> {
            }
        }

        public sealed partial class Date : AbstractConstantDBType, BridaNia.Model.Types.IBasicType {

            public sealed partial class Kind : AbstractConstantDBTypeKind<BasicTypes.Date.Kind> {
            }
        }

        public sealed partial class DateTime : AbstractConstantDBType, BridaNia.Model.Types.IBasicType {

            public sealed partial class Kind : AbstractConstantDBTypeKind<BasicTypes.DateTime.Kind> {
            }
        }
    }
}
