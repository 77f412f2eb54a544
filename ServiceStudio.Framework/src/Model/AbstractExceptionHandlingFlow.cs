/*
 * Represents an exception-handling flow whose standard start node is an error handler and whose
 * own state is a name and a description. Both are changed through SetName and SetDescription,
 * which normalize the value, take the write lock, record the change through
 * Operations.CreateChangeField and raise a property update; loading from binary or XML assigns the
 * fields directly instead. Two static descriptors and their metadata tie these fields into
 * property lookup, validation, serialization and merge. Verification requires at least one enabled
 * error handler, and node changes in the eSpace's global error handler make the flow and the
 * eSpace's web flows re-verify.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Hashes;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Linq;
using Nodes = ServiceStudio.Model.Nodes;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public abstract partial class AbstractExceptionHandlingFlow : AbstractStandaloneActionFlow, IDownloadAndOpenTarget, IExceptionHandler, IObjectWithDescription, IObjectWithWritableName
        {
            /// <summary>
            /// Set through SetName, the constructors, the binary reader or the XML loader.
            /// </summary>
            private string _name;
            private string _description;
            /// <summary>
            /// Per-instance cache filled on the first read of Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            private List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Static, shared by every exception-handling flow, and created empty on first
            /// PropertyCollection access.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region Properties

            /// <summary>
            /// The standard start node for this flow kind is an error handler.
            /// </summary>
            public override AbstractNodeKind GetStandardStartNodeKind()
            {
                return AbstractNodeKind<Nodes.ErrorHandler.Kind>.Instance;
            }

            /// <summary>
            /// The name descriptor is always reported read-only here; other properties defer to the
            /// base rule. SetName itself does not consult this.
            /// </summary>
            internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
            {
                if (prop == NamePropertyDescriptor)
                {
                    return true;
                }
                return base.PropertyIsReadOnly(prop);
            }

            /// <summary>
            /// A start node is not required for this flow.
            /// </summary>
            protected override bool IsStartNodeMandatory
            {
                get { return false; }
            }

            /// <summary>
            /// True when any error handler node has an exception whose key is
            /// FixedKeys.AllExceptions; handlers with a null exception are skipped, and a flow
            /// without handlers gives false.
            /// </summary>
            public bool HandlesAllErrors
            {
                get
                {
                    return Nodes.OfType<Nodes.ErrorHandler>().Any(handler => handler.Exception != null && handler.Exception.Key == FixedKeys.AllExceptions);
                }
            }

            #endregion

            #region Methods

            #region Name

            /// <summary>
            /// Static accessors passed to Operations.CreateChangeField so it can read and write
            /// _name on a given instance.
            /// </summary>
            static readonly Func<AbstractExceptionHandlingFlow, string> _nameGetter = (obj) => obj._name;
            static readonly Action<AbstractExceptionHandlingFlow, string> _nameSetter = (obj, val) => obj._name = val;

            /// <summary>
            /// Normalizes, resolves clashes for user edits, returns early if unchanged, then under
            /// the write lock notifies, records the change, assigns and raises the update.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                // Clash resolution runs only for PropertyChanged; a merge keeps the foreign name
                // exactly as normalized.
                if (reason == SetReason.PropertyChanged)
                    value = NameClash(this, value);

                // Comparing after normalization means a value that normalizes to the current name
                // causes no lock, callback, recorded change or event.
                if (_name != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The before-change callback gets the old and new names and can be
                        // suppressed eSpace-wide through SkipOnBeforeNameChange.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                            CallOnBeforeNameChange(Name, value, reason);
                        // Called before the assignment, so at this point _name still holds the old
                        // value.
                        Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        // Raised inside the lock, after the field already holds the new value.
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        // Released even when a callback throws before the assignment, which leaves
                        // _name unchanged.
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Description

            static readonly Func<AbstractExceptionHandlingFlow, string> _descriptionGetter = (obj) => obj._description;
            static readonly Action<AbstractExceptionHandlingFlow, string> _descriptionSetter = (obj, val) => obj._description = val;

            /// <summary>
            /// Same pattern as SetName, without clash resolution or a before-change callback.
            /// </summary>
            private void SetDescription(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndNormalizeNewLines();
                if (_description != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                        _description = value;
                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Metadata

            /// <summary>
            /// Shared by all instances; the descriptors below return these through their metadata
            /// lambdas, and serialization and merge test against them.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
            public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

            /// <summary>
            /// Its setter calls the public SetName, so edits through the descriptor go through
            /// NameClash.
            /// </summary>
            public static readonly NamePropertyDescriptor<AbstractExceptionHandlingFlow> NamePropertyDescriptor = new NamePropertyDescriptor<AbstractExceptionHandlingFlow>(
                new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                o => NamePropertyMetadata,
                obj => obj.Name,
                (obj, val) => obj.SetName(val));

            /// <summary>
            /// Its setter goes through the Description property, which uses the PropertyChanged
            /// reason.
            /// </summary>
            public static readonly DescriptionPropertyDescriptor<AbstractExceptionHandlingFlow> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<AbstractExceptionHandlingFlow>(
                new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null),
                o => DescriptionPropertyMetadata,
                obj => obj.Description,
                (obj, val) => obj.Description = val);

            #endregion

            /// <summary>
            /// Sealed, and read straight from _name.
            /// </summary>
            public sealed override string Name
            {
                get { return _name; }
            }

            /// <summary>
            /// Public renames use the PropertyChanged reason, so the new name passes through
            /// NameClash first.
            /// </summary>
            public void SetName(string value)
            {
                SetName(value, SetReason.PropertyChanged);
            }

            public string Description
            {
                get { return _description; }
                set
                {
                    SetDescription(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Built on first read from the base properties plus the name and description
            /// descriptors, and stored as an array so later reads reuse the same sequence.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (this.properties == null)
                        this.properties = base.Properties.Concat(new PropertyDescriptor[] 
                            { NamePropertyDescriptor, DescriptionPropertyDescriptor }
                        ).ToArray();
                    return this.properties;
                }
            }

            /// <summary>
            /// The two own descriptors are checked before the base, so they win over base
            /// properties of the same name.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name)
                    return NamePropertyDescriptor;
                if (name == DescriptionPropertyDescriptor.Name)
                    return DescriptionPropertyDescriptor;

                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Adds a 2000-character limit on the description after the base checks.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            }

            /// <summary>
            /// Adds EmptyOnExceptionHandler when no error handler is enabled; for example, a flow
            /// whose two error handlers are both disabled still gets the message.
            /// </summary>
            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);

                if (Nodes.OfType<Nodes.ErrorHandler>().NotDisabled().IsEmpty())
                    addMessage(new VerifyMessage(this, VerifyMessageId.EmptyOnExceptionHandler));
            }

            /// <summary>
            /// Acts only on create, delete and update of children in the nodes-not-shown-in-tree
            /// collection, and only when this flow is the eSpace's global error handler.
            /// </summary>
            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.OnAfterCollectionUpdate(collection, reason);

                if (collection == NodesNotShownInESpaceTreeCollectionMetadata)
                {
                    if ((reason == UpdateReason.ChildCreated || reason == UpdateReason.ChildDeleted || reason == UpdateReason.ChildUpdated)
                        && (this == OwnerESpace.GlobalErrorHandler))
                    {
                        // This flow and every web flow lose their verify cache; NRWebFlows is used
                        // for the new runtime and WebFlows otherwise.
                        InvalidateSelfVerifyCache();
                        IEnumerable<AbstractObject> webBlocksAndScreens = OwnerESpace.IsNewRuntime ? OwnerESpace.NRWebFlows as IEnumerable<AbstractObject> : OwnerESpace.WebFlows;
                        foreach (AbstractObject item in webBlocksAndScreens)
                        {
                            item.InvalidateSelfVerifyCache();
                        }
                    }
                }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Names the new flow under the write lock through the public SetName, so the initial
            /// name also passes through NameClash.
            /// </summary>
            protected AbstractExceptionHandlingFlow(AbstractObject parent, string name)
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

            /// <summary>
            /// Does not set the name or description.
            /// </summary>
            protected AbstractExceptionHandlingFlow(ObjectKey key)
                : base(key)
            {
            }


            /// <summary>
            /// Same naming step as the parent-only constructor, with an explicit key.
            /// </summary>
            internal protected AbstractExceptionHandlingFlow(AbstractObject parent, ObjectKey key, string name)
                : base(parent, key)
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

            #endregion

            #region Properties

            public abstract AbstractExceptionHandlingFlowKind AbstractExceptionHandlingFlowKind { get; }

            /// <summary>
            /// Sealed, so each subclass supplies only AbstractExceptionHandlingFlowKind, which also
            /// serves as its standalone action flow kind.
            /// </summary>
            public sealed override AbstractStandaloneActionFlowKind AbstractStandaloneActionFlowKind
            {
                get { return AbstractExceptionHandlingFlowKind; }
            }


            #endregion

            #region Serialization support

            #region Binary

            /// <summary>
            /// Reads the name, then the description, the order in which Serialize writes them after
            /// the base fields; the fields are assigned directly, without normalization, events or
            /// a recorded change.
            /// </summary>
            protected AbstractExceptionHandlingFlow(IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out _name);
                reader.Read(out _description);
            }

            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(NamePropertyMetadata)) writer.Write(_name);
                if (writer.ShouldSerialize(DescriptionPropertyMetadata)) writer.Write(_description);
            }

            #endregion
            #region Xml

            /// <summary>
            /// Assigns the fields straight from the XML attributes, bypassing SetName and
            /// SetDescription, so loading neither resolves clashes nor raises updates.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _name = loader.GetString(NamePropertyMetadata);
                _description = loader.GetString(DescriptionPropertyMetadata);
            }

            /// <summary>
            /// Each attribute is written only when the saver asks for it.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata)) saver.AddAttribute(NamePropertyMetadata, _name);
                if (saver.ShouldSave(this, DescriptionPropertyMetadata)) saver.AddAttribute(DescriptionPropertyMetadata, _description);
            }

            #endregion

            #endregion

            /// <summary>
            /// After a merge, update events fire only for the properties that wasSet reports as
            /// set.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata)) OnPropertyUpdate(NamePropertyMetadata);
                if (wasSet(DescriptionPropertyMetadata)) OnPropertyUpdate(DescriptionPropertyMetadata);
            }

            /// <summary>
            /// Takes values from the matched foreign flow, or records each skipped property in
            /// skippedProperties instead; the Merge reason means the foreign name is taken without
            /// NameClash.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                var other = (AbstractExceptionHandlingFlow)Match.ForeignObject;
                if (Match.SkipProperty(NamePropertyMetadata))
                    skippedProperties.Add(NamePropertyMetadata);
                else
                    SetName(other.Name, SetReason.Merge);
                if (Match.SkipProperty(DescriptionPropertyMetadata))
                    skippedProperties.Add(DescriptionPropertyMetadata);
                else
                    SetDescription(other.Description, SetReason.Merge);
            }

            #region IObjectWithWritableName
            /// <summary>
            /// A name is required for this flow.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional { get { return false; } }
            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }

            #endregion

            #region IObjectWithDescription

            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata { get { return DescriptionPropertyMetadata; } }

            string IObjectWithDescription.CompleteDescription { get { return Description; } }

            #endregion

            /// <summary>
            /// Per-instance list of the two own descriptors, created on first read.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (this.specificProperties == null)
                        this.specificProperties = new List<IPropertyDescriptor>
                        {
                            NamePropertyDescriptor,
                            DescriptionPropertyDescriptor
                        };

                    return specificProperties;
                }
            }

            /// <summary>
            /// Static combined list shared by all exception-handling flows, built once under a lock
            /// on the type from inheritedProperties followed by SpecificPropertyCollection, then
            /// reordered by CustomizePropertiesOrder; later reads return that same list.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(AbstractExceptionHandlingFlow))
                    {
                        if (inheritedProperties == null) inheritedProperties = new List<IPropertyDescriptor>();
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
        }
    }
}
