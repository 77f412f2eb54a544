/*
 * Keeps audit details on a web content node: who created it, who last modified and merged it, and
 * when. Each audit value has a public property whose setter goes through a private method. That
 * method skips unchanged values, records an undo field change, assigns the field and notifies
 * listeners, all under the write lock. The five audit descriptors are added after the inherited
 * property list and are found by name before the base lookup. Explicit IFlowNode members forward
 * to the node's own metadata, text resources and translation methods. A grid layout helper is
 * cached until it is invalidated, and the stylesheet reference records undo when it changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.Model.Enumerations;
using BridaNia.RuntimeCommon;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {

        public abstract partial class AbstractWebContentNode : IServerContentNode, BridaNia.Model.IFlowNode
        {
            /// <summary>
            /// Null means the helper has not been built yet. It is filled on the first GridLayout
            /// read and set back to null by InvalidateGridLayout.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;
            /// <summary>
            /// Cache for Properties. After the first read it is never rebuilt, so later changes to
            /// base.Properties do not show up here.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// Each read builds a new wrapper. The wrapper reads Metadata through the lambda, so it
            /// reflects the node's current metadata rather than a copy taken here, and it casts
            /// each item to the interface type.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata =>
                new Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => (BridaNia.Model.IMetadata)c);

            /// <summary>
            /// When the node has no TextResources, an empty sequence is returned instead of null,
            /// so callers can enumerate without checking.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

            T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy)
            {
                // The factory receives this node as the owner and null as its second argument.
                return Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // The interface's Culture enumeration is converted to a CultureInfo before the
                // call is passed to the node's own translation method.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                // Forwards to the node's own method, which has a different name from the interface
                // member.
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary>
            /// Each concrete subclass supplies its web content kind here.
            /// </summary>
            public abstract AbstractWebContentNodeKind AbstractWebContentNodeKind { get; }

            /// <summary>
            /// Sealed so that no subclass can report a content kind different from its web content
            /// kind. The value is the same object, returned through the broader type.
            /// </summary>
            public sealed override AbstractContentNodeKind AbstractContentNodeKind
            {
                get { return AbstractWebContentNodeKind; }
            }

            /// <summary>
            /// Reads return the field directly without taking the lock. Writes go through
            /// SetCreatedBy with the PropertyChanged reason.
            /// </summary>
            public string CreatedBy
            {
                get { return _createdBy; }
                set { SetCreatedBy(value, SetReason.PropertyChanged); }
            }

            private void SetCreatedBy(string value, SetReason reason)
            {
                // Empty strings are normalized and newlines removed before comparing, so values
                // differing only in those do not count as a change.
                value = value.FixEmptyStringAndRemoveNewLines();

                // An unchanged value skips the lock, the undo entry and the notification.
                if (_createdBy != value)
                {
                    // The lock is entered before the try block, so the finally block releases it
                    // only after it has been acquired.
                    EnterWriteLock();
                    try
                    {
                        // The undo entry is recorded before the field changes so undo can restore
                        // the previous value.
                        Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                        _createdBy = value;
                        // Listeners are notified while the write lock is still held.
                        OnPropertyUpdate(CreatedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// Same pattern as CreatedBy: reads return the field, and writes go through the
            /// normalizing setter.
            /// </summary>
            public string LastModifiedBy
            {
                get { return _lastModifiedBy; }
                set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
            }

            private void SetLastModifiedBy(string value, SetReason reason)
            {
                // Normalized the same way as CreatedBy before the comparison.
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_lastModifiedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The undo entry captures the old value through the getter and setter pair
                        // before the assignment below.
                        Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                        _lastModifiedBy = value;
                        OnPropertyUpdate(LastModifiedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Reads return the field directly. Writes go through SetLastModifiedDate.
            /// </summary>
            public DateTime LastModifiedDate
            {
                get { return _lastModifiedDate; }
                set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
            }

            private void SetLastModifiedDate(DateTime value, SetReason reason)
            {
                // Dates are compared directly with no normalization, so any tick difference counts
                // as a change.
                if (_lastModifiedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // As in the string setters, the undo change is recorded first, then the
                        // field is assigned, then the update is raised.
                        Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                        _lastModifiedDate = value;
                        OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Same pattern as the other user-name properties.
            /// </summary>
            public string LastMergedBy
            {
                get { return _lastMergedBy; }
                set { SetLastMergedBy(value, SetReason.PropertyChanged); }
            }

            private void SetLastMergedBy(string value, SetReason reason)
            {
                // Normalized the same way as the other user-name properties.
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_lastMergedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                        _lastMergedBy = value;
                        OnPropertyUpdate(LastMergedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Same pattern as LastModifiedDate.
            /// </summary>
            public DateTime LastMergedDate
            {
                get { return _lastMergedDate; }
                set { SetLastMergedDate(value, SetReason.PropertyChanged); }
            }

            private void SetLastMergedDate(DateTime value, SetReason reason)
            {
                // Same flow as LastModifiedDate: compare, record undo, assign, notify, all under
                // the write lock.
                if (_lastMergedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                        _lastMergedDate = value;
                        OnPropertyUpdate(LastMergedDatePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Cached after the first call; the five audit descriptors always come after
                    // the base properties.
                    if (properties == null)
                    {
                        // ToArray fixes the combined list once, so later reads neither enumerate
                        // base.Properties again nor rebuild the array.
                        properties = base.Properties.Concat(new PropertyDescriptor[]
                        {
                            CreatedByPropertyDescriptor,
                            LastModifiedByPropertyDescriptor,
                            LastModifiedDatePropertyDescriptor,
                            LastMergedByPropertyDescriptor,
                            LastMergedDatePropertyDescriptor
                        }).ToArray();
                    }

                    return properties;
                }
            }

            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // The audit properties are matched by exact name before falling back to the base
                // lookup.
                if (name == CreatedByPropertyDescriptor.Name)
                {
                    return CreatedByPropertyDescriptor;
                }
                else if (name == LastModifiedByPropertyDescriptor.Name)
                {
                    return LastModifiedByPropertyDescriptor;
                }
                else if (name == LastModifiedDatePropertyDescriptor.Name)
                {
                    return LastModifiedDatePropertyDescriptor;
                }
                else if (name == LastMergedByPropertyDescriptor.Name)
                {
                    return LastMergedByPropertyDescriptor;
                }
                else if (name == LastMergedDatePropertyDescriptor.Name)
                {
                    return LastMergedDatePropertyDescriptor;
                }

                // Any name that matches none of the five audit descriptors goes to the base
                // lookup.
                return base.GetPropertyByName(name);
            }

            #region Grid Layout Helper

            public AbstractGridLayoutHelper GridLayout
            {
                get
                {
                    // Created lazily and kept until InvalidateGridLayout clears it.
                    if (gridLayout == null)
                    {
                        // The helper is built for this node and reused on every later read until
                        // it is invalidated.
                        gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
                    }
                    return gridLayout;
                }
            }

            /// <summary>
            /// Call this when the layout the helper was built from changes. The cached helper is
            /// not refreshed on its own.
            /// </summary>
            public void InvalidateGridLayout()
            {
                // The next GridLayout access builds a new helper.
                gridLayout = null;
            }

            #endregion

            #region Children

            /// <summary>
            /// Gets the stylesheet.
            /// </summary>
            /// <value>The stylesheet.</value>
            public WebStyleSheet StyleSheet
            {
                // Reads return the stored reference. Only this class can assign it, because the
                // setter is private.
                get { return _styleSheet; }
                // Unlike the audit setters, this setter takes no write lock and raises no property
                // update. It only records undo and assigns the field.
                private set
                {
                    // An undo entry is recorded only when the stylesheet reference actually
                    // changes.
                    if (_styleSheet != value)
                    {
                        // No type argument is passed to CreateChangeField here, unlike in the
                        // audit setters. The comparison above is by reference.
                        Operations.CreateChangeField(this, _styleSheetGetter, _styleSheetSetter);
                        _styleSheet = value;
                    }
                }
            }
            #endregion
        }
    }
}
