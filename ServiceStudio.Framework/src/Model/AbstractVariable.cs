/*
 * Base for model variables; it holds the variable's name and the name-related plumbing shared by
 * every variable kind. Renames go through SetName, which normalises the text, resolves clashes for
 * user edits, notifies listeners, records the change and updates property state under the write
 * lock. Loading from undo data or XML and merging write the name through other paths with
 * different side effects. ExcludeFromScope hides some variables of content nodes from expressions
 * in particular flows. A static constructor builds the field accessors, the name metadata and the
 * name descriptor that all instances share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStudio.Common;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Merge;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRFlows;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using ServiceStudio.Verify;
using BridaNia.MetaModel.Enumerations;
using static ServiceStudio.Undo.Operations;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractVariable : AbstractObject, IReferedInScope, IReferedByName, IWatchable, IIdentifier, IBinding, ITreeElementWithTypeHierarchyRoot, ITreeElementWithTypeHierarchy, IObjectCommandTarget, IObjectWithWritableName
    {
        public static readonly PropertyMetadata NamePropertyMetadataDefault;

        /// <summary>
        /// A variable is what identifiers bind to, so as an identifier it is bound to itself.
        /// </summary>
        IBinding IIdentifier.Binding => this;
        public virtual global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.CollectionMetadata> GetNonEmptyCollections() => global::System.Linq.Enumerable.Empty<global::ServiceStudio.Model.CollectionMetadata>();
        public virtual void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers() { }
        public abstract global::ServiceStudio.Model.AbstractVariableKind AbstractVariableKind { get; }
        private string _name;
        private static readonly Func<AbstractVariable, string> _nameGetter;
        private static readonly Action<AbstractVariable, string> _nameSetter;
        public static readonly NamePropertyDescriptor<AbstractVariable> NamePropertyDescriptor;
        private IEnumerable<PropertyDescriptor> properties;
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// A null context never excludes. Only variables whose parent is one of the two content
        /// node kinds can be excluded; for the first two checks the variable needs a type that is
        /// not an AbstractSerializableType, so an untyped variable is never excluded by them.
        /// </summary>
        public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            if (context == null)
            {
                return false;
            }

            switch (GetParent())
            {
                case Nodes.AbstractWebContentNode _:
                    if (VariableType != null && !(VariableType is AbstractSerializableType) && context.IsInside<AbstractScreenActionFlow>())
                    {
                        return true;
                    }
                    break;
                case NRNodes.AbstractContentNode _:
                    if (VariableType != null && !(VariableType is AbstractSerializableType) && context.IsInside<IViewDataSource>())
                    {
                        return true;
                    }

                    // Also hides a screen variable from an argument being set by a list action
                    // inside a DataScreenActionFlow, regardless of the variable's type.
                    if (context is Argument argument && argument.IsBeingSetByAListAction() && context.IsInside<DataScreenActionFlow>())
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
        {
            // A change of the variable's type bumps the view generation of child collections
            // before the base refresh runs.
            if (wasSet(VariableTypePropertyMetadata))
            {
                IncreaseChildCollectionsViewGeneration();
            }
            base.RefreshState(reason, wasSet, additionalDataGetter);
        }

        public virtual bool IsIndeedWatchable
        {
            get
            {
                return true;
            }
        }

        public virtual bool IsValidParameter
        {
            get
            {
                return true;
            }
        }

        public virtual bool IsScreenData
        {
            get
            {
                return GetParent() is NRNodes.AbstractContentNode;
            }
        }

        public bool IsAdhocChildrenDraggable
        {
            get
            {
                return true;
            }
        }

        public bool IsAdhocChildrenReadOnly
        {
            get
            {
                return false;
            }
        }

        AbstractType ITreeElementWithTypeHierarchy.Type
        {
            get
            {
                return VariableType;
            }
        }

        internal override void InnerVerify(System.Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);
            // Passes the parent so subclasses can check the type against their owner; the base
            // implementation adds no messages.
            VerifyVariableType(GetParent(), addMessage);
        }

        internal virtual void VerifyVariableType(AbstractObject variableOwner, System.Action<VerifyMessage> addMessage)
        {
        }

        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get
            {
                return AbstractVariableKind;
            }
        }

        public override PropertyMetadata GetNamePropertyMetadata()
        {
            return NamePropertyMetadataDefault;
        }

        /// <summary>
        /// Normalises the value first, so a value that normalises to the current name changes
        /// nothing: no lock, event or recorded change. Clash resolution through NameClash applies
        /// only to SetReason.PropertyChanged; a merge keeps the incoming name unchanged.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (reason == SetReason.PropertyChanged)
            {
                value = NameClash(this, value);
            }
            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    if (OwnerESpace.SkipOnBeforeNameChange == false)
                    {
                        // Runs before the field changes, so listeners receive both the old Name
                        // and the new value; the eSpace can turn this off through
                        // SkipOnBeforeNameChange.
                        CallOnBeforeNameChange(Name, value, reason);
                    }
                    // Called before _name is assigned, while the getter still returns the old
                    // name.
                    Operations.CreateChangeField<AbstractVariable, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    OnPropertyUpdate(GetNamePropertyMetadata());
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public sealed override string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Every public rename, including those from the constructors and the name property
        /// descriptor, goes through clash resolution.
        /// </summary>
        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }

        public override bool IsMergeUnit
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Child class properties can override this method.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    // Built once per instance from the base properties with the name descriptor
                    // appended.
                    properties = base.Properties.Concat(NamePropertyDescriptor).ToArray();
                }
                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == NamePropertyDescriptor.Name)
            {
                return NamePropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }

        bool IObjectWithWritableName.NameIsOptional
        {
            get
            {
                return false;
            }
        }

        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
        {
            get
            {
                return NamePropertyDescriptor;
            }
        }

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>() { NamePropertyDescriptor };
                }
                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locked on the type because the lists are static and shared by all instances.
                // inheritedProperties starts empty, so the collection is built from the specific
                // list and then reordered by CustomizePropertiesOrder.
                lock (typeof(AbstractVariable))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        protected class AbstractVariableScopeEntry : AbstractObjectScopeEntry
        {
            /// <summary>
            /// Overridable so a subclass can expose a type in scope different from VariableType.
            /// </summary>
            protected virtual AbstractType GetTypeForScope()
            {
                return Owner.VariableType;
            }

            public override AbstractType Type
            {
                get
                {
                    return GetTypeForScope();
                }
            }

            AbstractVariable Owner
            {
                get
                {
                    return (AbstractVariable)OwnerObject;
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    // Variables are writable targets in scope.
                    return false;
                }
            }

            public AbstractVariableScopeEntry(ScopeEntry parent, AbstractObject context, AbstractVariable owner)
                : base(parent, context, owner)
            { }
        }

        protected class AbstractVariableScopeCache : AbstractObjectScopeCache
        {
            AbstractVariable Owner
            {
                get
                {
                    return (AbstractVariable)owner;
                }
            }

            public AbstractVariableScopeCache(AbstractVariable owner)
                : base(owner)
            { }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        protected AbstractVariable(AbstractObject parent, string name)
            : base(parent)
        {
            EnterWriteLock();
            try
            {
                SetName(name);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        protected AbstractVariable(BridaNia.ObjectKeys.ObjectKey key) : base(key) { }

        protected internal AbstractVariable(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key)
        {
            EnterWriteLock();
            try
            {
                SetName(name);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        protected AbstractVariable(IUndoDeserializer reader) : base(reader)
        {
            // Reads the name straight into the field, bypassing normalisation, clash checks,
            // events and change recording.
            reader.Read(out _name);
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(GetNamePropertyMetadata()))
            {
                writer.Write(_name);
            }
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Assigns the loaded name directly, without going through SetName.
            _name = loader.GetString(GetNamePropertyMetadata());
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, GetNamePropertyMetadata()))
            {
                // Signature serialisation writes the original name when one exists, so a rename
                // does not change the signature; other saves write the current name.
                saver.AddAttribute(GetNamePropertyMetadata(), saver.IsSignatureSerializer ? this.GetOriginalNameOrName() : _name);
            }
        }

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            // Raises the name update only when the merge actually set the name.
            if (wasSet(GetNamePropertyMetadata()))
            {
                OnPropertyUpdate(GetNamePropertyMetadata());
            }
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            AbstractVariable fserVariable = (AbstractVariable)Match.ForeignObject;
            if (Match.SkipProperty(GetNamePropertyMetadata()))
            {
                skippedProperties.Add(GetNamePropertyMetadata());
            }
            else
            {
                // Uses SetReason.Merge so the foreign name is applied without clash renaming, but
                // still with the before-change callback, recording and update event.
                SetName(fserVariable.Name, SetReason.Merge);
            }
        }

        static AbstractVariable()
        {
            // These accessors read and write the field directly; the name descriptor uses getName
            // and setName, which go through Name and SetName.
            _nameGetter = obj => obj._name;
            _nameSetter = (obj, val) => obj._name = val;

            NamePropertyMetadataDefault = new PropertyMetadata("Name", "Name", true, string.Empty, false, false,
                false, false, false, true,
                false, false, false, false, false,
                true, false, false);

            Func<AbstractVariable, string> getName = obj => obj.Name;
            Action<AbstractVariable, string> setName = (obj, val) => obj.SetName(val);
            NamePropertyDescriptor = new NamePropertyDescriptor<AbstractVariable>(new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                obj => obj.GetNamePropertyMetadata(),
                getName,
                setName);
        }
    }
}
