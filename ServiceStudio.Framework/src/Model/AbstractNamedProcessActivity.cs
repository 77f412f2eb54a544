/*
 * Holds the description and label of a named process activity and wires them into the model's
 * undo, binary and XML serialization, merge, property-descriptor, validation and translation
 * machinery. Both setters normalize the incoming text, return early if nothing changed, and
 * otherwise, under the write lock, record an undo change through static getter and setter
 * delegates before assigning and raising the property update. The static constructor builds those
 * delegates, the metadata and the descriptors that every other member relies on. Renames keep an
 * auto-derived label in step with the name, and protected helpers let subclasses validate event
 * providers and the public flag.
 */
namespace ServiceStudio.Model;

using BridaNia.Model.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.Signatures;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

public static partial class ProcessNodes
{
    /// <summary>Represents a generic named node in the Service Studio model.</summary>
    public abstract partial class AbstractNamedProcessActivity : AbstractProcessActivity, BridaNia.Model.IFlowNode, Interfaces.IObjectWithWritableName, Interfaces.IObjectWithDescription
    {
        private string _description;
        private string _label;
        /// <summary>
        /// Static accessor delegates for the backing fields, handed to the undo machinery so it can
        /// read and restore a field on any instance without going through the normalizing setters.
        /// </summary>
        private static readonly Func<AbstractNamedProcessActivity, string> _descriptionGetter;
        private static readonly Func<AbstractNamedProcessActivity, string> _labelGetter;
        private static readonly Action<AbstractNamedProcessActivity, string> _descriptionSetter;
        private static readonly Action<AbstractNamedProcessActivity, string> _labelSetter;
        public static readonly PropertyMetadata DescriptionPropertyMetadata;
        public static readonly PropertyMetadata LabelPropertyMetadata;
        public static readonly PropertyDescriptors.DescriptionPropertyDescriptor<AbstractNamedProcessActivity> DescriptionPropertyDescriptor;
        public static readonly PropertyDescriptors.StringPropertyDescriptor<AbstractNamedProcessActivity> LabelPropertyDescriptor;
        /// <summary>
        /// Per-instance cache for the Properties getter; built on first access and reused
        /// afterwards.
        /// </summary>
        private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
        /// <summary>
        /// These lists are static, so once built they are shared by every instance.
        /// </summary>
        private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
        private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
        private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// The explicit IFlowNode members adapt this node to that interface by forwarding to the
        /// model's own metadata, text resources and translation calls.
        /// </summary>
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata { get => new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
        /// <summary>
        /// When TextResources is null the interface yields an empty sequence rather than null.
        /// </summary>
        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
        T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);
        /// <summary>
        /// Converts the interface's Culture into a CultureInfo before delegating to the existing
        /// translation method.
        /// </summary>
        void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

        public abstract AbstractNamedProcessActivityKind AbstractNamedProcessActivityKind { get; }

        /// <summary>
        /// Sealed so subclasses only supply the named kind, which this getter passes up as the
        /// general activity kind.
        /// </summary>
        public sealed override AbstractProcessActivityKind AbstractProcessActivityKind
        {
            get
            {
                return AbstractNamedProcessActivityKind;
            }
        }

