using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Import;
using ServiceStudio.DragDrop;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class SyntheticInputParameter : AbstractInputParameter
        {
            /// <summary>
            /// The constructor is private, so no instance can be created from outside, and the
            /// generic base is parameterized with this same Kind type.
            /// </summary>
            public sealed partial class Kind : AbstractInputParameterKind<Kind>
            {
                private Kind()
                {
                }
            }
        }


        public sealed partial class URLSerializableInputParameter : AbstractURLSerializableInputParameter
        {
            /// <summary>
            /// Besides describing its properties, this kind also declares a sibling-creation
            /// command through IHasSiblingCreationCommandKind.
            /// </summary>
            public sealed partial class Kind : AbstractURLSerializableInputParameterKind<Kind>, IHasSiblingCreationCommandKind
            {
                private Kind()
                {
                }
            }
        }

        public sealed partial class WebReferenceGenericInputParameter : AbstractGenericInputParameter, IWebReferenceObjectWithSerializationAttributes, IInputParameterWithTestValue
        {
            public sealed partial class Kind : AbstractGenericInputParameterKind<Kind>
            {
                private Kind()
                {
                }
            }
        }
    }
}
