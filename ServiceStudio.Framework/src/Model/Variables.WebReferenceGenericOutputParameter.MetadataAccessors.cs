/*
 * Holds the state of a web reference output parameter and moves it in and out of storage. The
 * public constructors set the original name, namespace and description under the write lock, then
 * run default initialization. The undo reader constructor and LoadPropertyAttributes fill the
 * backing fields directly instead. Serialize and the undo reader handle the same seven fields in
 * the same order. Every constructor starts the metadata child collection as an empty sequence, so
 * it is never null.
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
            
            #region L2 - Forward Declarations
            // Trackable Backlinks
            // Trackable Instances
            #endregion L2 - Forward Declarations
            
            #region L3 - Members




            static readonly System.Func<Variables.WebReferenceGenericOutputParameter, ISSSequence<AbstractMetadata>> _metadataGetter;
            /// <summary>
            /// This delegate and the getter above read and write the raw _metadata field. The undo
            /// system uses them to capture and restore the sequence. Both are assigned once in the
            /// static constructor.
            /// </summary>
            static readonly System.Action<Variables.WebReferenceGenericOutputParameter, ISSSequence<AbstractMetadata>> _metadataSetter;




            #endregion L3 - Members
            
            #region L4 - Methods
            
            /// <summary>
            /// The cast to IParent makes this call bind to the overload below. Without it, the call
            /// would resolve to this same constructor.
            /// </summary>
            public WebReferenceGenericOutputParameter(WebReferenceMethod parent, string name, string originalDescription, string originalName, string originalNameSpace) :
                    this(
                        parent: (IParent<Variables.WebReferenceGenericOutputParameter>)parent,


                        name: name,

                        originalDescription: originalDescription,

                        originalName: originalName,

                        originalNameSpace: originalNameSpace) {
            }
            
            /// <summary>
            /// Creates the parameter under its parent and records the names and description that
            /// the web reference gave it, as the input parameter does.
            /// </summary>
            public WebReferenceGenericOutputParameter(IParent<Variables.WebReferenceGenericOutputParameter> parent, string name, string originalDescription, string originalName, string originalNameSpace) :
                    base(parent.AsAbstractObject, name) {
                // The metadata sequence is set before anything else, so code run by the setters or
                // by OnAfterInit never sees a null collection.
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
                // The original values go through their property setters, which can record undo
                // entries and raise update notifications. Defaults and OnAfterInit run afterwards,
                // so they already see those values.
                EnterWriteLock();
                try {
                    OriginalDescription = originalDescription;
                    OriginalName = originalName;
                    OriginalNameSpace = originalNameSpace;
                    InitializeDefaultValues();
                    OnAfterInit();
                } finally {
                    // This runs in finally, so the lock is released even if a setter or an init
                    // hook throws.
                    ExitWriteLock();
                }
            }
            
            /// <summary>
            /// This constructor only rebuilds an object from its key. The one field it sets is the
            /// empty metadata sequence; everything else is left at its default.
            /// </summary>
            private WebReferenceGenericOutputParameter(ObjectKey key) : base(key) {
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
            }
            
            public WebReferenceGenericOutputParameter(IUndoDeserializer reader) : base(reader) {
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
                // The reads must follow the exact order that Serialize writes in: description,
                // name, min, max, nillable, namespace, then metadata. Reordering either side
                // shifts every later value.
                reader.Read(out _originalDescription);
                reader.Read(out _originalName);
                reader.Read(out _minOccurs);
                reader.Read(out _maxOccurs);
                reader.Read(out _nillable);
                reader.Read(out _originalNameSpace);
                reader.Read(out _metadata);
                // A null sequence from the stream is replaced with an empty one, which keeps the
                // never-null rule that the Metadata members rely on.
                if(_metadata == null) { _metadata = Collections.EmptySequence<AbstractMetadata>(); }
            }
            
            /// <summary>
            /// The base state is written first. After that, each field is written only when the
            /// writer asks for that property's metadata.
            /// </summary>
            public override void Serialize(IBinarySerializer writer) {
                base.Serialize(writer);
                if ((writer.ShouldSerialize(Variables.WebReferenceGenericOutputParameter.OriginalDescriptionPropertyMetadata))) {
                    writer.Write(_originalDescription);
                }
                if ((writer.ShouldSerialize(Variables.WebReferenceGenericOutputParameter.OriginalNamePropertyMetadata))) {
                    writer.Write(_originalName);
                }
                if ((writer.ShouldSerialize(Variables.WebReferenceGenericOutputParameter.MinOccursPropertyMetadata))) {
                    writer.Write(_minOccurs);
                }
                if ((writer.ShouldSerialize(Variables.WebReferenceGenericOutputParameter.MaxOccursPropertyMetadata))) {
                    writer.Write(_maxOccurs);
                }
                if ((writer.ShouldSerialize(Variables.WebReferenceGenericOutputParameter.NillablePropertyMetadata))) {
                    writer.Write(_nillable);
                }
                if ((writer.ShouldSerialize(Variables.WebReferenceGenericOutputParameter.OriginalNameSpacePropertyMetadata))) {
                    writer.Write(_originalNameSpace);
                }
                if ((writer.ShouldSerialize(Variables.WebReferenceGenericOutputParameter.MetadataCollectionMetadata))) {
                    writer.Write(this.Metadata);
                }
            }
            
            /// <summary>
            /// The values are assigned straight to the fields, bypassing the setters. No
            /// normalization, undo entry or update notification happens here. Nillable is read as a
            /// boolean and the other five values as strings.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                _originalDescription = loader.GetString(OriginalDescriptionPropertyMetadata);
                _originalName = loader.GetString(OriginalNamePropertyMetadata);
                _minOccurs = loader.GetString(MinOccursPropertyMetadata);
                _maxOccurs = loader.GetString(MaxOccursPropertyMetadata);
                _nillable = loader.GetBoolean(NillablePropertyMetadata);
                _originalNameSpace = loader.GetString(OriginalNameSpacePropertyMetadata);
            }
            #endregion L4 - Methods
        }
    }
}

#pragma warning restore 0162, 0219, 0693, 1591, 2162, 4014
