/*
 * Defines the shared behaviour of SMS content nodes: persisting their eleven scalar properties and
 * two child collections, merging, input parameters, and the property lists for the Properties
 * window. Binary serialization writes each property, then the input-parameter and widget
 * collections. XML persistence writes attributes through SavePropertyAttributes and children
 * through SaveChildren. XML loading reads attributes in LoadPropertyAttributes and children in
 * InnerLoadChildren. Merging copies each non-skipped property from the matched foreign node with
 * SetReason.Merge, and CallEventsForMergedProperties later raises update events for those that
 * were set. The descriptor lists are held in static fields, so every instance of every subclass
 * shares one copy once built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.SMSWidgets;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;

namespace ServiceStudio.Model;

public static partial class Nodes
{
    public abstract partial class AbstractSMSContentNode : AbstractContentNode, ITopLevelSMSWidgetParent, IInputParametersProvider, IObjectWithDescription
    {
        /// <summary>
        /// Static lazy cache for SpecificPropertyCollection, shared by all subclasses because
        /// static fields of a non-generic base class are not duplicated per derived type.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Static cache of the inherited descriptors, built under the type lock in
        /// PropertyCollection and holding only the Name descriptor.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Static cache of the full Properties-window list; once non-null it is returned unchanged
        /// to every instance.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        #region Serialization Methods

        /// <summary>
        /// Writes the base state first, then each property and collection in a fixed sequence;
        /// every block is skipped when the writer says the metadata should not be serialized.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(DescriptionPropertyMetadata))
            {
                writer.Write(_description);
            }

            if (writer.ShouldSerialize(EncodingPropertyMetadata))
            {
                writer.Write(_encoding);
            }

            if (writer.ShouldSerialize(PhoneSlotPropertyMetadata))
            {
                writer.Write(_phoneSlot);
            }

            if (writer.ShouldSerialize(BillingDescriptionPropertyMetadata))
            {
                writer.Write(_billingDescription);
            }

            if (writer.ShouldSerialize(BillingCodePropertyMetadata))
            {
                writer.Write(_billingCode);
            }

            if (writer.ShouldSerialize(MaxLengthPropertyMetadata))
            {
                writer.Write(_maxLength);
            }

            if (writer.ShouldSerialize(CreatedByPropertyMetadata))
            {
                writer.Write(_createdBy);
            }

            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
            {
                writer.Write(_lastModifiedBy);
            }

            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
            {
                writer.Write(_lastModifiedDate);
            }

            if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
            {
                writer.Write(_lastMergedBy);
            }

            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
            {
                writer.Write(_lastMergedDate);
            }

            // The collections are written after all scalar properties, input parameters before
            // widgets.
            if (writer.ShouldSerialize(InputParametersCollectionMetadata))
            {
                writer.Write(InputParameters);
            }

            if (writer.ShouldSerialize(WidgetsCollectionMetadata))
            {
                writer.Write(Widgets);
            }
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            // XML counterpart of SavePropertyAttributes: base attributes are read first. Each of
            // the eleven properties is then read unconditionally, even though saving writes only
            // those ShouldSave approves.
            base.LoadPropertyAttributes(loader);

            _description = loader.GetString(DescriptionPropertyMetadata);
            // Enum-typed properties are parsed through GetEnum with their concrete enum types. A
            // change to a property's enum type must be mirrored here.
            _encoding = loader.GetEnum<SMSEncodingWithInheritance>(EncodingPropertyMetadata);
            _phoneSlot = loader.GetEnum<SMSSlotWithInheritance>(PhoneSlotPropertyMetadata);
            _billingDescription = loader.GetString(BillingDescriptionPropertyMetadata);
            _billingCode = loader.GetString(BillingCodePropertyMetadata);
            _maxLength = loader.GetEnum<SMSMaxLength>(MaxLengthPropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            // The two date properties use GetDateTime, and all remaining scalars are strings.
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            // Adds one XML attribute per property, each guarded by ShouldSave for this node, after
            // the base class attributes.
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, DescriptionPropertyMetadata))
            {
                saver.AddAttribute(DescriptionPropertyMetadata, _description);
            }

            if (saver.ShouldSave(this, EncodingPropertyMetadata))
            {
                saver.AddAttribute(EncodingPropertyMetadata, _encoding);
            }

            if (saver.ShouldSave(this, PhoneSlotPropertyMetadata))
            {
                saver.AddAttribute(PhoneSlotPropertyMetadata, _phoneSlot);
            }

            if (saver.ShouldSave(this, BillingDescriptionPropertyMetadata))
            {
                saver.AddAttribute(BillingDescriptionPropertyMetadata, _billingDescription);
            }

            if (saver.ShouldSave(this, BillingCodePropertyMetadata))
            {
                saver.AddAttribute(BillingCodePropertyMetadata, _billingCode);
            }

            if (saver.ShouldSave(this, MaxLengthPropertyMetadata))
            {
                saver.AddAttribute(MaxLengthPropertyMetadata, _maxLength);
            }

            if (saver.ShouldSave(this, CreatedByPropertyMetadata))
            {
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            }

            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
            {
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            }

            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
            {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }

            if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
            {
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            }

            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
            {
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            // Loads child elements after the base children. Input parameters use ordinary loading,
            // while widgets go through the cacheable path.
            base.InnerLoadChildren(loader);

            if (loader.ShouldLoad(InputParametersCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.InputParameters);
            }

            if (loader.ShouldLoad(WidgetsCollectionMetadata))
            {
                // The return value of LoadCacheableChildren is kept in _widgetsIsLoaded, so the
                // widgets' loaded state is recorded at this point rather than assumed.
                _widgetsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.Widgets);
            }
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            // Mirrors InnerLoadChildren: input parameters are saved normally and widgets through
            // the cacheable variant, each with the current collection count.
            base.SaveChildren(saver);

            if (saver.ShouldSave(this, InputParametersCollectionMetadata))
            {
                saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
            }

            if (saver.ShouldSave(this, WidgetsCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, WidgetsCollectionMetadata, Widgets, Widgets.Count);
            }
        }

        #endregion

        #region Child Methods

        #region IInputParametersProvider interface

        /// <summary>
        /// Exposes the input parameters to the provider interface. Cast is lazy, so an element that
        /// is not an IInputParameter would throw InvalidCastException only when enumeration reaches
        /// it.
        /// </summary>
        IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters
        {
            get
            {
                return InputParameters.Cast<IInputParameter>();
            }
        }

        bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter
        {
            get
            {
                // False whenever the node is read-only. Otherwise the result depends on whether
                // the serializable input parameter kind may be imported into this node; the
                // tag-name resolver passed in returns null for every name.
                return !IsReadOnly && AbstractObjectKind.AllowImportOf(this, AbstractSerializableInputParameterKind<SerializableInputParameter.Kind>.Instance, (string tagName) => null);
            }
        }

        /// <summary>
        /// Reports the object kind used for new parameters, the same kind that MayAddNewParameter
        /// checks against.
        /// </summary>
        AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind
        {
            get
            {
                return AbstractSerializableInputParameterKind<SerializableInputParameter.Kind>.Instance;
            }
        }

        IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
        {
            // The explicit interface member cannot be called through this directly, hence the
            // cast. Any false result, read-only or not, leads to the exception below.
            if (!((IInputOrReferenceParametersProvider<IInputParameter>)this).MayAddNewParameter)
            {
                throw new InvalidOperationException("Cannot add parameters because the object is readonly");
            }

            // The type is assigned with an as-cast, so a type that is not an
            // AbstractSerializableType leaves the new parameter's Type null instead of throwing.
            return new SerializableInputParameter(this, name)
            {
                Type = (type as AbstractSerializableType)
            };
        }

        #endregion

        /// <summary>
        /// Runs after a child collection changes, calling the base handler first.
        /// </summary>
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);

            if (collection == WidgetsCollectionMetadata)
            {
                // Any change to the widgets collection, whatever the reason, is forwarded to the
                // widget-collection handler.
                this.OnWidgetCollectionUpdated(reason);
            }
            // Only a reorder of input parameters triggers this. Additions and removals in that
            // collection do not reach the Rebind step.
            if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata)
            {
                // Every ParsedExpression that refers to this node gets Rebind(null) after the
                // parameter order changes.
                ReferersOfType<ParsedExpression>().Apply((ParsedExpression expr) => expr.Rebind(null));
            }
        }
        #endregion

        #region Digest Methods

        /// <summary>
        /// Called after merging to raise update events. The eleven checks match the properties
        /// handled in MergeRegularProperties, and only those that wasSet reports as changed raise
        /// OnPropertyUpdate.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(DescriptionPropertyMetadata))
            {
                OnPropertyUpdate(DescriptionPropertyMetadata);
            }

            if (wasSet(EncodingPropertyMetadata))
            {
                OnPropertyUpdate(EncodingPropertyMetadata);
            }

            if (wasSet(PhoneSlotPropertyMetadata))
            {
                OnPropertyUpdate(PhoneSlotPropertyMetadata);
            }

            if (wasSet(BillingDescriptionPropertyMetadata))
            {
                OnPropertyUpdate(BillingDescriptionPropertyMetadata);
            }

            if (wasSet(BillingCodePropertyMetadata))
            {
                OnPropertyUpdate(BillingCodePropertyMetadata);
            }

            if (wasSet(MaxLengthPropertyMetadata))
            {
                OnPropertyUpdate(MaxLengthPropertyMetadata);
            }

            if (wasSet(CreatedByPropertyMetadata))
            {
                OnPropertyUpdate(CreatedByPropertyMetadata);
            }

            if (wasSet(LastModifiedByPropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }

            if (wasSet(LastModifiedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }

            if (wasSet(LastMergedByPropertyMetadata))
            {
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            }

            if (wasSet(LastMergedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            // Lets the base class merge its own properties into the same skippedProperties set
            // before this class adds its own.
            base.MergeRegularProperties(skippedProperties);

            // The matched foreign object is cast directly, so a match of any other type throws
            // InvalidCastException here, before any property is copied.
            AbstractSMSContentNode currentMatch = (AbstractSMSContentNode)Match.ForeignObject;

            // Pattern repeated for each property: a skipped one is recorded in skippedProperties
            // and left untouched, otherwise its value is copied through the setter with
            // SetReason.Merge. For example, if only Encoding is skipped, the set gains
            // EncodingPropertyMetadata and the other ten values are taken from the match.
            if (Match.SkipProperty(DescriptionPropertyMetadata))
            {
                skippedProperties.Add(DescriptionPropertyMetadata);
            }
            else
            {
                SetDescription(currentMatch.Description, SetReason.Merge);
            }

            if (Match.SkipProperty(EncodingPropertyMetadata))
            {
                skippedProperties.Add(EncodingPropertyMetadata);
            }
            else
            {
                SetEncoding(currentMatch.Encoding, SetReason.Merge);
            }

            if (Match.SkipProperty(PhoneSlotPropertyMetadata))
            {
                skippedProperties.Add(PhoneSlotPropertyMetadata);
            }
            else
            {
                SetPhoneSlot(currentMatch.PhoneSlot, SetReason.Merge);
            }

            if (Match.SkipProperty(BillingDescriptionPropertyMetadata))
            {
                skippedProperties.Add(BillingDescriptionPropertyMetadata);
            }
            else
            {
                SetBillingDescription(currentMatch.BillingDescription, SetReason.Merge);
            }

            if (Match.SkipProperty(BillingCodePropertyMetadata))
            {
                skippedProperties.Add(BillingCodePropertyMetadata);
            }
            else
            {
                SetBillingCode(currentMatch.BillingCode, SetReason.Merge);
            }

            if (Match.SkipProperty(MaxLengthPropertyMetadata))
            {
                skippedProperties.Add(MaxLengthPropertyMetadata);
            }
            else
            {
                SetMaxLength(currentMatch.MaxLength, SetReason.Merge);
            }

            if (Match.SkipProperty(CreatedByPropertyMetadata))
            {
                skippedProperties.Add(CreatedByPropertyMetadata);
            }
            else
            {
                SetCreatedBy(currentMatch.CreatedBy, SetReason.Merge);
            }

            if (Match.SkipProperty(LastModifiedByPropertyMetadata))
            {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            }
            else
            {
                SetLastModifiedBy(currentMatch.LastModifiedBy, SetReason.Merge);
            }

            if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
            {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            }
            else
            {
                SetLastModifiedDate(currentMatch.LastModifiedDate, SetReason.Merge);
            }

            if (Match.SkipProperty(LastMergedByPropertyMetadata))
            {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            }
            else
            {
                SetLastMergedBy(currentMatch.LastMergedBy, SetReason.Merge);
            }

            if (Match.SkipProperty(LastMergedDatePropertyMetadata))
            {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            }
            else
            {
                SetLastMergedDate(currentMatch.LastMergedDate, SetReason.Merge);
            }
        }
        #endregion

        /// <summary>
        /// Points the description interface at this class's own Description metadata.
        /// </summary>
        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
        {
            get
            {
                return DescriptionPropertyMetadata;
            }
        }

        /// <summary>
        /// The complete description is the plain Description value, with nothing appended.
        /// </summary>
        string IObjectWithDescription.CompleteDescription
        {
            get
            {
                return Description;
            }
        }

        #region PropertyDescriptors

        /// <summary>
        /// All the properties that exist in this class
        /// </summary> 
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            // Built on first access and then reused by every instance. It holds thirteen entries:
            // the eleven property descriptors followed by wrappers for the InputParameters and
            // Widgets collections.
            get
            {
                // The ??= assignment is not locked itself; when reached from PropertyCollection,
                // it runs inside that getter's type lock.
                specificProperties ??= new List<IPropertyDescriptor>()
                {
                    DescriptionPropertyDescriptor,
                    EncodingPropertyDescriptor,
                    PhoneSlotPropertyDescriptor,
                    BillingDescriptionPropertyDescriptor,
                    BillingCodePropertyDescriptor,
                    MaxLengthPropertyDescriptor,
                    CreatedByPropertyDescriptor,
                    LastModifiedByPropertyDescriptor,
                    LastModifiedDatePropertyDescriptor,
                    LastMergedByPropertyDescriptor,
                    LastMergedDatePropertyDescriptor,
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, "InputParameters"),
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.Widgets, "Widgets")
                };
                return specificProperties;
            }
        }

        /// <summary>
        /// All the properties that can be view in the Properties window
        /// </summary> 
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            // Builds the Properties-window list once for the whole type and returns the same list
            // object on every later call.
            get
            {
                // Locking on the type object serializes the first build across all instances and
                // threads.
                lock (typeof(AbstractSMSContentNode))
                {
                    if (inheritedProperties == null)
                    {
                        // Name is the only inherited descriptor added, so it is placed ahead of
                        // the specific ones before reordering.
                        inheritedProperties = new List<IPropertyDescriptor>()
                        {
                            NamePropertyDescriptor
                        };
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        // Appends all thirteen specific descriptors, giving fourteen entries
                        // before CustomizePropertiesOrder runs.
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // CustomizePropertiesOrder runs only while the static list is first being
                        // built. Whichever instance triggers that build decides the order that all
                        // instances then see.
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }
        #endregion

        protected override CollectionMetadata GetWidgetsCollectionMetadata()
        {
            return null;
        }

        /// <inheritdoc/>
        public override CombinedWebStyleSheet ApplicableStyleSheet
        {
            // No style sheet applies to SMS content; every node of this kind reports the empty
            // combined sheet.
            get { return CombinedWebStyleSheet.Empty; }
        }

        protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
        {
        }

        /// <summary>
        /// Returns the _widgets field as an ISSCollection.
        /// </summary>
        private ISSCollection voc()
        {
            return _widgets;
        }

        /// <summary>
        /// Returns the same _widgets field as voc, with the same ISSCollection type.
        /// </summary>
        private ISSCollection vod()
        {
            return _widgets;
        }

        /// <summary>
        /// Returns the same _widgets field as voc, typed as a sequence of top-level SMS widgets.
        /// </summary>
        private IEnumerable<SMSWidgets.AbstractTopLevelWidget> voe()
        {
            return _widgets;
        }
    } // AbstractSMSContentNode
} // Nodes
