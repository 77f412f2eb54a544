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
