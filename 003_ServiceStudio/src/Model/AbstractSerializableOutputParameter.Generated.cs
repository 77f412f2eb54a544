namespace ServiceStudio.Model {
    using System;
    using System.Diagnostics;
    using System.Collections;
    using System.Collections.Generic;
    using C5;
    
    using ServiceStudio;
    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ModelMetadata = BridaNia.Model.IMetadata;
    using ObjectKeys = BridaNia.ObjectKeys;
    using ObjectKind = BridaNia.MetaModel.Objects.ObjectKind;
    using Granularity = BridaNia.Internal.Db.Granularity;
    using WebBrowser = BridaNia.Internal.Db.WebBrowser;

    using ServiceStudio.Model.PropertyDescriptors;

    public static partial class Variables {
        #region AbstractSerializableOutputParameter
        [ServiceStudio.DataStructures.AllowedMerge(ServiceStudio.DataStructures.AllowedMergeAttribute.MergeOptions.InternalMerge)]
        public abstract partial class AbstractSerializableOutputParameter: AbstractOutputParameter {
            
            #region Property: Type

            /// <summary>
            /// Shares its engine name with the Type descriptor of the URL input parameter, so both
            /// kinds expose one property identity under that name.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.ReadWriteReferencePropertyDescriptor TypePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ReadWriteReferencePropertyDescriptor(nameof(Type), engineName: "6237b07774c44e9894a206dbdd27117e");

            /// <summary>
            /// The default comes from the virtual TypeDefaultValue of the instance, so a subclass
            /// can supply a non-null default without a new metadata object.
            /// </summary>
            public static readonly PropertyMetadata TypePropertyMetadata = PropertyMetadata.Create(
                typePropertyDescriptor: TypePropertyDescriptor, 
                isInherited: false, 
                overrideVisibility: ServiceStudio.Properties.OverrideVisibility.Always, 
                defaultValue: ((ServiceStudio.Model.Interfaces.IObject objContext) => ((AbstractSerializableOutputParameter)objContext).TypeDefaultValue), 
                onRenderAction: ((AbstractSerializableOutputParameter o) => TypePropertyMetadata));

            /// <summary>
            /// Null unless a subclass overrides it; the metadata default reads it through the
            /// instance.
            /// </summary>
            protected virtual AbstractSerializableType TypeDefaultValue {
                get { return null; }
            }

            protected AbstractSerializableType _type;

            [TagProperty(HasUI=false)]
            public AbstractSerializableType Type  {
                [DebuggerStepThrough()]
                get {
                    return _type;
                }
                set {
                    // Setting the same reference again returns early, so no change notification or
                    // undo step is recorded.
                    if(_type == value)
                        return;
                    // The swap runs inside OnChanging as a delegate, so the change is applied
                    // under the undo and notification machinery rather than directly in the
                    // setter.
                    Action action_0 = delegate {
            if(_type != null) {
                // The incoming value is linked to the old type before the old type is unlinked
                // from this parameter, so the outgoing reference is released only after the
                // replacement is linked.
                Link(value, _type);
                _type.Unlink(this);
            }
            _type = value;
                    };
                    // The old value is passed so the change can be recorded and undone; _type
                    // holds the new value once this call returns.
                    OnChanging(TypePropertyMetadata, _type, action_0);
                    // Only the new type gets linked back to this owner; a null assignment leaves
                    // nothing linked.
                    if(_type != null)
                        _type.Link(this);
                    OnChanged(TypePropertyMetadata);
                }
            }
            #endregion
            
            #region Property: PreviousTypeValue

            /// <summary>
            /// Non-serializable and read-only by descriptor, so this value is not written out with
            /// the element.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.NonSerializableReadOnlyPropertyDescriptor PreviousTypeValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NonSerializableReadOnlyPropertyDescriptor(nameof(PreviousTypeValue), engineName: "8dc5667bec49411a9048d92fd14c9875");

            public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata = PropertyMetadata.Create(
                typePropertyDescriptor: PreviousTypeValuePropertyDescriptor, 
                isInherited: false, 
                overrideVisibility: ServiceStudio.Properties.OverrideVisibility.Always, 
                defaultValue: ((ServiceStudio.Model.Interfaces.IObject objContext) => null), 
                onRenderAction: ((AbstractSerializableOutputParameter o) => PreviousTypeValuePropertyMetadata));

            protected PreviousValue _previousTypeValue;

            [TagProperty(HasUI=false, AutoReadOnly=true)]
            public PreviousValue PreviousTypeValue  {
                [DebuggerStepThrough()]
                get {
                    return _previousTypeValue;
                }
                set {
                    // Same early return as Type: an unchanged reference records no undo step.
                    if(_previousTypeValue == value)
                        return;
                    Action action_0 = delegate {
            // Same link-then-unlink order as the Type setter, applied to the previous-value
            // record.
            if(_previousTypeValue != null) {
                Link(value, _previousTypeValue);
                _previousTypeValue.Unlink(this);
            }
            _previousTypeValue = value;
                    };
                    OnChanging(PreviousTypeValuePropertyMetadata, _previousTypeValue, action_0);
                    if(_previousTypeValue != null)
                        _previousTypeValue.Link(this);
                    OnChanged(PreviousTypeValuePropertyMetadata);
                }
            }

            [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification="Requested by productivity. Should be fixed in Linked Entities.")]
            public IEnumerable<String> Get_PreviousTypeValue_Names() {
                // Yields zero names when there is no previous value and at most one otherwise.
                if(PreviousTypeValue != null) { yield return PreviousTypeValue.PreviousName; }
            }
            #endregion
            
            /// <summary>
            /// The base items come first, then Type, so the order of the extra serializable objects
            /// is stable; a null Type is skipped, not yielded.
            /// </summary>
            protected override IEnumerable<AbstractObject> OnGetAdditionalSerializableProperties() {
                foreach(var baseItem in base.OnGetAdditionalSerializableProperties())
                    yield return baseItem;

                if (Type != null)
                    yield return Type;
            }
            
            [ServiceStudio.DataStructures.AllowedMerge(ServiceStudio.DataStructures.AllowedMergeAttribute.MergeOptions.InternalMerge)]
            protected class AbstractSerializableOutputParameterScopeCache : AbstractOutputParameter.AbstractOutputParameterScopeCache
            {
                private new AbstractSerializableOutputParameter Owner { get { return (AbstractSerializableOutputParameter)owner; } }
                
                public AbstractSerializableOutputParameterScopeCache(AbstractSerializableOutputParameter owner) : base(owner)
                {
                }
                
                /// <summary>
                /// Adds no entries of its own; the scope contents are those of the base cache.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            
            [ServiceStudio.DataStructures.AllowedMerge(ServiceStudio.DataStructures.AllowedMergeAttribute.MergeOptions.InternalMerge)]
            protected class AbstractSerializableOutputParameterScopeEntry : AbstractOutputParameter.AbstractOutputParameterScopeEntry
            {
                private new AbstractSerializableOutputParameter Owner { get { return (AbstractSerializableOutputParameter)OwnerObject; } }
                
                public AbstractSerializableOutputParameterScopeEntry(ScopeEntry parent, AbstractObject context, AbstractSerializableOutputParameter owner) : base(parent, context, owner)
                {
                }
                
            }
        }
        #endregion
    }
}
