/*
 * Models a style sheet that holds one CSS string, Value, and may only sit under a reference theme
 * of either of two theme kinds. The nested Kind supplies the tag, display name, factories and
 * parent check used when objects are loaded or merged. Public writes go through SetValue, which
 * records an undoable change under the write lock and raises a property update. The same _value
 * field is also read and written by binary undo serialization, XML load and save, and merge, so
 * all of them handle exactly the one Value entry. The base class's separate user and generated CSS
 * slots are not backed here: their descriptors throw and their values read as empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
    using ServiceStudio.PluginAPI.DragDrop;
    using BridaNia.Model.Implementation;

    public sealed class ReferenceInvisibleWebStyleSheet : AbstractStyleSheet
    {
        /// <summary>
        /// Static, so one list is shared by every instance; it is built lazily in
        /// SpecificPropertyCollection and holds only ValuePropertyDescriptor.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Per instance and only ever set to an empty list, so propertyCollection ends up with just
        /// the specific properties.
        /// </summary>
        private List<IPropertyDescriptor> inheritedProperties;
        private List<IPropertyDescriptor> propertyCollection;
        public sealed class Kind : AbstractStyleSheetKind<ReferenceInvisibleWebStyleSheet.Kind>
        {
            public override string TagName { get { return "ReferenceInvisibleWebStyleSheet"; } }

            public override string DisplayName { get { return "Invisible Style Sheet"; } }

            public override bool ExcludeFromAutoDoc { get { return true; } }

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceInvisibleWebStyleSheet(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceInvisibleWebStyleSheet(key);
            }


            /// <summary>
            /// Both conditions must hold: the base check passes, and the parent kind is one of the
            /// two ReferenceTheme kinds, the classic one or the NewRuntime one; any other parent is
            /// rejected.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) &&
                    (parentKind == AbstractThemeKind<ReferenceTheme.Kind>.Instance ||
                    parentKind == ServiceStudio.Model.NewRuntime.AbstractThemeKind<ServiceStudio.Model.NewRuntime.ReferenceTheme.Kind>.Instance);
            }
            public override bool IsShownInESpaceDiffTree { get { return false; } }
            public override bool StoresTextResources { get { return false; } }
            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.ReferenceInvisibleWebStyleSheet; } }

            /// <summary>
            /// Exactly one descriptor and metadata pair is exposed, for Value, which matches the
            /// single field the class serializes.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create((PropertyDescriptor)ValuePropertyDescriptor, ValuePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }

            public override IEnumerable<CollectionMetadata> Children { get { return Enumerable.Empty<CollectionMetadata>(); } }
        }

        private string _value;

        /// <summary>
        /// Cache for Properties, built on first read from the base descriptors plus Value and
        /// reused afterwards.
        /// </summary>
        private PropertyDescriptor[] properties;

        public sealed override AbstractStyleSheetKind AbstractStyleSheetKind { get { return AbstractStyleSheetKind<ReferenceInvisibleWebStyleSheet.Kind>.Instance; } }

        private void SetValue(string value, SetReason reason)
        {
            // The text is normalized before the comparison, so both the equality check and the
            // stored value use the normalized form. Setting the same value again records no undo
            // step and raises no update.
            value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndNormalizeNewLines(value);
            if (_value != value)
            {
                EnterWriteLock();
                try
                {
                    // This runs before the assignment, so the getter it receives still reads the
                    // old text at that moment.
                    Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
                    _value = value;
                    OnPropertyUpdate(ValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public string Value { get { return _value; } set { SetValue(value, SetReason.PropertyChanged); } }

        /// <summary>
        /// Returns the object passed to a constructor as parent, cast back to the typed parent
        /// interface.
        /// </summary>
        public IParent<ReferenceInvisibleWebStyleSheet> Parent { get { return (IParent<ReferenceInvisibleWebStyleSheet>)GetParent(); } }

        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute(Parent, this);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

        [System.Diagnostics.DebuggerNonUserCode()]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }

        [System.Diagnostics.DebuggerNonUserCode()]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Filled on first access; later reads return the same array.
                if (properties == null)
                {
                    properties = BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] { ValuePropertyDescriptor }).ToArray();
                }
                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Value is matched here; every other name falls through to the base lookup.
            if (name == ValuePropertyDescriptor.Name)
            {
                return ValuePropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Raw accessors used only by the change record in SetValue. They bypass SetValue, so there
        /// is no normalization, lock or update event.
        /// </summary>
        private static readonly Func<ReferenceInvisibleWebStyleSheet, string> _valueGetter = (obj) => obj._value;

        private static readonly Action<ReferenceInvisibleWebStyleSheet, string> _valueSetter =
            (obj, val) => obj._value = val;

        /// <summary>
        /// Metadata shared by serialization, merge and update events for Value, with an empty
        /// string as the default value.
        /// </summary>
        public static readonly PropertyMetadata ValuePropertyMetadata = new PropertyMetadata(
            name: "Value",
            "Value",
            false, defaultValue: "",
            false, false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            true,
            null);

        /// <summary>
        /// Descriptor of type Css shown as "Style Sheet". Its getter and setter go through the
        /// Value property, so edits made through the descriptor also reach SetValue.
        /// </summary>
        public static readonly StyleSheetPropertyDescriptor<ReferenceInvisibleWebStyleSheet> ValuePropertyDescriptor =
            new StyleSheetPropertyDescriptor<ReferenceInvisibleWebStyleSheet>(
                new PropertyDescriptorInfo(PropertyType.Css, "Value",
                    "Style Sheet", "ServiceStudio.Framework/Images/CSS.ico",
                    null, false, false,
                    false, false,
                    false, true, false,
                    _ => null, null),
                o => ValuePropertyMetadata, obj => obj.Value, (obj, val) => obj.Value = val, false);

        /// <summary>
        /// Both theme types are cast to IParent, so the two constructors share one path. That path
        /// runs OnAfterInit inside the write lock.
        /// </summary>
        public ReferenceInvisibleWebStyleSheet(ReferenceTheme parent) : this((IParent<ReferenceInvisibleWebStyleSheet>)parent) { }
        public ReferenceInvisibleWebStyleSheet(ServiceStudio.Model.NewRuntime.ReferenceTheme parent) : this((IParent<ReferenceInvisibleWebStyleSheet>)parent) { }
        public ReferenceInvisibleWebStyleSheet(IParent<ReferenceInvisibleWebStyleSheet> parent) : base(parent.AsAbstractObject)
        {
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally { ExitWriteLock(); }
        }
        /// <summary>
        /// Used only by the Kind factories for loading and merging. It takes no parent and does not
        /// call OnAfterInit.
        /// </summary>
        private ReferenceInvisibleWebStyleSheet(ObjectKey key) : base(key) { }

        [ModelAPIConstructor]
        internal ReferenceInvisibleWebStyleSheet(IParent<ReferenceInvisibleWebStyleSheet> parent, ObjectKey key)
            : base(parent.AsAbstractObject, key)
        {
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Reads Value right after the base state, in the same order that Serialize writes it after
        /// base.Serialize.
        /// </summary>
        public ReferenceInvisibleWebStyleSheet(IUndoDeserializer reader) : base(reader) { reader.Read(out _value); }

        public override void Serialize(IBinarySerializer writer)
        {
            // Base state is written first, so undo deserialization finds the fields in the order
            // the constructor reads them.
            base.Serialize(writer);
            if (writer.ShouldSerialize(ValuePropertyMetadata))
                writer.Write(_value);
        }

        public override void LoadPropertyElements(IObjectAttributeReader loader)
        {
            base.LoadPropertyElements(loader);
            // Assigns the field directly while loading, so no change record or update event is
            // produced.
            _value = loader.GetElementString(ValuePropertyMetadata);
        }

        public override void SavePropertyElements(IXmlSerializer saver)
        {
            base.SavePropertyElements(saver);
            // Writes the Value element only when the saver asks for it. Otherwise nothing is added
            // for this property.
            if (saver.ShouldSave(this, ValuePropertyMetadata))
                saver.AddElement(ValuePropertyMetadata, _value);
        }

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            // Raises the update only if the merge actually set Value, so untouched stylesheets
            // fire no event.
            if (wasSet(ValuePropertyMetadata))
            {
                OnPropertyUpdate(ValuePropertyMetadata);
            }
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            // The matched foreign object is cast to this type. A skipped Value is reported back
            // through skippedProperties; otherwise its text is copied through SetValue, so the
            // merge is recorded and raises an update like an edit.
            ReferenceInvisibleWebStyleSheet local = (ReferenceInvisibleWebStyleSheet)Match.ForeignObject;
            if (Match.SkipProperty(ValuePropertyMetadata))
                skippedProperties.Add(ValuePropertyMetadata);
            else
                SetValue(local.Value, SetReason.Merge);
        }

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceInvisibleWebStyleSheetScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceInvisibleWebStyleSheetScopeCache(this);
        }

        /// <summary>
        /// Adds no entries of its own: AddEntries only calls the base, so scope lookup sees the
        /// same entries as any abstract style sheet.
        /// </summary>
        private class ReferenceInvisibleWebStyleSheetScopeCache : AbstractStyleSheetScopeCache
        {
            public ReferenceInvisibleWebStyleSheetScopeCache(ReferenceInvisibleWebStyleSheet owner) : base(owner) { }

            private ReferenceInvisibleWebStyleSheet Owner { get { return (ReferenceInvisibleWebStyleSheet)owner; } }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        private class ReferenceInvisibleWebStyleSheetScopeEntry : AbstractStyleSheetScopeEntry
        {
            public ReferenceInvisibleWebStyleSheetScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceInvisibleWebStyleSheet owner)
                : base(parent, context, owner) { }

            private ReferenceInvisibleWebStyleSheet Owner { get { return (ReferenceInvisibleWebStyleSheet)OwnerObject; } }
        }

        /// <summary>
        /// Created on first access and then reused by every instance through the static field.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection { get { return specificProperties ?? (specificProperties = new List<IPropertyDescriptor>() { ValuePropertyDescriptor }); } }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type object means only one instance at a time, across all
                // instances, can build or read its collection here.
                lock (typeof(ReferenceInvisibleWebStyleSheet))
                {
                    if (this.inheritedProperties == null)
                    {
                        this.inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (this.propertyCollection == null)
                    {
                        this.propertyCollection = new List<IPropertyDescriptor>();
                        // inheritedProperties is always empty at this point, so the collection
                        // holds only Value before CustomizePropertiesOrder reorders it.
                        this.propertyCollection.AddRange(this.inheritedProperties);
                        this.propertyCollection.AddRange(this.SpecificPropertyCollection);

                        this.CustomizePropertiesOrder(this.propertyCollection);
                    }

                    return this.propertyCollection;
                }
            }
        }

        /// <summary>
        /// The only CSS this type carries is Value, so the CSS descriptor and EffectiveValue both
        /// map to it.
        /// </summary>
        public override PropertyDescriptor CssPropertyDescriptor => ValuePropertyDescriptor;

        /// <summary>
        /// Reading either of these descriptors throws InvalidOperationException, so callers must
        /// not ask this type for user or generated CSS.
        /// </summary>
        public override PropertyDescriptor UserCssPropertyDescriptor => throw new InvalidOperationException();

        public override PropertyDescriptor GeneratedCssPropertyDescriptor => throw new InvalidOperationException();

        /// <summary>
        /// Writes go through Value and therefore through SetValue, with its normalization and undo
        /// record.
        /// </summary>
        public override string EffectiveValue { get => Value; set => Value = value; }

        /// <summary>
        /// Always reads as empty, and writes are discarded.
        /// </summary>
        public override string UserEffectiveValue { get => string.Empty; set { } }

        public override string GeneratedEffectiveValue { get => string.Empty; set { } }

        /// <summary>
        /// Returns false for every descriptor, whatever is passed in.
        /// </summary>
        internal override bool PropertyIsUserVisible(PropertyDescriptor prop) => false;

        public override bool IsGeneratedEffectiveValueInUse() => false;
    }
}
