/*
 * A text widget that renders as a span and holds a name and a string value. Its setters normalize
 * the input, take the object's write lock, and record each change through
 * Operations.CreateChangeField before assigning the field and raising an update. The static
 * constructor builds the field accessor delegates, property metadata and descriptors that the
 * setters, serialization and property lookup share. Values arrive through the constructors, binary
 * deserialization, attribute loading or merge. The loaders write the fields directly, while the
 * constructors and merge go through the setters. During state refresh, a change to Value raises
 * the preview generation of the widget and of the objects that refer to it.
 */
using ServiceStudio.Commands;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.CopyPaste;

using BridaNia.RuntimeCommon;
using System;
using System.Linq;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public static partial class SMSWidgets
    {
        public sealed partial class Text : AbstractTopLevelWidget, ITextWidget, IObjectWithWritableName
        {
            private string _name;
            private string _value;
            /// <summary>
            /// These static accessors let Operations.CreateChangeField read and write the fields of
            /// any Text instance through the same shared delegates.
            /// </summary>
            private static readonly Func<Text, string> _nameGetter;
            private static readonly Func<Text, string> _valueGetter;
            private static readonly Action<Text, string> _nameSetter;
            private static readonly Action<Text, string> _valueSetter;
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly NamePropertyDescriptor<Text> NamePropertyDescriptor;
            /// <summary>
            /// A cached descriptor sequence, built on the first read of Properties.
            /// </summary>
            private System.Collections.Generic.IEnumerable<PropertyDescriptor> properties;
            private System.Collections.Generic.List<IPropertyDescriptor> specificProperties;
            public sealed override AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind { get { return AbstractTopLevelWidgetKind<Kind>.Instance; } }

            /// <summary>
            /// Normalizes the name and resolves clashes only for user edits. When the result
            /// differs from the current name, it records the change, assigns the name and raises
            /// the update, all under the write lock.
            /// </summary>
            private void SetName(string /*!*/value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                // Only PropertyChanged goes through NameClash. Merge and other reasons keep the
                // given name even if another object already uses it.
                switch (reason)
                {
                    // Changes made by the user/developer are automatically corrected to avoid non unique names
                    case SetReason.PropertyChanged: value = AbstractObject.NameClash(this, value); break;
                }

                // The comparison uses the normalized value. Input that normalizes to the current
                // name causes no lock, callback, change record or event.
                if (this._name != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        // The before-change callback receives the old Name and the new value. It
                        // is skipped when the owning eSpace sets SkipOnBeforeNameChange.
                        if (!this.OwnerESpace.SkipOnBeforeNameChange)
                        {
                            this.CallOnBeforeNameChange(Name, value, reason);
                        }

                        // This call comes before the field is assigned, so anything it reads
                        // through _nameGetter still sees the old name.
                        Operations.CreateChangeField(this,
                                          _nameGetter,
                                          _nameSetter,
                                          NamePropertyDescriptor.PropertyCSharpType);

                        this._name = value;
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally { this.ExitWriteLock(); }
                }
            }

            /// <summary>
            /// Follows the same pattern as SetName but with a different normalization call, no
            /// clash resolution and no before-change callback. The reason argument does not change
            /// its behaviour.
            /// </summary>
            private void SetValue(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

                if (_value != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this,
                                          _valueGetter,
                                          _valueSetter,
                                          ValuePropertyDescriptor.PropertyCSharpType);

                        this._value = value;
                        OnPropertyUpdate(ValuePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// The name is read-only here; every write goes through one of the SetName overloads.
            /// </summary>
            public sealed override string Name
            {
                get { return _name; }
            }

            /// <summary>
            /// The public entry point. It always uses PropertyChanged, so it always applies clash
            /// resolution.
            /// </summary>
            public void SetName(string value)
            {
                SetName(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// The interface's Text property maps to Value in both directions, so setting it
            /// normalizes the input and records the change as well.
            /// </summary>
            string ServiceStudio.Model.Interfaces.ITextWidget.Text { get { return Value; } set { Value = value; } }

            public string Value
            {
                get { return this._value; }
                set
                {
                    SetValue(value,SetReason.PropertyChanged);
                }
            }

            #region Visit

            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            #endregion

            #region Recursive Visitor

            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            #endregion

            #region IPropertyRules
            /// <summary>
            /// The base descriptors followed by Name and Value, turned into an array on the first
            /// read and returned from the cache after that.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (this.properties == null)
                    {
                        this.properties = base.Properties.Concat(new PropertyDescriptor[] { NamePropertyDescriptor, ValuePropertyDescriptor }).ToArray();
                    }
                    return this.properties;
                }
            }

            /// <summary>
            /// Checks this class's own two descriptor names before falling back to the base lookup.
            /// </summary>
            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
                if (name == ValuePropertyDescriptor.Name) return ValuePropertyDescriptor;

                return base.GetPropertyByName(name);
            }
            #endregion

            #region Can Have Other Children Rules

            /// <summary>
            /// Only IIntermediateObject children have a place here, in the metadata collection. For
            /// any other type argument, the selector check runs and the sequence ends empty.
            /// Because this is an iterator, none of it runs until enumeration starts.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield break;
                }

                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Gives the same answer for direct children: the metadata collection for
            /// IIntermediateObject, otherwise the check and an empty sequence.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield break;
                }

                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            #endregion

            #region IObjectWithChildren Members

            /// <summary>
            /// Text resources come first, then metadata; a Text has no child widget collection.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
            }
            #endregion

            #region Construction
            /// <summary>
            /// Runs once, before the first use of the class. The descriptor setters route through
            /// SetName and the Value property, so edits made through the descriptors also get
            /// normalization, change records and events.
            /// </summary>
            static Text()
            {
                _nameGetter = obj => obj._name;
                _nameSetter = (obj, val) => { obj._name = val; };
                _valueGetter = obj => obj._value;
                _valueSetter = (obj, val) => { obj._value = val; };

                NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);
                ValuePropertyMetadata = new PropertyMetadata("Value", "Text", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                NamePropertyDescriptor = new PropertyDescriptors.NamePropertyDescriptor<Text>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                    o => NamePropertyMetadata,
                    obj => obj.Name,
                    (obj, val) => { obj.SetName(val); });

                ValuePropertyDescriptor = new StringPropertyDescriptor<Text>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "Value", "Text", null, null, false, false, false, true, false, true, false, obj => null, null),
                    o => ValuePropertyMetadata,
                    obj => obj.Value,
                    (obj, val) => { obj.Value = val; },
                    true);
            }

            /// <summary>
            /// Each typed overload for an accepted parent kind casts the parent and forwards to the
            /// generic constructor.
            /// </summary>
            public Text(Nodes.AbstractSMSContentNode parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name)
            { }
            public Text(Paragraph parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name)
            { }
            public Text(IfBranch parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name)
            { }

            public Text(ShowRecord parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name)
            { }

            public Text(ListRecords parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name)
            { }

            /// <summary>
            /// Sets the name under the write lock through the public SetName, so a clashing name is
            /// adjusted just as a user edit would be. OnAfterInit then runs while the lock is still
            /// held.
            /// </summary>
            public Text(IParent<AbstractTopLevelWidget> /*!*/parent, string name)
                : base(parent)
            {
                this.EnterWriteLock();
                try
                {
                    SetName(name);

                    OnAfterInit();
                }
                finally { this.ExitWriteLock(); }
            }

            /// <summary>
            /// Only passes the key to the base. Both fields stay null until something loads them.
            /// </summary>
            private Text(ObjectKey key)
                : base(key)
            {
            }

            /// <summary>
            /// Takes the same steps as the public generic constructor, but with a key supplied by
            /// the caller.
            /// </summary>
            [ModelAPIConstructor]
            internal Text(IParent<AbstractTopLevelWidget> parent, ObjectKey key, string name)
                : base(parent, key)
            {
                this.EnterWriteLock();
                try
                {
                    SetName(name);

                    OnAfterInit();
                }
                finally { this.ExitWriteLock(); }
            }
            #endregion


            #region Deserialization
            /// <summary>
            /// Reads the name and then the value, the same order Serialize writes them. The values
            /// go straight into the fields, without normalization, change records or events.
            /// </summary>
            public Text(IUndoDeserializer /*!*/reader)
                : base(reader)
            {
                reader.Read(out this._name);
                reader.Read(out this._value);
            }
            /// <summary>
            /// Each field is written only when the writer wants its metadata serialized.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata)) { writer.Write(_name); }
                if (writer.ShouldSerialize(ValuePropertyMetadata)) { writer.Write(_value); }
            }
            #endregion

            #region Widget Overrides

            #region SaveAndLoad

            /// <summary>
            /// Loads both attributes straight into the fields, skipping normalization, clash
            /// resolution, change records and update events.
            /// </summary>
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                this._name = loader.GetString(NamePropertyMetadata);
                this._value = loader.GetString(ValuePropertyMetadata);
            }

            /// <summary>
            /// An attribute is added only for a property the saver says should be saved.
            /// </summary>
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata)) { saver.AddAttribute(NamePropertyMetadata, _name); }
                if (saver.ShouldSave(this, ValuePropertyMetadata)) { saver.AddAttribute(ValuePropertyMetadata, _value); }
            }
            #endregion

            #region Visiting

            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }

            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion

            #endregion

            #region IHtmlElementWidget Members

            public string HtmlTag => "span";

            public string[] CssClasses => BridaNia.RuntimeCommon.EmptyArray<string>.Instance;

            /// <summary>
            /// By default, inner elements do not inherit any widget property.
            /// Specific widgets might override this method to inherit properties from its parent.
            /// </summary>
            /// <param name="dictionary">The output dictionary which will contain the properties for the inner elements widget</param>
            public void GetCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
            {
                //no inner properties
            }

            /// <summary>
            /// By default, inner elements do not inherit any widget property.
            /// Specific widgets might override this method to inherit properties from its parent.
            /// </summary>
            /// <param name="dictionary">The output dictionary which will contain the properties for the inner elements widget</param>
            public void GetInheritedCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
            {
                //no inner properties
            }

            #endregion

            #region Merge

            /// <summary>
            /// After the base events, raises an update for Name and for Value when the merge
            /// reports each as set.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(NamePropertyMetadata)) { OnPropertyUpdate(NamePropertyMetadata); }
                if (wasSet(ValuePropertyMetadata)) { OnPropertyUpdate(ValuePropertyMetadata); }
            }


            /// <summary>
            /// Name and Value come from the matched foreign Text through the reason-aware setters
            /// with SetReason.Merge, so the name gets no clash resolution. Skipped properties are
            /// collected instead of assigned.
            /// </summary>
            internal /* Actually internal */  override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var mf = (Text)this.Match.ForeignObject;

                // Merge regular properties (direct assigns)
                if (Merge.MergeExtensions.SkipProperty(this.Match, NamePropertyMetadata)) { skippedProperties.Add(NamePropertyMetadata); } else { this.SetName(mf.Name, SetReason.Merge); }
                if (Merge.MergeExtensions.SkipProperty(this.Match, ValuePropertyMetadata)) { skippedProperties.Add(ValuePropertyMetadata); } else { this.SetValue(mf.Value, SetReason.Merge); }
            }

            internal /* Actually internal */ override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action)
            {
                base.ApplyToTextResources(action);

                // Unlike ShowRecord, where resources are visited inside an expression, here the
                // value itself is the text resource. The action is called with the property name,
                // the Property resource type and the current Value when the kind reports it as
                // translatable.
                if (this.AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, nameof(Value), Value))
                {
                    action.Invoke(nameof(Value), BridaNia.Model.Implementation.TextResourceType.Property, Value);
                }
            }

            #endregion

            #region AsScopeEntry

            public override sealed Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context)
            {
                return new TextScopeEntry(parent, context, this);
            }

            #endregion

            #region Scope Cache

            protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new TextScopeCache(this);
            }
            #endregion

            #region RefreshState
            /// <summary>
            /// Only a set Value raises the widget's own preview generation and that of the objects
            /// referring to it. A change to the name alone does not.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                if (wasSet(ValuePropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    this.IncreaseReferersPreviewGeneration();
                }
            }
            #endregion

            #region IObjectWithWritableName Members

            /// <summary>
            /// A Text may have no name.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional => true;
            PropertyDescriptors.PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

            #endregion

            #region Properties

            protected override System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                // Name then Value, built once per instance and reused.
                get { return (this.specificProperties = this.specificProperties ?? new System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> { NamePropertyDescriptor, ValuePropertyDescriptor }); }
            }

            #endregion
        }
    }
}
