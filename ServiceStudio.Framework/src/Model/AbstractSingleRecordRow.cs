/*
 * Defines an abstract row of a single-record widget that stores a name and a style string and
 * exposes them through shared metadata and property descriptors. The static constructor builds the
 * metadata and descriptors once for every instance, and the serialization, merge, refresh and
 * invalidation code all check those metadata objects to decide what to act on. Constructors either
 * set the name under the object's write lock or restore both fields straight from an undo stream.
 * Binary, XML and undo paths all handle the name first and the style second. The style string also
 * feeds the CSS class list.
 */
using BridaNia.MetaModel;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Merge;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region AbstractSingleRecordCell

        #endregion

        #region AbstractSingleRecordRow

        /// <summary>
        /// Represents a row of a single record widget.
        /// </summary>
        public abstract partial class AbstractSingleRecordRow : AbstractRow, global::ServiceStudio.Model.Interfaces.IWidget, ICompositeWidgetRow, global::ServiceStudio.Model.Interfaces.IAjaxRefreshTarget, global::ServiceStudio.Model.Interfaces.IReferableWidget, IAbstractSingleRecordRow, global::ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, global::ServiceStudio.Model.Interfaces.IObjectWithWritableName
        {
            /// <summary>
            /// These delegates read and write the backing fields directly, without going through
            /// SetName or the Style setter.
            /// </summary>
            private static readonly Func<AbstractSingleRecordRow, string> _nameGetter;
            private static readonly Func<AbstractSingleRecordRow, string> _styleGetter;
            private static readonly Action<AbstractSingleRecordRow, string> _nameSetter;
            private static readonly Action<AbstractSingleRecordRow, string> _styleSetter;
            /// <summary>
            /// These metadata instances are shared by every row and are compared by reference, as
            /// the name check in InvalidateDependentsOnPropertyOrCollectionChange does.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly PropertyMetadata StylePropertyMetadata;
            public static readonly global::ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<AbstractSingleRecordRow> NamePropertyDescriptor;
            public static readonly global::ServiceStudio.Model.PropertyDescriptors.StylePropertyDescriptor<AbstractSingleRecordRow> StylePropertyDescriptor;
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            #region AbstractSingleRecordRow members

            #region Constructors

            /// <summary>
            /// The metadata must be assigned before the descriptors, because each descriptor reads
            /// its metadata's Name while being built. Swapping the order would dereference a null
            /// field.
            /// </summary>
            static AbstractSingleRecordRow()
            {
                _nameGetter = obj => obj._name;
                _nameSetter = (obj, val) => obj._name = val;
                _styleGetter = obj => obj._style;
                _styleSetter = (obj, val) => obj._style = val;
                // The name defaults to String.Empty and the style to string.Empty. The remaining
                // flags are passed through as given.
                NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, String.Empty, false, false, false, false,
                    false, true, true, false, false, false, false, true, false, false, null);
                StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, string.Empty, true, false, false, false, false, false, false,
                    false, false, false, false, false, false, false, null);

                // The descriptor reads through Name and writes through SetName, so edits made
                // through the descriptor take the same path as the constructors.
                NamePropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<AbstractSingleRecordRow>(new PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.Name,
                    NamePropertyMetadata.Name,
                    "Name",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    false,
                    false,
                    obj => null
                    ),
                    o => NamePropertyMetadata,
                    obj => obj.Name, (obj, val) => obj.SetName(val));
                // The style is labelled "Style Classes" and written through the Style property
                // setter rather than through the field.
                StylePropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.StylePropertyDescriptor<AbstractSingleRecordRow>(new PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.StyleMetadata,
                    StylePropertyMetadata.Name,
                    "Style Classes",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    true,
                    false,
                    obj => null
                    ),
                    o => StylePropertyMetadata,
                    obj => obj.Style, (obj, val) => obj.Style = val);
            }

            /// <summary>
            /// SetName runs inside the write lock. The finally block releases the lock even if
            /// SetName throws.
            /// </summary>
            protected AbstractSingleRecordRow(AbstractObject parent, string name) :
                base(parent)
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
            /// Only the key is forwarded here, so the name and style stay unset until loaded or
            /// deserialized.
            /// </summary>
            protected AbstractSingleRecordRow(BridaNia.ObjectKeys.ObjectKey key) : base(key) { }

            /// <summary>
            /// Same as the parent-and-name constructor, but it also passes an explicit key to the
            /// base.
            /// </summary>
            protected internal AbstractSingleRecordRow(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key,
                string name) : base(parent, key)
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
            /// Fields are filled directly from the undo reader, name first and then style, after
            /// the base has consumed its own data.
            /// </summary>
            protected AbstractSingleRecordRow(ServiceStudio.Undo.IUndoDeserializer reader)
                : base(reader)
            {
                reader.Read
                    (out _name);
                reader.Read(out _style);
            }

            #endregion

            #region Serialization Methods

            /// <summary>
            /// The base data is written first. Each field is then written only when the writer
            /// accepts its metadata, so a reader of this stream must follow the same choices.
            /// </summary>
            public override void Serialize(Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(NamePropertyMetadata))
                    writer.Write(_name);
                if (writer.ShouldSerialize(StylePropertyMetadata))
                    writer.Write(_style);
            }

            /// <summary>
            /// Loaded values go straight into the fields, bypassing SetName and the Style setter.
            /// </summary>
            public override void LoadPropertyAttributes(Serialization.IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _name = loader.GetString(NamePropertyMetadata);
                _style = loader.GetString(StylePropertyMetadata);
            }

            /// <summary>
            /// Each attribute is added only when the saver reports it should be saved for this
            /// object.
            /// </summary>
            public override void SavePropertyAttributes(Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, NamePropertyMetadata))
                    saver.AddAttribute(NamePropertyMetadata, _name);
                if (saver.ShouldSave(this, StylePropertyMetadata))
                    saver.AddAttribute(StylePropertyMetadata, _style);
            }

            #endregion

            #region CssClasses

            /// <summary>
            /// Splits Style on single spaces. For example, "card highlight" yields the two entries
            /// "card" and "highlight". The property is sealed, so derived rows cannot change this
            /// mapping.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override string[] CssClasses
            {
                [DebuggerNonUserCode]
                get
                {
                    return StringUtils.SafeSplit(Style, ' ');
                }
            }

            #endregion

            #region Merge Methods

            /// <summary>
            /// After a merge, an update is raised only for the properties the wasSet predicate
            /// reports as set. The base properties are handled first.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata))
                {
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                if (wasSet(StylePropertyMetadata))
                {
                    OnPropertyUpdate(StylePropertyMetadata);
                }
            }

            /// <summary>
            /// The cast assumes the matched foreign object is also an AbstractSingleRecordRow; any
            /// other type throws InvalidCastException.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                AbstractSingleRecordRow foreignObject = (AbstractSingleRecordRow)Match.ForeignObject;

                // Properties the match marks as skipped are added to the caller's set instead of
                // being copied. The rest take the foreign value with SetReason.Merge.
                if (Match.SkipProperty(NamePropertyMetadata))
                    skippedProperties.Add(NamePropertyMetadata);
                else
                    SetName(foreignObject.Name, SetReason.Merge);

                if (Match.SkipProperty(StylePropertyMetadata))
                    skippedProperties.Add(StylePropertyMetadata);
                else
                    SetStyle(foreignObject.Style, SetReason.Merge);
            }

            #endregion

            #region Refresh State

            /// <summary>
            /// Only a style change leads to a new preview generation, both for this row and for the
            /// objects referring to it. A change to the name alone does not.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(StylePropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }

            #endregion

            #region Sets and Gets

            #region Name

            /// <summary>
            /// Always reports the name as optional for writable-name handling.
            /// </summary>
            bool global::ServiceStudio.Model.Interfaces.IObjectWithWritableName.NameIsOptional
            {
                get
                {
                    return true;
                }
            }

            PropertyDescriptors.PropertyDescriptor global::ServiceStudio.Model.Interfaces.IObjectWithWritableName.NamePropertyDescriptor
            {
                get
                {
                    return NamePropertyDescriptor;
                }
            }

            #endregion

            #endregion

            #region Property Collection

            /// <summary>
            /// Built lazily on first access and then reused by every instance. There is no lock
            /// here, but PropertyCollection calls it while holding its lock.
            /// </summary>
            protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                        specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>
                        {
                            NamePropertyDescriptor,
                            StylePropertyDescriptor
                        };

                    return specificProperties;
                }
            }

            /// <summary>
            /// The lock on the type object serializes the lazy build of the shared lists.
            /// </summary>
            protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(AbstractSingleRecordRow))
                    {
                        // inheritedProperties stays an empty list in this class, so the combined
                        // collection holds the Name and Style descriptors, in the order
                        // CustomizePropertiesOrder leaves them.
                        if (inheritedProperties == null)
                            inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>();

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // The reorder runs once, when the cached list is first built. Later
                            // calls return the same list object.
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            #endregion

            #region Validity and Dependency Analisys

            /// <summary>
            /// The base handles its own invalidation first.
            /// </summary>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

                // When the name changes, each AjaxRefresh node that points at this widget has its
                // self-verify cache invalidated, so its next check sees the new name.
                if (metadata == NamePropertyMetadata)
                {
                    // The casts to object make the comparison a reference-identity check on the
                    // target widget.
                    ReferersOfType<Nodes.AjaxRefresh>().
                        Where(e => (object)e.WidgetOrWebBlock == (object)this).
                        Apply(o => o.InvalidateSelfVerifyCache());
                }
            }

            #endregion

            #region Widget stuff

            /// <summary>
            /// Creates the initial label cell and widget cell of the row.
            /// </summary>
            public override void CreateInitialCells()
            {
                ((AbstractSingleRecordCell)AddCell()).Type = SingleRecordCellType.Label;
                ((AbstractSingleRecordCell)AddCell()).Type = SingleRecordCellType.Widget;
            }

            /// <summary>
            /// The row is visible unless it has a single cell and that cell is not visible.
            /// </summary>
            public override bool IsUserVisible
            {
                get
                {
                    // When the lookup yields no cell, the row counts as visible. When it yields a
                    // cell, the row's visibility follows that cell's. For example, a row whose
                    // only cell is hidden is itself hidden.
                    AbstractCell firstCellIfOnlyOneCell = AllCells.FirstIfSingleOrDefault();
                    return (firstCellIfOnlyOneCell == null || firstCellIfOnlyOneCell.IsUserVisible);
                }
            }

            #endregion

            #endregion
        }

        #endregion
    }
}
