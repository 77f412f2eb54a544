/*
 * Builds the per-type tables once, the first time this parameter type is used. Raw field getter
 * and setter delegates are given to the undo system by the Set methods. PropertyMetadata objects
 * carry each property's name and default text, and a CollectionMetadata describes the metadata
 * child collection. PropertyDescriptors wrap the public properties for property editing, and the
 * Properties list and GetPropertyByName hand them out. Descriptors built without a setter
 * correspond to properties whose setters are private.
 */
#pragma warning disable 0162, 0219, 0693, 1591, 2162, 4014

namespace ServiceStudio.Model {
    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using System;
    using System.Collections.Concurrent;
    using ServiceStudio.Undo;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using BridaNia.Model.Implementation;
    using SdosPropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
    using BridaNia.ObjectKeys;
    using C5;
    using ServiceStudio.Serialization;
    using ServiceStudio.ExpressionParser;
    using ServiceStudio.Expressions;
    using BridaNia.RuntimeCommon;

    #region L1 - Forward Declarations
    #endregion L1 - Forward Declarations
    
    public static partial class Variables {
        public sealed partial class WebReferenceGenericOutputParameter : Variables.AbstractGenericOutputParameter {
            /// <summary>
            /// The getter and setter delegates below touch only the backing fields. When undo
            /// restores a value through them, it skips the Set methods and so creates no new undo
            /// entry or notification.
            /// </summary>
            private static readonly Func<WebReferenceGenericOutputParameter, string> _originalDescriptionGetter;
            private static readonly Func<WebReferenceGenericOutputParameter, string> _originalNameGetter;
            private static readonly Func<WebReferenceGenericOutputParameter, string> _minOccursGetter;
            private static readonly Func<WebReferenceGenericOutputParameter, string> _maxOccursGetter;
            private static readonly Func<WebReferenceGenericOutputParameter, bool> _nillableGetter;
            private static readonly Func<WebReferenceGenericOutputParameter, string> _originalNameSpaceGetter;
            private static readonly Action<WebReferenceGenericOutputParameter, string> _originalDescriptionSetter;
            private static readonly Action<WebReferenceGenericOutputParameter, string> _originalNameSetter;
            private static readonly Action<WebReferenceGenericOutputParameter, string> _minOccursSetter;
            private static readonly Action<WebReferenceGenericOutputParameter, string> _maxOccursSetter;
            private static readonly Action<WebReferenceGenericOutputParameter, bool> _nillableSetter;
            private static readonly Action<WebReferenceGenericOutputParameter, string> _originalNameSpaceSetter;
            /// <summary>
            /// This is shared by every instance. Serialization, merging, child lookup and
            /// InitializeCollectionDuringLoad all identify the metadata collection by this one
            /// object.
            /// </summary>
            public static readonly CollectionMetadata MetadataCollectionMetadata;
            
            #region L4 - Methods

