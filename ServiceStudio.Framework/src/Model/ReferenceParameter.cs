/*
 * Defines the ReferenceParameter model variable, which adds five tracked properties to what
 * AbstractReferenceParameter provides: CreatedBy, LastModifiedBy and LastMergedBy (strings), and
 * LastModifiedDate and LastMergedDate (DateTimes). Each property is described twice. A
 * PropertyMetadata built in the static constructor keys binary serialization, XML load and save,
 * merging and change events. A property descriptor exposes the property through the cached
 * PropertyCollection lists. All five travel the same paths: Serialize and the undo-deserializing
 * constructor, LoadPropertyAttributes and SavePropertyAttributes, and MergeRegularProperties
 * followed by CallEventsForMergedProperties. Every override calls the base first, so inherited
 * properties are handled before these five.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class ReferenceParameter : Variables.AbstractReferenceParameter, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking
        {
        }

        public sealed partial class ReferenceParameter : Variables.AbstractReferenceParameter
        {
            /// <summary>
            /// Runs after this class's static field initializers, so the property descriptors
            /// already exist when these metadata objects are assigned. That order is harmless
            /// because each descriptor reaches its metadata only through a lambda evaluated when
            /// called. The positional flag lists are identical across the four Last* entries.
            /// CreatedBy differs only in its third argument, false instead of true.
            /// </summary>
            static ReferenceParameter()
            {
                CreatedByPropertyMetadata = new ServiceStudio.Model.PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastModifiedByPropertyMetadata = new ServiceStudio.Model.PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastModifiedDatePropertyMetadata = new ServiceStudio.Model.PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastMergedByPropertyMetadata = new ServiceStudio.Model.PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastMergedDatePropertyMetadata = new ServiceStudio.Model.PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            }

            /// <summary>
            /// Overload for a WebBlock parent: casts it to IParent&lt;ReferenceParameter&gt; and
            /// delegates to the constructor below.
            /// </summary>
            public ReferenceParameter(ServiceStudio.Model.Nodes.WebBlock parent, string name) :
                this((ServiceStudio.Model.Interfaces.IParent<Variables.ReferenceParameter>)parent, name)
            { }

            /// <summary>
            /// The parent is dereferenced for AsAbstractObject, so it must not be null. OnAfterInit
            /// runs under the write lock, and the finally releases the lock even if OnAfterInit
            /// throws.
            /// </summary>
            public ReferenceParameter(ServiceStudio.Model.Interfaces.IParent<Variables.ReferenceParameter> parent, string name) :
                base((parent).AsAbstractObject, name)
            {
                EnterWriteLock();
                try { OnAfterInit(); }
                finally { ExitWriteLock(); }
            }

            /// <summary>
            /// Key-only constructor: it takes no parent, does not call OnAfterInit and takes no
            /// lock. Being private, it can be reached only from within ReferenceParameter.
            /// </summary>
            private ReferenceParameter(BridaNia.ObjectKeys.ObjectKey key) :
                base(key)
            { }

            /// <summary>
            /// Same sequence as the parent-and-name constructor, but it hands an existing object
            /// key to the base instead of letting the base produce one.
            /// </summary>
            [ServiceStudio.Model.ModelAPIConstructorAttribute]
            internal ReferenceParameter(ServiceStudio.Model.Interfaces.IParent<Variables.ReferenceParameter> parent, BridaNia.ObjectKeys.ObjectKey key, string name)
                : base((parent).AsAbstractObject, key, name)
            {
                EnterWriteLock();
                try { OnAfterInit(); }
                finally { ExitWriteLock(); }
            }

            /// <summary>
            /// Rebuilds an instance from an undo stream. Base data is read first, then the five
            /// fields in the fixed order CreatedBy, LastModifiedBy, LastModifiedDate, LastMergedBy,
            /// LastMergedDate, which is the order Serialize writes them. Values go straight into
            /// the fields, so no Set method runs and no update event is raised.
            /// </summary>
            public ReferenceParameter(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
                string valueCreatedBy;
                reader.Read(out valueCreatedBy);
                _createdBy = valueCreatedBy;

                string valueLastModifiedBy;
                reader.Read(out valueLastModifiedBy);
                _lastModifiedBy = valueLastModifiedBy;

                DateTime valueLastModifiedDate;
                reader.Read(out valueLastModifiedDate);
                _lastModifiedDate = valueLastModifiedDate;

                string valueLastMergedBy;
                reader.Read(out valueLastMergedBy);
                _lastMergedBy = valueLastMergedBy;

                DateTime valueLastMergedDate;
                reader.Read(out valueLastMergedDate);
                _lastMergedDate = valueLastMergedDate;
            }

            /// <summary>
            /// Writes base data first, then each field only when the writer's ShouldSerialize
            /// accepts its metadata. The write order must stay aligned with the read order in the
            /// undo constructor above.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(CreatedByPropertyMetadata)) { writer.Write(this._createdBy); }
                if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) { writer.Write(this._lastModifiedBy); }
                if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) { writer.Write(this._lastModifiedDate); }
                if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) { writer.Write(this._lastMergedBy); }
                if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) { writer.Write(this._lastMergedDate); }
            }

            /// <summary>
            /// Reads the five values from XML attributes after the base properties. Assigning the
            /// fields directly means loading produces no undo step and no change event. What comes
            /// back for an absent attribute is decided by the loader.
            /// </summary>
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                this._createdBy = loader.GetString(CreatedByPropertyMetadata);
                this._lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
                this._lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
                this._lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
                this._lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            }

            /// <summary>
            /// Adds one attribute per field, each gated by ShouldSave for this object and that
            /// metadata. A field the saver rejects is simply left out of the output.
            /// </summary>
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, CreatedByPropertyMetadata)) { saver.AddAttribute(CreatedByPropertyMetadata, this._createdBy); }
                if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) { saver.AddAttribute(LastModifiedByPropertyMetadata, this._lastModifiedBy); }
                if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) { saver.AddAttribute(LastModifiedDatePropertyMetadata, this._lastModifiedDate); }
                if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) { saver.AddAttribute(LastMergedByPropertyMetadata, this._lastMergedBy); }
                if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) { saver.AddAttribute(LastMergedDatePropertyMetadata, this._lastMergedDate); }
            }

            /// <summary>
            /// After a merge, raises OnPropertyUpdate for each of the five properties that wasSet
            /// reports, with base properties notified first. Properties the predicate rejects raise
            /// nothing.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(CreatedByPropertyMetadata)) { this.OnPropertyUpdate(CreatedByPropertyMetadata); }
                if (wasSet(LastModifiedByPropertyMetadata)) { this.OnPropertyUpdate(LastModifiedByPropertyMetadata); }
                if (wasSet(LastModifiedDatePropertyMetadata)) { this.OnPropertyUpdate(LastModifiedDatePropertyMetadata); }
                if (wasSet(LastMergedByPropertyMetadata)) { this.OnPropertyUpdate(LastMergedByPropertyMetadata); }
                if (wasSet(LastMergedDatePropertyMetadata)) { this.OnPropertyUpdate(LastMergedDatePropertyMetadata); }
            }

            /// <summary>
            /// Pulls values from the matched foreign object. For each property, if
            /// Match.SkipProperty says skip, its metadata goes into skippedProperties and the local
            /// value stays; otherwise the foreign value goes through the Set method with
            /// SetReason.Merge. Example: if only LastMergedDate is skipped, four values are copied
            /// and this method adds one entry to the set, on top of whatever the base added.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // The cast requires the match to pair this object with another ReferenceParameter;
                // any other type throws InvalidCastException here.
                Variables.ReferenceParameter foreignObject = (Variables.ReferenceParameter)(object)this.Match.ForeignObject;

                if (this.Match.SkipProperty(CreatedByPropertyMetadata))
                {
                    skippedProperties.Add(CreatedByPropertyMetadata);
                }
                else
                {
                    SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge);
                }

                if (this.Match.SkipProperty(LastModifiedByPropertyMetadata))
                {
                    skippedProperties.Add(LastModifiedByPropertyMetadata);
                }
                else
                {
                    SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge);
                }

                if (this.Match.SkipProperty(LastModifiedDatePropertyMetadata))
                {
                    skippedProperties.Add(LastModifiedDatePropertyMetadata);
                }
                else
                {
                    SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge);
                }

                if (this.Match.SkipProperty(LastMergedByPropertyMetadata))
                {
                    skippedProperties.Add(LastMergedByPropertyMetadata);
                }
                else
                {
                    SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge);
                }

                if (this.Match.SkipProperty(LastMergedDatePropertyMetadata))
                {
                    skippedProperties.Add(LastMergedDatePropertyMetadata);
                }
                else
                {
                    SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge);
                }
            }

            /// <summary>
            /// VariableType is this parameter's Type, and its metadata is
            /// AbstractReferenceParameter's Type metadata. Generic variable code therefore reads
            /// and tracks the same property.
            /// </summary>
            public override sealed AbstractType VariableType { get { return this.Type; } }
            public override sealed ServiceStudio.Model.PropertyMetadata VariableTypePropertyMetadata { get { return Variables.AbstractReferenceParameter.TypePropertyMetadata; } }

            /// <summary>
            /// Never excludes this parameter from scope, regardless of context or the property
            /// being edited.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition)
            {
                return false;
            }

            /// <summary>
            /// Wraps this parameter in its nested ReferenceParameterScopeEntry, passing along the
            /// given parent entry and context.
            /// </summary>
            public override sealed ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                return new Variables.ReferenceParameter.ReferenceParameterScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Top-level scope caching for this parameter uses the nested
            /// ReferenceParameterScopeCache built around this instance.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new Variables.ReferenceParameter.ReferenceParameterScopeCache(this);
            }
        }

        public sealed partial class ReferenceParameter
        {
            /// <summary>
            /// Static caches shared by every ReferenceParameter: the five own descriptors, the
            /// three inherited ones, and the combined list. Each is built on first use and then
            /// reused.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;

            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built lazily with no lock of its own. PropertyCollection reaches this getter
                    // from inside its lock.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                        {
                            (ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor)ReferenceParameter.CreatedByPropertyDescriptor,
                            (ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor)ReferenceParameter.LastModifiedByPropertyDescriptor,
                            (ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor)ReferenceParameter.LastModifiedDatePropertyDescriptor,
                            (ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor)ReferenceParameter.LastMergedByPropertyDescriptor,
                            (ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor)ReferenceParameter.LastMergedDatePropertyDescriptor
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locks on the Type object so that concurrent first callers build the
                    // inherited and combined lists only once.
                    lock (typeof(Variables.ReferenceParameter))
                    {
                        // Inherited descriptors are Name, Description and Type, each taken from
                        // the base class that declares it.
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                            {
                                (ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor)ServiceStudio.Model.AbstractVariable.NamePropertyDescriptor,
                                (ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor)Variables.AbstractVariableWithoutStorage.DescriptionPropertyDescriptor,
                                (ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor)Variables.AbstractReferenceParameter.TypePropertyDescriptor
                            };
                        }
                        if (propertyCollection == null)
                        {
                            // The combined list puts the inherited descriptors ahead of the
                            // specific ones (Name, Description, Type, then CreatedBy through
                            // LastMergedDate). It is then passed to CustomizePropertiesOrder
                            // before being cached and returned.
                            propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Static accessor pairs read and write the backing fields directly, with no lock, undo
            /// record or event. In ReferenceReferenceParameter, a pair like this is what gets
            /// passed to the undo CreateChangeField call.
            /// </summary>
            private static readonly Func<ReferenceParameter, string> _createdByGetter = (obj) => obj._createdBy;

            private static readonly Action<ReferenceParameter, string> _createdBySetter = (obj, val) => obj._createdBy = val;

            private static readonly Func<ReferenceParameter, string> _lastModifiedByGetter = (obj) => obj._lastModifiedBy;

            private static readonly Action<ReferenceParameter, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;

            private static readonly Func<ReferenceParameter, System.DateTime> _lastModifiedDateGetter = (obj) => obj._lastModifiedDate;

            private static readonly Action<ReferenceParameter, System.DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;

            private static readonly Func<ReferenceParameter, string> _lastMergedByGetter = (obj) => obj._lastMergedBy;

            private static readonly Action<ReferenceParameter, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;

            private static readonly Func<ReferenceParameter, System.DateTime> _lastMergedDateGetter = (obj) => obj._lastMergedDate;

            private static readonly Action<ReferenceParameter, System.DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;

            /// <summary>
            /// These five metadata fields are assigned in the static constructor, not by
            /// initializers.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyMetadata CreatedByPropertyMetadata;
            public static readonly ServiceStudio.Model.PropertyMetadata LastModifiedByPropertyMetadata;
            public static readonly ServiceStudio.Model.PropertyMetadata LastModifiedDatePropertyMetadata;
            public static readonly ServiceStudio.Model.PropertyMetadata LastMergedByPropertyMetadata;
            public static readonly ServiceStudio.Model.PropertyMetadata LastMergedDatePropertyMetadata;

            /// <summary>
            /// Descriptor exposing CreatedBy to the property system. Its default-value lambda
            /// returns null, and its metadata is fetched through a lambda. Its getter and setter go
            /// through the public CreatedBy property, so writes via the descriptor use
            /// SetReason.PropertyChanged.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceParameter> CreatedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceParameter>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy,
                    name: nameof(CreatedBy),
                    displayName: "Created By",
                    null,
                    default,
                    false,
                    false,
                    false,
                    false,
                    false,
                    true,
                    false,
                    defaultValue: (ServiceStudio.Model.Interfaces.IObject obj) => { return null; },
                    default
                ),
                (ReferenceParameter o) => CreatedByPropertyMetadata,
                (obj) => obj.CreatedBy,
                (obj, val) => obj.CreatedBy = val,
                false
            );

            /// <summary>
            /// Same shape as the CreatedBy descriptor: null default, with reads and writes routed
            /// through the public LastModifiedBy property.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceParameter> LastModifiedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceParameter>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy,
                    name: nameof(LastModifiedBy),
                    displayName: "Last Modified By",
                    null,
                    default,
                    false,
                    false,
                    false,
                    false,
                    false,
                    true,
                    false,
                    defaultValue: (ServiceStudio.Model.Interfaces.IObject obj) => { return null; },
                    default
                ),
                (ReferenceParameter o) => LastModifiedByPropertyMetadata,
                (obj) => obj.LastModifiedBy,
                (obj, val) => obj.LastModifiedBy = val,
                false
            );

            /// <summary>
            /// DateTime variant: the default is default(DateTime), and the constructor takes no
            /// trailing boolean, unlike the string descriptors.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<ReferenceParameter> LastModifiedDatePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<ReferenceParameter>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate,
                    name: nameof(LastModifiedDate),
                    displayName: "Last Modified Date",
                    null,
                    default,
                    false,
                    false,
                    false,
                    false,
                    false,
                    true,
                    false,
                    defaultValue: (ServiceStudio.Model.Interfaces.IObject obj) => { return default(System.DateTime); },
                    default
                ),
                (ReferenceParameter o) => LastModifiedDatePropertyMetadata,
                (obj) => obj.LastModifiedDate,
                (obj, val) => obj.LastModifiedDate = val
            );

            /// <summary>
            /// Same shape as the other string descriptors, bound to LastMergedBy with a null
            /// default.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceParameter> LastMergedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceParameter>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy,
                    name: nameof(LastMergedBy),
                    displayName: "Last Merged By",
                    null,
                    default,
                    false,
                    false,
                    false,
                    false,
                    false,
                    true,
                    false,
                    defaultValue: (ServiceStudio.Model.Interfaces.IObject obj) => { return null; },
                    default
                ),
                (ReferenceParameter o) => LastMergedByPropertyMetadata,
                (obj) => obj.LastMergedBy,
                (obj, val) => obj.LastMergedBy = val,
                false
            );

            /// <summary>
            /// DateTime descriptor for LastMergedDate, defaulting to default(DateTime) and reading
            /// and writing through the LastMergedDate property.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<ReferenceParameter> LastMergedDatePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<ReferenceParameter>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate,
                    name: nameof(LastMergedDate),
                    displayName: "Last Merged Date",
                    null,
                    default,
                    false,
                    false,
                    false,
                    false,
                    false,
                    true,
                    false,
                    defaultValue: (ServiceStudio.Model.Interfaces.IObject obj) => { return default(System.DateTime); },
                    default
                ),
                (ReferenceParameter o) => LastMergedDatePropertyMetadata,
                (obj) => obj.LastMergedDate,
                (obj, val) => obj.LastMergedDate = val
            );

            #region properties
            /// <summary>
            /// Starts as an empty string rather than null, so a new instance reads empty until it
            /// is loaded, deserialized or set.
            /// </summary>
            private string _createdBy = string.Empty;

            /// <summary>
            /// Reads return the field directly. Writes go through SetCreatedBy with
            /// SetReason.PropertyChanged, the same entry point merging uses with SetReason.Merge.
            /// </summary>
            public string CreatedBy
            {
                get
                {
                    return _createdBy;
                }
                set
                {
                    SetCreatedBy(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Starts empty, like the other string fields.
            /// </summary>
            private string _lastModifiedBy = string.Empty;

            /// <summary>
            /// Writes route through SetLastModifiedBy with SetReason.PropertyChanged; reads return
            /// the field.
            /// </summary>
            public string LastModifiedBy
            {
                get
                {
                    return _lastModifiedBy;
                }
                set
                {
                    SetLastModifiedBy(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Starts at default(DateTime), which is DateTime.MinValue, until loaded, deserialized
            /// or set.
            /// </summary>
            private System.DateTime _lastModifiedDate = default(DateTime);

            private string _lastMergedBy = string.Empty;

            /// <summary>
            /// Writes route through SetLastMergedBy with SetReason.PropertyChanged; reads return
            /// the field.
            /// </summary>
            public string LastMergedBy
            {
                get
                {
                    return _lastMergedBy;
                }
                set
                {
                    SetLastMergedBy(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Starts at DateTime.MinValue, like LastModifiedDate.
            /// </summary>
            private System.DateTime _lastMergedDate = default(DateTime);

            #endregion
        }
    }
}
