/*
 * Defines the Data Assert test node, which compares an obtained value against a record definition
 * and a collection of expected records, with an option to ignore extra records. The nested Kind
 * class holds the per-type metadata the model reads: tag and display strings, the icon, factory
 * methods, and the ordered lists of editable properties and child collections. The scope cache and
 * scope entry classes only narrow their owner to DataAssert and leave the lookup work to the
 * shared assert base classes. The record count reads the backing field directly, so inspecting an
 * empty node leaves its collection unallocated.
 */
using Commands = ServiceStudio.Commands;
using CopyPaste = ServiceStudio.CopyPaste;
using DragDrop = ServiceStudio.DragDrop;
using DragDrop11 = ServiceStudio.PluginAPI.DragDrop;
using Import = ServiceStudio.Import;
using Serialization = ServiceStudio.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model
{
    public static partial class TestNodes
    {
        public sealed partial class DataAssert
            : AbstractAssert, global::ServiceStudio.Model.Interfaces.IObject, ITrackableObject, Serialization.ISSSerializable, IObjectWithIdentifier, Serialization.IXmlSerializable,
              Commands.ICommandTarget, Import.IImportTarget, CopyPaste.IPasteTarget, DragDrop.IDropTarget, DragDrop.IDraggableObject,
              DragDrop11.IDraggableType, ICustomCommandTarget, BridaNia.Model.IObjectSignature, IReferer
        {
            #region Kind

            public sealed partial class Kind : AbstractAssertKind<Kind>
            {
                /// <summary>
                /// Static and read-only, so it is assigned only in the static constructor below and
                /// returned unchanged by the Icon property.
                /// </summary>
                private static readonly Icon _icon;
                static Kind()
                {
                    // The icon is loaded once per type in the static constructor and shared by
                    // every instance.
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/DataAssert.ico");
                }

                public override string TagName { get { return "TestNodes.DataAssert"; } }

                public override string DisplayName { get { return "Data Assert"; } }
                public override Icon Icon { get { return _icon; } }
                /// <summary>
                /// Returning true keeps this node kind out of generated documentation.
                /// </summary>
                public override bool ExcludeFromAutoDoc { get { return true; } }

                /// <summary>
                /// Loader and merge paths both build the node from an existing key; only
                /// CreateInstanceInParent builds a node attached to a parent.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new DataAssert(key); }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new DataAssert(key); }

                public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent)
                {
                    return new DataAssert(parent);
                }

                /// <summary>
                /// The documentation name is the shorter "Assert", not the display name "Data
                /// Assert".
                /// </summary>
                public override string DocName { get { return "Assert"; } }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.AbstractAssertAndCountClass; } }

                /// <summary>
                /// The order here is the order the editor receives the properties in; keep X and Y
                /// first and append new entries at the end.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    // This is an iterator, so each enumeration runs the body again and yields the
                    // same seven pairs in the same order.
                    get
                    {
                        // The cast to PropertyDescriptor makes Pair.Create infer
                        // Pair<PropertyDescriptor, PropertyMetadata>; without it the inferred pair
                        // type would use the concrete descriptor type instead.
                        yield return Pair.Create((PropertyDescriptor)XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LabelPropertyDescriptor, LabelPropertyMetadata);
                        // Obtained, RecordDefinition and IgnoreExtraRecords are specific to this
                        // node; the earlier four are position, disabled state and label.
                        yield return Pair.Create((PropertyDescriptor)ObtainedPropertyDescriptor, ObtainedPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)RecordDefinitionPropertyDescriptor, RecordDefinitionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)IgnoreExtraRecordsPropertyDescriptor, IgnoreExtraRecordsPropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // This node exposes no runtime properties, so the sequence is always
                        // empty.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// ExpectedRecords comes last, after the links and metadata collections shared with
                /// other assert nodes.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    // Also a lazy iterator: every enumeration yields these three collection
                    // metadata entries again, in this order.
                    get
                    {
                        yield return LinksCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return ExpectedRecordsCollectionMetadata;
                    }
                }
            }

            #endregion

            #region Scope

            /// <summary>
            /// Adds no lookup logic of its own; its job is to tie the shared assert scope cache to
            /// a DataAssert owner.
            /// </summary>
            private class DataAssertScopeCache : AbstractAssertScopeCache
            {
                /// <summary>
                /// The cast succeeds while the stored owner is the DataAssert passed to the
                /// constructor; any other type would throw InvalidCastException.
                /// </summary>
                private DataAssert Owner { get { return (DataAssert)this.owner; } }

                public DataAssertScopeCache(DataAssert owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// Forwarding to base keeps every inherited assert entry; this override adds
                /// nothing beyond them.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class DataAssertScopeEntry : AbstractAssertScopeEntry
            {
                /// <summary>
                /// Like the cache's Owner, this cast throws InvalidCastException unless OwnerObject
                /// is a DataAssert.
                /// </summary>
                private DataAssert Owner { get { return (DataAssert)OwnerObject; } }

                /// <summary>
                /// Typing the owner parameter as DataAssert means an entry built here starts with
                /// an owner the Owner cast accepts.
                /// </summary>
                public DataAssertScopeEntry(ScopeEntry parent, AbstractObject context, DataAssert owner)
                    : base(parent, context, owner)
                {
                }
            }

            #endregion


            #region Properties

            #region Set

            #region RecordDefinition

            #endregion

            #region IgnoreExtraRecords

            #endregion

            #endregion

            #endregion


            #region Collections

            #region ExpectedRecords

            /// <summary>
            /// Reads the field rather than the ExpectedRecords getter, so asking for the count
            /// never creates the collection as a side effect.
            /// </summary>
            public int ExpectedRecordsCount { get { return _expectedRecords is null ? 0 : _expectedRecords.Count; } }

            #endregion

            #endregion
        }
    }
}