            /// <summary>
            /// Field delegates and property metadata are assigned first. The descriptors reach that
            /// metadata only through lambdas evaluated later, so they can never observe it unset.
            /// </summary>
            static WebReferenceGenericOutputParameter() {
                _originalDescriptionGetter = (Variables.WebReferenceGenericOutputParameter obj) => obj._originalDescription;
                _originalDescriptionSetter = (Variables.WebReferenceGenericOutputParameter obj, string val) => obj._originalDescription = val;
                _originalNameGetter = (Variables.WebReferenceGenericOutputParameter obj) => obj._originalName;
                _originalNameSetter = (Variables.WebReferenceGenericOutputParameter obj, string val) => obj._originalName = val;
                _minOccursGetter = (Variables.WebReferenceGenericOutputParameter obj) => obj._minOccurs;
                _minOccursSetter = (Variables.WebReferenceGenericOutputParameter obj, string val) => obj._minOccurs = val;
                _maxOccursGetter = (Variables.WebReferenceGenericOutputParameter obj) => obj._maxOccurs;
                _maxOccursSetter = (Variables.WebReferenceGenericOutputParameter obj, string val) => obj._maxOccurs = val;
                _nillableGetter = (Variables.WebReferenceGenericOutputParameter obj) => obj._nillable;
                _nillableSetter = (Variables.WebReferenceGenericOutputParameter obj, bool val) => obj._nillable = val;
                _originalNameSpaceGetter = (Variables.WebReferenceGenericOutputParameter obj) => obj._originalNameSpace;
                _originalNameSpaceSetter = (Variables.WebReferenceGenericOutputParameter obj, string val) => obj._originalNameSpace = val;

                // The three original-value properties default to the empty string. The occurrence
                // defaults below are the quoted text "1", including the quote characters, while
                // Nillable's default is the bare text false.
                OriginalDescriptionPropertyMetadata = new PropertyMetadata(
                    "OriginalDescription", 
                    null, 
                    false, 
                    string.Empty, 
                    false, false, false, false, true, false, true, false, false, false, false, false, false, false, 
                    null);
                OriginalNamePropertyMetadata = new PropertyMetadata(
                    "OriginalName", 
                    "OriginalName", 
                    false, 
                    string.Empty, 
                    false, false, false, false, false, false, false, false, false, false, false, false, false, false, 
                    null);
                // The instance defaults used by the descriptors come from MinOccursDefaultValue
                // and MaxOccursDefaultValue, which return an unquoted "1". This stored text is
                // separate from those values.
                MinOccursPropertyMetadata = new PropertyMetadata(
                    "MinOccurs", 
                    "MinOccurs", 
                    false, 
                    "\"1\"", 
                    false, false, false, false, false, true, true, false, false, false, false, false, false, false, 
                    null);
                MaxOccursPropertyMetadata = new PropertyMetadata(
                    "MaxOccurs", 
                    "MaxOccurs", 
                    false, 
                    "\"1\"", 
                    false, false, false, false, false, true, true, false, false, false, false, false, false, false, 
                    null);
                NillablePropertyMetadata = new PropertyMetadata(
                    "Nillable", 
                    "Nillable", 
                    false, 
                    "false", 
                    false, false, false, false, false, true, true, false, false, false, false, false, false, false, 
                    null);
                OriginalNameSpacePropertyMetadata = new PropertyMetadata(
                    "OriginalNameSpace", 
                    "OriginalNameSpace", 
                    false, 
                    string.Empty, 
                    false, false, false, false, false, true, true, false, true, false, false, false, false, false, 
                    null);
                // These are the undo field delegates for the metadata sequence, which the private
                // Metadata setter passes to CreateChangeField.
                _metadataGetter = (Variables.WebReferenceGenericOutputParameter obj) => obj._metadata;
                _metadataSetter = (Variables.WebReferenceGenericOutputParameter obj, ISSSequence<AbstractMetadata> val) => obj._metadata = val;
                // The collection is keyed by CollectionIndex.Metadata and is given
                // typeof(AbstractMetadataKind) as its element kind. This matches the kind check in
                // AcceptsKindInCollection.
                MetadataCollectionMetadata = new CollectionMetadata(
                    CollectionIndex.Metadata, 
                    null, 
                    false, false, true, false, false, false, false, 
                    null, 
                    "All", 
                    false, 
                    typeof(AbstractMetadataKind), 
                    false, true, false, false, true, false, false, false, false, false);

                // Unlike the field delegates above, these lambdas go through the public
                // properties. A descriptor write therefore runs the Set method, with its
                // normalization, locking, undo and notification.
                Func<WebReferenceGenericOutputParameter, string> originalDescriptionGet = (WebReferenceGenericOutputParameter obj) => obj.OriginalDescription;
                Func<WebReferenceGenericOutputParameter, string> originalNameGet = (WebReferenceGenericOutputParameter obj) => obj.OriginalName;
                Func<WebReferenceGenericOutputParameter, string> minOccursGet = (WebReferenceGenericOutputParameter obj) => obj.MinOccurs;
                // Only MinOccurs, MaxOccurs and Nillable get set lambdas, because only their
                // properties have public setters. The three original-value properties can only be
                // read through their descriptors.
                Action<WebReferenceGenericOutputParameter, string> minOccursSet = (WebReferenceGenericOutputParameter obj, string val) => obj.MinOccurs = val;
                Func<WebReferenceGenericOutputParameter, string> maxOccursGet = (WebReferenceGenericOutputParameter obj) => obj.MaxOccurs;
                Action<WebReferenceGenericOutputParameter, string> maxOccursSet = (WebReferenceGenericOutputParameter obj, string val) => obj.MaxOccurs = val;
                Func<WebReferenceGenericOutputParameter, bool> nillableGet = (WebReferenceGenericOutputParameter obj) => obj.Nillable;
                Action<WebReferenceGenericOutputParameter, bool> nillableSet = (WebReferenceGenericOutputParameter obj, bool val) => obj.Nillable = val;
                Func<WebReferenceGenericOutputParameter, string> originalNameSpaceGet = (WebReferenceGenericOutputParameter obj) => obj.OriginalNameSpace;

                // The description gets its own descriptor type and a Text property type, while the
                // name and namespace use Label string descriptors. Its default-value lambda
                // returns null, so no default is offered for it.
                OriginalDescriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.OriginalDescriptionPropertyDescriptor<WebReferenceGenericOutputParameter>(
                    info: new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(SdosPropertyType.Text, "OriginalDescription", "Original Description", null, "Advanced", true, false, false, true, true, true, false, ( (ServiceStudio.Model.Interfaces.IObject obj)=>null), null), 
                    (WebReferenceGenericOutputParameter o) => OriginalDescriptionPropertyMetadata, 
                    originalDescriptionGet, 
                    null);
                // This is passed a null setter, which makes the original name read-only through
                // the descriptor. Its default-value lambda also returns null.
                OriginalNamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<WebReferenceGenericOutputParameter>(
                    info: new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(SdosPropertyType.Label, "OriginalName", "Original Name", null, "Advanced", true, false, false, true, true, true, false, ( (ServiceStudio.Model.Interfaces.IObject obj)=>null), null), 
                    (WebReferenceGenericOutputParameter o) => OriginalNamePropertyMetadata, 
                    originalNameGet, 
                    null, 
                    false);
                // The default-value lambda casts the IObject it receives to this class. It only
                // works when the descriptor is queried with instances of this type, and it returns
                // MinOccursDefaultValue, which is "1".
                MinOccursPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<WebReferenceGenericOutputParameter>(
                    info: new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(SdosPropertyType.Label, "MinOccurs", "Min. Occurrences", null, "Advanced", false, false, false, true, true, true, false, ( (ServiceStudio.Model.Interfaces.IObject obj)=>((WebReferenceGenericOutputParameter)obj).MinOccursDefaultValue), null), 
                    (WebReferenceGenericOutputParameter o) => MinOccursPropertyMetadata, 
                    minOccursGet, 
                    minOccursSet, 
                    false);
                // Apart from the property it reads, this mirrors the MinOccurs descriptor and
                // returns MaxOccursDefaultValue, which is also "1".
                MaxOccursPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<WebReferenceGenericOutputParameter>(
                    info: new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(SdosPropertyType.Label, "MaxOccurs", "Max. Occurrences", null, "Advanced", false, false, false, true, true, true, false, ( (ServiceStudio.Model.Interfaces.IObject obj)=>((WebReferenceGenericOutputParameter)obj).MaxOccursDefaultValue), null), 
                    (WebReferenceGenericOutputParameter o) => MaxOccursPropertyMetadata, 
                    maxOccursGet, 
                    maxOccursSet, 
                    false);
                // The boolean descriptor takes no trailing flag argument. Its default comes from
                // NillableDefaultValue, which is false.
                NillablePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<WebReferenceGenericOutputParameter>(
                    info: new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(SdosPropertyType.Bool, "Nillable", "Nillable", null, "Advanced", false, false, false, true, true, false, false, ( (ServiceStudio.Model.Interfaces.IObject obj)=>((WebReferenceGenericOutputParameter)obj).NillableDefaultValue), null), 
                    (WebReferenceGenericOutputParameter o) => NillablePropertyMetadata, 
                    nillableGet, 
                    nillableSet);
                // Like the original name, the namespace has a getter but a null setter, so editors
                // can show it but not change it.
                OriginalNameSpacePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<WebReferenceGenericOutputParameter>(
                    info: new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(SdosPropertyType.Label, "OriginalNameSpace", "Original Namespace", null, "Advanced", true, false, false, true, true, true, false, ( (ServiceStudio.Model.Interfaces.IObject obj)=>null), null), 
                    (WebReferenceGenericOutputParameter o) => OriginalNameSpacePropertyMetadata, 
                    originalNameSpaceGet, 
                    null, 
                    false);
            }
            #endregion L4 - Methods
        }
    }
}

#pragma warning restore 0162, 0219, 0693, 1591, 2162, 4014
