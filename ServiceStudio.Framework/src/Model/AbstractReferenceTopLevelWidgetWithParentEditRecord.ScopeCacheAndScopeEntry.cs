/*
 * Builds the scope cache and entry for top-level widgets that carry a parent edit record, and adds
 * helpers for the widget's collections. The cache and entry only chain to the top-level widget
 * versions. AddExtendedProperty makes sure the ExtendedProperties collection exists before it
 * appends to it. RemoveExtendedPropertyAt deletes by position and does not initialize the
 * collection first. GetPersistedCollections reports which collection metadata is persisted.
 */
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.ExpressionParser;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region AbstractReferenceTopLevelWidgetWithParentEditRecord
        public abstract partial class AbstractReferenceTopLevelWidgetWithParentEditRecord : AbstractReferenceTopLevelWidget, IAbstractTopLevelWidgetWithParentEditRecord
        {
            #region Nested classes
            protected class AbstractReferenceTopLevelWidgetWithParentEditRecordScopeCache : AbstractReferenceTopLevelWidgetScopeCache
            {
                /// <summary>
                /// Typed access to the base owner field, matching the widget type accepted by the
                /// constructor.
                /// </summary>
                private AbstractReferenceTopLevelWidgetWithParentEditRecord Owner => (AbstractReferenceTopLevelWidgetWithParentEditRecord)owner;

                public AbstractReferenceTopLevelWidgetWithParentEditRecordScopeCache(AbstractReferenceTopLevelWidgetWithParentEditRecord owner)
                    : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            protected class AbstractReferenceTopLevelWidgetWithParentEditRecordScopeEntry : AbstractReferenceTopLevelWidgetScopeEntry
            {
                private AbstractReferenceTopLevelWidgetWithParentEditRecord Owner => (AbstractReferenceTopLevelWidgetWithParentEditRecord)OwnerObject;

                public AbstractReferenceTopLevelWidgetWithParentEditRecordScopeEntry(ScopeEntry parent, AbstractObject context, AbstractReferenceTopLevelWidgetWithParentEditRecord owner) :
                    base(parent, context, owner)
                {
                }
            }
            #endregion
            private void AddExtendedProperty(ReferenceExtendedProperty child)
            {
                // Initialize receives the current collection, the owner and the metadata, and its
                // result is stored back, so Add below never runs against an unset field.
                ExtendedProperties = Collections.Initialize(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata);
                // The result of Add goes through AndCheckResult rather than being thrown away.
                DebugExtensions.AndCheckResult(ExtendedProperties.Add(child));
            }
            /// <summary>
            /// Removal works only by position, so indexInParent must be the child's current slot,
            /// and ExtendedProperties must already exist because it is not initialized here.
            /// </summary>
            private void RemoveExtendedPropertyAt(ReferenceExtendedProperty child, int indexInParent)
            {
                ExtendedProperties.RemoveAt(indexInParent);
            }
            /// <summary>
            /// Because this is an iterator, nothing runs until the caller enumerates it, and each
            /// enumeration produces the single item below.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetPersistedCollections()
            {
                // VisibleCollectionMetadata is the only item produced;
                // ExtendedPropertiesCollectionMetadata is not part of this sequence.
                yield return VisibleCollectionMetadata;
            }
        }
        #endregion
    }
}
