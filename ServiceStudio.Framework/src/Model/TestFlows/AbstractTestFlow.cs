namespace ServiceStudio.Model
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Xml.Schema;
	using SkiaSharp;
	using System.Diagnostics;
	using BridaNia.RuntimeCommon;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.Model.PropertyDescriptors;
	using static ServiceStudio.Model.Nodes;
	using ServiceStudio.UserSettings;
	using ServiceStudio.Verify;
	using ServiceStudio.Serialization;
	using ServiceStudio.Undo;
	using ServiceStudio.Merge;
	using static ServiceStudio.Model.Flows;
	using BridaNia.MetaModel.Enumerations;
    using BridaNia.ObjectKeys;
    using BridaNia.Model;


	/// <summary>
	/// Represents Abstract Test Flow object.
	/// </summary>
public static partial class TestFlows
{
    public abstract partial class AbstractTestFlow : AbstractStandaloneActionFlow, ServiceStudio.Model.Interfaces.IObjectWithDescription
    {
        private string _description;
        private IEnumerable<PropertyDescriptor> properties;
        private List<IPropertyDescriptor> specificProperties;
        private List<IPropertyDescriptor> inheritedProperties;
        private List<IPropertyDescriptor> propertyCollection;

        /// <summary>
        /// Gets the InternalKind of this object. Used for cases where the type cannot be determined at compile time.
        /// </summary>
        /// <value>
        /// A TestFlowKind object that represents the InternalKind of this object.
        /// </value>
        public sealed override AbstractStandaloneActionFlowKind AbstractStandaloneActionFlowKind
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                // Routes the standalone-flow kind through the test-flow kind, so each concrete
                // subclass defines its kind in one place only.
                return this.AbstractTestFlowKind;
            }
        }

        #region Property Description -------------------------

        /// <summary>
        /// PropertyMetadata that refers to Description property
        /// </summary>
        public static readonly ServiceStudio.Model.PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata(
                    "Description", // Property Name
                    "Description", // Friendly Name
                    true,       // Has Getter?
                    string.Empty, // Default Value, needed for cases like the static expression cache which need a value not null. 
                    true,      // Has Setter?
                    false,      // Is notifier?
                    false,      // Is property with business Severity?
                    false,      // Is reference to another object?
                    true,      // Is a displayable property?
                    false,      // Hides the property in the WB
                    false,      // Hides the property in the Properties Panel (e.g. IsAbstract)
                    false,      // Allows this property to be merged
                    false,      // Locks the property for editing
                    false,      // Determines if the property is derived
                    false,      // Determines if the property prompts a warning
                    false,    // Determines if the property is visible in a non-UI context
                    false,      // Determines if the property is an attribute or a child element when serialized
                    false,
                    null);

        /// <summary>
        /// Accessors on the raw field, bypassing SetDescription; the undo operation uses them so
        /// that restoring a value does not normalize it again, record a new change or raise
        /// property events.
        /// </summary>
        private static readonly System.Func<ServiceStudio.Model.TestFlows.AbstractTestFlow, System.String> _descriptionGetter = (obj) => obj._description;
        private static readonly System.Action<ServiceStudio.Model.TestFlows.AbstractTestFlow, System.String> _descriptionSetter = (obj, val) => obj._description = val;


        /// <summary>
        /// PropertyDescriptor object to Description property
        /// </summary>
        public static readonly DescriptionPropertyDescriptor<ServiceStudio.Model.TestFlows.AbstractTestFlow> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<ServiceStudio.Model.TestFlows.AbstractTestFlow>(
            new PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.Description, // Property Type
                       "Description", // Name
                       "Description", // Friendly Name
                       null, // Category
                       null, // Editor Modes
                       false, // Is Read Only
                       false, // Is Multiline
                       false, // Is Required
                       true, // Is in Properties Panel
                       true, // Is in WB
                       true, // Allows Merge
                       false, // Has To Ignore Whitespaces
                       (ServiceStudio.Model.Interfaces.IObject obj) => { return null; }, // Default Value Function
                       null // Model Feature
            ),
            // Get the Metadata object
            (o) => AbstractTestFlow.DescriptionPropertyMetadata,
            // Get the Property value
            (obj) => obj.Description,
            // Set the Property value
            (obj, val) => obj.Description = val);

        /// <summary>This method changes the Description property and informs all interested parties that the property has changed</summary>
        /// <param name="value">The new value of the Description property</param>
        /// <param name="reason">The reason the property is being changed</param>
        private void SetDescription(System.String value, SetReason reason)
        {
            // Normalizes before comparing, so a value that differs only in newline style or empty
            // form counts as unchanged and records no undo step or event; this call runs on value
            // before any null check.
            value = value.FixEmptyStringAndNormalizeNewLines();

            // Skipping equal values keeps no-op sets out of the undo history and avoids needless
            // update notifications.
            if (this._description != value)
            {
                // The field write, the undo record and the notification happen under one write
                // lock so readers never see a half-applied change.
                this.EnterWriteLock();
                try
                {
                    // The undo record is created before the field is assigned, so it can capture
                    // the old value through the getter.
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                    this._description = value;

                    // Notification is raised inside the lock, after the new value is stored, so
                    // listeners read the updated description.
                    this.OnPropertyUpdate(AbstractTestFlow.DescriptionPropertyMetadata);
                }
                finally
                {
                    // Released in finally so an exception from the undo operation or a listener
                    // does not leave the object locked.
                    this.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Gets or sets the Description
        /// </summary>
        public System.String Description
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._description;
            }
            set
            {
                // Every public set goes through normalization, undo and notification; only merge
                // passes a different reason.
                this.SetDescription(value, SetReason.PropertyChanged);
            }
        }
        #endregion

        /// <summary>
        /// Gets whether this object can be searched on the Find window
        /// </summary>
        public override bool SupportsFind
        {
            get
            {
                // Test flows are left out of the Find window.
                return false;
            }
        }

        /// <summary>
        /// Properties available for this type of object
        /// </summary>
        public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                // Built once and cached per instance; the base list is read only on first access,
                // so descriptors the base adds later are not picked up.
                if (this.properties == null)
                {
                    this.properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {
                        AbstractTestFlow.DescriptionPropertyDescriptor
                    }).ToArray();
                }
                return this.properties;
            }
        }

        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {
            switch (name)
            {
                case "Description":
                    // The name must match the descriptor's Name exactly; other names fall through
                    // to the base class.
                    return AbstractTestFlow.DescriptionPropertyDescriptor;
            }

            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Validates the properties of this object
        /// </summary>
        /// <param name="addMessage">Action to add a new validation message</param>
        protected override void ValidateProperties(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // Reports a validation message when the description is longer than 2000 characters; it
            // does not truncate the value.
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
        }

        /// <summary>
        /// Constructor needed for the serialization process 
        /// </summary>
        protected AbstractTestFlow(AbstractObject parent)
            : base(parent)
        {
            // The lock is taken and released with an empty body; code placed inside must keep the
            // try/finally so the lock is always released.
            this.EnterWriteLock();
            try
            {
            }
            finally
            {
                this.ExitWriteLock();
            }
        }

        /// <summary>
        /// Constructor needed for the serialization process 
        /// </summary>
        protected AbstractTestFlow(ObjectKey key)
            : base(key)
        {
        }

        /// <summary>
        /// Constructor needed for the casting process 
        /// </summary>
        protected internal AbstractTestFlow(AbstractObject parent, ObjectKey key)
            : base(parent, key)
        {
            this.EnterWriteLock();
            try
            {
            }
            finally
            {
                this.ExitWriteLock();
            }
        }

        /// <summary>
        /// Constructor used on Undo
        /// </summary>
        protected AbstractTestFlow(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
        {
            // The read order must match what the undo serializer wrote for this type after the
            // base fields, or later fields are misread.
            reader.Read(out this._description);
        }

        /// <summary>
        /// Implementation of the method inherited from AbstractObject
        /// </summary>
        public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
        {
            base.Serialize(writer);
            // The description is written only when the writer asks for it; reading code must apply
            // the same condition or the stream shifts.
            if (writer.ShouldSerialize(AbstractTestFlow.DescriptionPropertyMetadata))
            {
                writer.Write(this._description);
            }
        }

        /// <summary>
        /// Implementation of the method inherited from AbstractObject
        /// </summary>
        public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Assigns the field directly, so loading skips normalization, undo and change events.
            this._description = loader.GetString(AbstractTestFlow.DescriptionPropertyMetadata);
        }

        /// <summary>
        /// Implementation of the method inherited from AbstractObject
        /// </summary>
        public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // Only saved when the saver decides it should be; on load, a missing attribute comes
            // back as whatever GetString returns for it.
            if (saver.ShouldSave(this, AbstractTestFlow.DescriptionPropertyMetadata))
            {
                saver.AddAttribute(AbstractTestFlow.DescriptionPropertyMetadata, this._description);
            }
        }

        protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            // Merge sets the field without events being relied on, so listeners are told here,
            // once, only for properties the merge actually set.
            if (wasSet(AbstractTestFlow.DescriptionPropertyMetadata))
            {
                this.OnPropertyUpdate(AbstractTestFlow.DescriptionPropertyMetadata);
            }
        }

        /// <summary>
        /// Merge all the Regular properties in this object.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // Assumes the matched foreign object is also an AbstractTestFlow; any other type
            // throws InvalidCastException.
            AbstractTestFlow foreignObject = (AbstractTestFlow)this.Match.ForeignObject;

            //Do not the change the property if it could not be merged.
            if (this.Match.SkipProperty(AbstractTestFlow.DescriptionPropertyMetadata))
            {
                // A skipped property keeps its local value and is reported to the caller through
                // the set.
                skippedProperties.Add(AbstractTestFlow.DescriptionPropertyMetadata);
            }
            else
            {
                // Goes through SetDescription so the merged value is normalized, recorded for undo
                // and ignored when equal.
                this.SetDescription(foreignObject.Description, SetReason.Merge);
            }
        }

        ServiceStudio.Model.PropertyMetadata ServiceStudio.Model.Interfaces.IObjectWithDescription.DescriptionPropertyMetadata
        {
            get
            {
                return ServiceStudio.Model.TestFlows.AbstractTestFlow.DescriptionPropertyMetadata;
            }
        }

        string ServiceStudio.Model.Interfaces.IObjectWithDescription.CompleteDescription
        {
            get
            {
                // For test flows the complete description is just the Description property, with
                // nothing added.
                return this.Description;
            }
        }

        protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (this.specificProperties == null)
                {
                    // Cached on first use; this list holds only what this class adds on top of its
                    // base.
                    this.specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>() { ServiceStudio.Model.TestFlows.AbstractTestFlow.DescriptionPropertyDescriptor };
                }

                return this.specificProperties;
            }
        }

        protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // There is no need to call the Lock() here, the AbstractObject:PropertyCollection has the lock when calling this method.
                lock (typeof(ServiceStudio.Model.TestFlows.AbstractTestFlow))
                {
                    if (this.inheritedProperties == null)
                    {
                        this.inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                    }

                    if (this.propertyCollection == null)
                    {
                        this.propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        // Inherited entries come first, then the specific ones, and the combined
                        // order is adjusted before it is cached.
                        this.propertyCollection.AddRange(this.inheritedProperties);
                        this.propertyCollection.AddRange(this.SpecificPropertyCollection);
                        this.CustomizePropertiesOrder(this.propertyCollection);
                    }

                    return this.propertyCollection;
                }
            }
        }
    }
}
}
