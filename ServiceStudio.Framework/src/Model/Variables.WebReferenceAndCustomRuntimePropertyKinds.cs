namespace ServiceStudio.Model
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using static ServiceStudio.Model.Collections;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using BridaNia.Internal.Db;
    using System.Reactive.Subjects;
    
    public static partial class Variables
    {
        /// <summary>
        /// Represents the Generic Input Parameter that originates from a Web Reference.
        /// </summary>
        [NotSerializedAttribute()]
        public sealed partial class WebReferenceGenericInputParameter : AbstractGenericInputParameter, ServiceStudio.Model.Interfaces.IObjectWithOriginalName
        {
            /// <summary>
            /// Represents the Kind, which is the static object that serves as an extension
            /// point for defining the meta-model specifications for the modeled type.
            /// </summary>
            [System.SerializableAttribute()]
            public sealed partial class Kind : AbstractGenericInputParameterKind<Variables.WebReferenceGenericInputParameter.Kind>
            {
            }
            
        }
        
        /// <summary>
        /// Represents the Generic Output Parameter that originates from a Web Reference.
        /// </summary>
        [NotSerializedAttribute()]
        public sealed partial class WebReferenceGenericOutputParameter : AbstractGenericOutputParameter, ServiceStudio.Model.Interfaces.IObjectWithOriginalName
        {
            /// <summary>
            /// Represents the Kind, which is the static object that serves as an extension
            /// point for defining the meta-model specifications for the modeled type.
            /// </summary>
            [System.SerializableAttribute()]
            public sealed partial class Kind : AbstractGenericOutputParameterKind<Variables.WebReferenceGenericOutputParameter.Kind>
            {
            }
            
        }
        
        /// <summary>
        /// Represents a custom Property for the Data Model
        /// </summary>
        [NotSerializedAttribute()]
        public sealed partial class CustomRuntimeProperty : AbstractCustomRuntimeProperty
        {
            /// <summary>
            /// Represents the Kind, which is the static object that serves as an extension
            /// point for defining the meta-model specifications for the modeled type.
            /// </summary>
            [System.SerializableAttribute()]
            public sealed partial class Kind : AbstractCustomRuntimePropertyKind<Variables.CustomRuntimeProperty.Kind>
            {
            }
            
        }
    }
}