        /// <summary>
        /// The reason argument is accepted for symmetry with the callers, which pass
        /// PropertyChanged or Merge.
        /// </summary>
        private void SetDescription(string value, SetReason reason)
        {
            // Normalizing before the comparison means that assigning a value which normalizes to
            // the current one records no undo step and raises no event.
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
            if (_description != value)
            {
                EnterWriteLock();
                try
                {
                    // Called while the field still holds the old value, so the getter and setter
                    // handed over let the change be recorded and later reverted.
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

        private void SetLabel(string value, SetReason reason)
        {
            // Unlike the description, the label has its newlines removed, so it always stays on a
            // single line.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_label != value)
            {
                EnterWriteLock();
                try
                {
                    // Same order as in SetDescription: record the change first, then assign, then
                    // notify.
                    Operations.CreateChangeField(this, _labelGetter, _labelSetter, LabelPropertyDescriptor.PropertyCSharpType);
                    _label = value;
                    OnPropertyUpdate(LabelPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public string Description
        {
            get => _description;
            set => SetDescription(value, SetReason.PropertyChanged);
        }

        public string Label
        {
            get => _label;
            set => SetLabel(value, SetReason.PropertyChanged);
        }
            
        public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                // Computed once per instance: the base list with Description and Label appended in
                // that order; ToArray fixes the sequence so later reads do not re-run the
                // concatenation.
                if (properties == null)
                {
                    properties = base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[] {
                DescriptionPropertyDescriptor,
                LabelPropertyDescriptor,
                              }).ToArray();
                }
                return properties;
            }
        }
            
        /// <summary>
        /// Matches the two local descriptor names exactly and hands any other name to the base
        /// class, which resolves the inherited properties.
        /// </summary>
        public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == DescriptionPropertyDescriptor.Name)
            {
                return DescriptionPropertyDescriptor;
            }
            if (name == LabelPropertyDescriptor.Name)
            {
                return LabelPropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }
            
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // Limits are 2000 characters for Description and 100 for Label; a 101-character label,
            // for example, produces a message through addMessage.
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            LabelPropertyDescriptor.ValidateMaxLength(this, 100, addMessage);
        }

        static AbstractNamedProcessActivity()
        {
            _descriptionGetter =  (obj) =>  obj._description;
            _descriptionSetter = (obj, val) => obj._description = val;
            _labelGetter =  (obj) =>  obj._label;
            _labelSetter = (obj, val) => obj._label = val;
            DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            LabelPropertyMetadata = new PropertyMetadata("Label", "Label", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            // Both descriptors read and write through the public Description and Label properties,
            // so edits made through a descriptor still pass through normalization, undo recording
            // and the update event.
            DescriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<ProcessNodes.AbstractNamedProcessActivity>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.StaticMethod, "Description", "Description", null, null, false, false, false, true, true, true, false, (obj) =>  null, null), (o) =>  DescriptionPropertyMetadata, (obj) => obj.Description, (obj, val) => obj.Description = val);
            LabelPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ProcessNodes.AbstractNamedProcessActivity>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.EntityRecord, "Label", "Label", null, null, false, false, false, true, true, true, false, (obj) =>  null, null), (o) =>  LabelPropertyMetadata, (obj) => obj.Label, (obj, val) => obj.Label = val, false);
        }

        /// <summary>
        /// The typed parent overloads all cast to IParent&lt;AbstractNode&gt; and chain into the
        /// shared constructor below.
        /// </summary>
        protected AbstractNamedProcessActivity(AbstractEntity parent, string name) : this((IParent<AbstractNode>)parent, name)
        {
        }

        protected AbstractNamedProcessActivity(AbstractFlow parent, string name) : this((IParent<AbstractNode>)parent, name)
        {
        }

        protected AbstractNamedProcessActivity(NRNodes.AbstractWebInteractiveContentNode parent, string name) : this((IParent<AbstractNode>)parent, name)
        {
        }

        protected AbstractNamedProcessActivity(IParent<AbstractNode> parent, string name) : base(parent)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        protected AbstractNamedProcessActivity(BridaNia.ObjectKeys.ObjectKey key) : base(key)
        {
        }

        protected internal AbstractNamedProcessActivity(IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Reads description and then label, the same order in which Serialize writes them.
        /// </summary>
        protected AbstractNamedProcessActivity(Undo.IUndoDeserializer reader) : base(reader)
        {
            reader.Read(out _description);
            reader.Read(out _label);
        }
            
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // Each field is written only when the writer asks for that property.
            if (writer.ShouldSerialize(DescriptionPropertyMetadata))
            {
                writer.Write(_description);
            }

            if (writer.ShouldSerialize(LabelPropertyMetadata))
            {
                writer.Write(_label);
            }
        }
            
