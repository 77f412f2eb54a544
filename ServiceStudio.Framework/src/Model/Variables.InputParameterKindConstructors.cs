/*
 * Declares public parameterless constructors for the Kind types nested in three input parameter
 * classes of the static partial Variables class. Each Kind passes its own type as the type
 * argument of its generic base class, and the empty bodies add no work beyond base class
 * initialization.
 */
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
            /// The generic base is parameterized with this same Kind type and makes its single
            /// instance through the parameterless constructor, which its new() constraint needs
            /// to be public.
            /// </summary>
            public sealed partial class Kind : AbstractInputParameterKind<Kind>
            {
                public Kind()
                {
                }
            }
        }


        public sealed partial class URLSerializableInputParameter : AbstractURLSerializableInputParameter
        {
            public sealed partial class Kind : AbstractURLSerializableInputParameterKind<Kind>, IHasSiblingCreationCommandKind
            {
                /// <summary>
                /// Public, parameterless and empty like the other Kind constructors, so creating
                /// this Kind runs only the base constructor.
                /// </summary>
                public Kind()
                {
                }
            }
        }

        public sealed partial class WebReferenceGenericInputParameter : AbstractGenericInputParameter, IWebReferenceObjectWithSerializationAttributes, IInputParameterWithTestValue
        {
            public sealed partial class Kind : AbstractGenericInputParameterKind<Kind>
            {
                /// <summary>
                /// Same empty public constructor, following the pattern of the two Kind types
                /// above.
                /// </summary>
                public Kind()
                {
                }
            }
        }
    }
}