        /// <summary>
        /// Assigns the fields directly, bypassing the setters, so loading applies no normalization,
        /// records no undo step and raises no update event.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _description = loader.GetString(DescriptionPropertyMetadata);
            _label = loader.GetString(LabelPropertyMetadata);
        }
            
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // Each attribute is emitted only when the saver decides it should be saved for this
            // object.
            if (saver.ShouldSave(this, DescriptionPropertyMetadata))
            {
                saver.AddAttribute(DescriptionPropertyMetadata, _description);
            }

            if (saver.ShouldSave(this, LabelPropertyMetadata))
            {
                saver.AddAttribute(LabelPropertyMetadata, _label);
            }
        }
            
        /// <summary>
        /// Raises an update only for the properties that wasSet reports as changed by the merge.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if ((wasSet(DescriptionPropertyMetadata)))
            {
                OnPropertyUpdate(DescriptionPropertyMetadata);
            }
            if ((wasSet(LabelPropertyMetadata)))
            {
                OnPropertyUpdate(LabelPropertyMetadata);
            }
        }
            
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // The match's foreign object is cast to this type; its values are the source for the
            // merged properties.
            AbstractNamedProcessActivity foreignObject = (AbstractNamedProcessActivity)Match.ForeignObject;
            // A skipped property is collected for the caller instead of being copied; otherwise
            // the foreign value goes through the normal setter with SetReason.Merge, so it is
            // normalized and recorded like any other change.
            if(Match.SkipProperty(DescriptionPropertyMetadata))
            {
                skippedProperties.Add(DescriptionPropertyMetadata);
            }
            else
            {
                SetDescription(foreignObject.Description, SetReason.Merge);
            }
            if(Match.SkipProperty(LabelPropertyMetadata))
            {
                skippedProperties.Add(LabelPropertyMetadata);
            }
            else
            {
                SetLabel(foreignObject.Label, SetReason.Merge);
            }
        }
            
        internal override void ApplyToTextResources(global::BridaNia.Model.Implementation.VisitTextResource action)
        {
            base.ApplyToTextResources(action);
            // Only the label is offered as a translatable text resource, and only when the object
            // kind reports translation resources for it; the action receives the property name,
            // the Property resource type and the current label.
            if (AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, LabelPropertyMetadata.Name, Label))
            {
                action(LabelPropertyMetadata.Name, BridaNia.Model.Implementation.TextResourceType.Property, Label);
            }
        }
            
        PropertyMetadata Interfaces.IObjectWithDescription.DescriptionPropertyMetadata
        {
            get
            {
                return DescriptionPropertyMetadata;
            }
        }
            
        /// <summary>
        /// The complete description for this node is the Description value itself.
        /// </summary>
        string Interfaces.IObjectWithDescription.CompleteDescription
        {
            get
            {
                return Description;
            }
        }
            
        protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
        {
            base.InnerOnBeforeNameChange(oldName, newName, reason);
            // Merges skip label syncing, so a label merged in from the foreign object is not
            // overwritten by the rename that accompanies it.
            if (reason != SetReason.Merge)
            {
                // With no previous name, the label is filled from the new name only if it is still
                // empty.
                if (oldName.IsEmpty())
                {
                    if ((Label.IsEmpty()))
                    {
                        Label = newName.ToLabel();
                    }
                }
                else
                {
                    // A label counts as auto-derived if it is empty or equals the old name's
                    // ToLabel form; only then does it follow the rename, so a label the user typed
                    // by hand is left untouched.
                    if ((Label.IsEmpty()) || (Label == oldName.ToLabel()))
                    {
                        Label = newName.ToLabel();
                    }
                }
            }
        }
            
        /// <summary>
        /// Lists the two properties this class adds, cached in a static field after the first call.
        /// </summary>
        protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<PropertyDescriptors.IPropertyDescriptor> {DescriptionPropertyDescriptor, LabelPropertyDescriptor};
                }
                return specificProperties;
            }
        }
            
        protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The build runs under a lock on the type, so concurrent first calls produce a
                // single shared list.
                lock (typeof(AbstractNamedProcessActivity))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>();
                    }
                    // The collection is assembled as inherited properties followed by the specific
                    // ones, then reordered by CustomizePropertiesOrder; every later call reuses
                    // that result.
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
            
        /// <summary>
        /// Named activities always report themselves as watchable.
        /// </summary>
        public override bool IsIndeedWatchable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Instance convenience overload that resolves against the eSpace owning this node.
        /// </summary>
        AbstractType GetActivityIdType(AbstractObject context)
        {
            return GetActivityIdType(context, OwnerESpace);
        }

        /// <summary>
        /// Resolves the ActivityId constant type signature in the given eSpace.
        /// </summary>
        public static AbstractType GetActivityIdType(AbstractObject context, ESpace eSpace)
        {
            return ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.ActivityId, eSpace);
        }

        /// <summary>
        /// Does nothing when there is no event provider.
        /// </summary>
        protected void VerifyEventFilter(Action<VerifyMessage> addMessage, AbstractEntity EventProvider, ISSCollection<EventFilter> EventFilters, PropertyDescriptors.PropertyDescriptor EventProviderPropertyDescriptor)
        {
            if (EventProvider != null)
            {
                // The provider must both expose process events and allow event triggers; failing
                // either reports InvalidActivityEntity on the provider property.
                if (!EventProvider.ExposeProcessEvents || !EventProvider.AllowEventTriggers)
                {
                    addMessage(new VerifyMessage(this, EventProviderPropertyDescriptor, VerifyMessageId.InvalidActivityEntity, DisplayName, EventProvider.DisplayName));
                }
                // When some filter is on an identifier attribute but no filter at all has a value,
                // MissingEntityFilter is attached to the first identifier filter's value property.
                if (EventFilters.FirstOrDefault(f => f.Attribute.IsIdentifierAttribute) != null)
                {
                    if (EventFilters.FirstOrDefault(f => f.Value != null) == null)
                    {
                        addMessage(new VerifyMessage(EventFilters.First(f => f.Attribute.IsIdentifierAttribute), EventFilter.ValuePropertyDescriptor, VerifyMessageId.MissingEntityFilter, EventProvider.DisplayName, DisplayName, AbstractObjectKind.DisplayName));
                    }
                }
            }
        }

        /// <summary>
        /// Only checked when the activity is public; the parent is cast directly to a process, so
        /// this helper expects the activity to sit under a process.
        /// </summary>
        protected void VerifyPublic(Action<VerifyMessage> addMessage, bool @public, PropertyDescriptors.PropertyDescriptor publicPropertyDescriptor)
        {
            if (@public)
            {
                var process = (Flows.Process) Parent;
                // A public activity inside a non-public process produces
                // ParentOfPublicActivityMustBePublic.
                if (!process.Public)
                {
                    addMessage(new VerifyMessage(this, publicPropertyDescriptor, VerifyMessageId.ParentOfPublicActivityMustBePublic, DisplayName, process.DisplayName));
                }
            }
        }
            
        /// <summary>
        /// These explicit IObjectWithWritableName members throw InvalidOperationException on every
        /// call.
        /// </summary>
        void Interfaces.IObjectWithWritableName.SetName(string value)
        {
            throw new InvalidOperationException();
        }
            
        bool Interfaces.IObjectWithWritableName.NameIsOptional
        {
            get
            {
                throw new InvalidOperationException();
            }
        }
            
        PropertyDescriptors.PropertyDescriptor Interfaces.IObjectWithWritableName.NamePropertyDescriptor
        {
            get
            {
                throw new InvalidOperationException();
            }
        }
            
        protected override void CustomizePropertiesOrder(List<PropertyDescriptors.IPropertyDescriptor> properties)
        {
            // The base ordering is applied first, and then the name descriptor is moved to the
            // front of the list.
            base.CustomizePropertiesOrder(properties);
            properties.MoveToBeginning(((Interfaces.IObjectWithWritableName)this).NamePropertyDescriptor);
        }


    }
}
