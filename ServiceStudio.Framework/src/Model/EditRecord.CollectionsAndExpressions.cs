/*
 * Describes the EditRecord widget's child collections and its SourceRecord expression to the
 * generic model machinery. The type-query methods tell tree walkers which collections may contain
 * descendants of a given type, either at any depth or as direct children. Rows hold EditRecordRow
 * children: they are merged in order, pre-sized during load, and added or removed through the
 * IParent interface. Each add, remove or update runs inside the owner eSpace's scope-cache change
 * wrapper and then raises collection and child notifications. SourceRecord is a single expression
 * that is also exposed as a child collection, must be a record type, and is attached or detached
 * through AddExpression and RemoveExpression.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using C5;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
  public static partial class WebWidgets {
    public sealed partial class EditRecord : AbstractSingleRecordTable, BridaNia.Model.UI.Web.Widgets.IEditRecordWidget, IEditRecord, ServiceStudio.Model.Interfaces.IRecordCompositeWidget, ServiceStudio.Model.Interfaces.IValidationWidget, IWidgetWithReplaceableDataDescriptor, IParent<WebWidgets.EditRecordRow>
    {
      /// <summary>
      /// Every Rows branch in this file compares against this alias of CollectionIndex.Rows. That
      /// includes acceptance, lookup, emptiness, load initialization and merge, so all of them
      /// agree on which index means the Rows collection.
      /// </summary>
      private const CollectionIndex RowsCollectionIndex = CollectionIndex.Rows;

      #region Collections support: GetCollectionsThatMayHaveChildrenOfType<Type> + GetCollectionsThatMayHaveChildrenOfTypeDirectly

      /// <summary>
      /// Exact type equality picks the branch, not assignability, so a subtype with no branch of
      /// its own falls through to the final check. Each branch yields its collections and stops.
      /// TextResources and SourceRecord are never reported here. Most types map to Rows alone,
      /// because widgets and their parts can only live inside rows.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
      {
        // Any widget placed inside this EditRecord is reachable only through Rows.
        if (typeof(Type) == typeof(AbstractWidget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Argument))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(CustomEventHandler))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(CustomProperty))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        // Extended properties can sit on this widget directly and also deeper inside rows, so both
        // collections are yielded, ExtendedProperties first.
        if (typeof(Type) == typeof(ExtendedProperty))
        {
          yield return WebWidgets.AbstractTable.ExtendedPropertiesCollectionMetadata;
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        // This is the only type in this method that yields three collections. The Metadata
        // collection inherited from AbstractNonReferenceWidget is added ahead of
        // ExtendedProperties and Rows.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
        {
          yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
          yield return WebWidgets.AbstractTable.ExtendedPropertiesCollectionMetadata;
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        // Like ExtendedProperty, this interface reports ExtendedProperties before Rows, so a
        // JavaScript search looks at this widget's own properties before descending into rows.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
        {
          yield return WebWidgets.AbstractTable.ExtendedPropertiesCollectionMetadata;
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
        {
          yield return WebWidgets.AbstractTable.ExtendedPropertiesCollectionMetadata;
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
        {
          yield return WebWidgets.AbstractTable.ExtendedPropertiesCollectionMetadata;
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IValidationWidget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ReferenceParameterArgument))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.Button))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.ComboBox))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.Container))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.CustomWidget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        // A nested EditRecord can appear only inside Rows, the same as any other widget type in
        // this list.
        if (typeof(Type) == typeof(WebWidgets.EditRecord))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.Image))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.InlineExpression))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.Input))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.InputFilename))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.Link))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.ListBox))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.ListRecords))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.Placeholder))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.ShowRecord))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.TableRecords))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.WebBlockInstance))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        // This line is reached only when no branch matched, so the sequence yields nothing.
        // Because the method is an iterator, this check runs only when a caller enumerates the
        // result to its end, not when the method is called.
        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }

      /// <summary>
      /// This variant lists only collections whose immediate children may be of the type, so it has
      /// fewer branches. For example, ExtendedProperty yields only ExtendedProperties here, while
      /// the any-depth version adds Rows. Argument, CustomProperty, Button and similar types have
      /// no branch here and yield nothing.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
      {
        if (typeof(Type) == typeof(AbstractWidget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ExtendedProperty))
        {
          yield return WebWidgets.AbstractTable.ExtendedPropertiesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        // Unlike the any-depth version, Rows is left out. The widget's own Metadata and
        // ExtendedProperties collections are the only direct holders of this type.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
        {
          yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
          yield return WebWidgets.AbstractTable.ExtendedPropertiesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
        {
          yield return WebWidgets.AbstractTable.ExtendedPropertiesCollectionMetadata;
          yield break;
        }
        // IObjectWithMetadata and IReferenceableElement are the types in this method whose direct
        // children may be in both ExtendedProperties and Rows.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
        {
          yield return WebWidgets.AbstractTable.ExtendedPropertiesCollectionMetadata;
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
        {
          yield return WebWidgets.AbstractTable.ExtendedPropertiesCollectionMetadata;
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
        {
          yield return RowsCollectionMetadata;
          yield break;
        }
        // Same deferred fallback check as in the any-depth method, reached only after every branch
        // has failed to match.
        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }

      #endregion Collections support: GetCollectionsThatMayHaveChildrenOfType<Type> + GetCollectionsThatMayHaveChildrenOfTypeDirectly

      #region Child collections

      /// <summary>
      /// The inherited collections are merged first. Then the Rows order is aligned with the Rows
      /// of the matched foreign object. The cast assumes the foreign object of the match is also an
      /// EditRecord; any other type throws InvalidCastException. A ChildMoved notification is
      /// raised only when MergeOrderWith returns true, so an unchanged order raises no collection
      /// update.
      /// </summary>
      internal override void MergeSequencesOrder()
      {
        base.MergeSequencesOrder();
        var foreignObject = (EditRecord)Match.ForeignObject;
        // The merge is skipped when the match marks the Rows property to skip, and also when Rows
        // is null.
        if (!Match.SkipProperty(RowsCollectionIndex) && (Rows != null) && Rows.MergeOrderWith(foreignObject.Rows))
        {
          OnCollectionUpdate(RowsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
        }
        
      }
      #endregion Child collections

      #region loading child collections

      /// <summary>
      /// Five collections are yielded in this fixed order: text resources, rows, extended
      /// properties, metadata, then SourceRecord. Code that walks the children sees them in this
      /// sequence. SourceRecord holds one expression but is still listed as a collection.
      /// </summary>
      public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections 
      {
        get {
          yield return AbstractObject.TextResourcesCollectionMetadata;
          yield return RowsCollectionMetadata;
          yield return WebWidgets.AbstractTable.ExtendedPropertiesCollectionMetadata;
          yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
          yield return SourceRecordCollectionMetadata;
        }
      }

      /// <summary>
      /// Rows accepts only the EditRecordRow kind singleton, compared by reference. The
      /// SourceRecord slot accepts any expression kind. In both cases the kind must also allow this
      /// widget as its parent. Other indexes are decided by the base class.
      /// </summary>
      public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
      {
        if (collectionIndex == RowsCollectionIndex)
        {
          return childKind == WebWidgets.AbstractSingleRecordRowKind<WebWidgets.EditRecordRow.Kind>.Instance && childKind.IsAllowedIn(this);
        }
        if (collectionIndex == SourceRecordPropertyDescriptor.CollectionIndex)
        {
          return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
        }
        return base.AcceptsKindInCollection(collectionIndex, childKind);
      }

      /// <summary>
      /// For Rows the backing field is returned as is, so this lookup never initializes it.
      /// skipUnloadedObjects is not consulted for Rows or SourceRecord. The single SourceRecord
      /// expression is wrapped by ToSSSequence so callers get a collection like any other.
      /// </summary>
      protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
      {
        if (collectionIndex == RowsCollectionIndex)
        {
          return _rows;
        }
        if (collectionIndex == SourceRecordPropertyDescriptor.CollectionIndex)
        {
          return SourceRecord.ToSSSequence();
        }
        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
      }

      /// <summary>
      /// Prepares Rows before deserialization so that loaded rows can be appended without the
      /// sequence growing. It asserts that the current collection is read-only, and what is allowed
      /// depends on a feature flag. Existing rows are kept in front of the loaded ones. For
      /// example, with two system rows and capacity 5, the new sequence is created with capacity 7,
      /// the two rows are copied in first, and the five deserialized rows follow.
      /// </summary>
      internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
      {
        if (collectionIndex == RowsCollectionIndex)
        {
          // With the flag off, the collection must be read-only. With the flag on, a writable
          // collection is also accepted when this index may contain system objects.
          if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
          {
            _rows.IsReadOnly.MustBeTrue();
          }
          else
          {
            (_rows.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
          }
          // An empty collection is simply replaced by a fresh sequence sized for the incoming
          // rows.
          if (_rows.IsEmpty())
          {
            _rows = Collections.CreateSSSequence<WebWidgets.EditRecordRow>(this, RowsCollectionMetadata, capacity);
          }
          else
          {
            // Only rows from the system structure may exist before load. Any other row already
            // present fails this assertion.
            _rows.All(x => x.FromSystemStructure).MustBeTrue();
            // addind "capacity" to the current row count, to avoid resize during the row deserialization
            var existingRows = _rows;
            _rows = Collections.CreateSSSequence<WebWidgets.EditRecordRow>(this, RowsCollectionMetadata, capacity + existingRows.Count);
            // Copies the existing rows in their original order before any deserialized row is
            // added.
            _rows.AddAll(existingRows);
          }
          // Returning here keeps the base class from initializing Rows a second time.
          return;
        }
        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
      }

      /// <summary>
      /// Rows is empty when it holds no rows. SourceRecord is empty only when no expression is set,
      /// because it holds at most one.
      /// </summary>
      public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
      {
        if (collectionIndex == RowsCollectionIndex)
        {
          return Rows.IsEmpty();
        }
        if (collectionIndex == SourceRecordPropertyDescriptor.CollectionIndex)
        {
          return SourceRecord == null;
        }
        return base.ChildCollectionIsEmpty(collectionIndex);
      }

      /// <summary>
      /// Initialization and the add run inside the eSpace's scope-cache change wrapper, and
      /// isLazyLoading is passed through to it. The child-added hook runs before the ChildCreated
      /// collection update, and both run only after the wrapper has finished.
      /// </summary>
      void IParent<WebWidgets.EditRecordRow>.AddChild(WebWidgets.EditRecordRow child, bool isLazyLoading)
      {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
        {
          // Make sure Rows is initialized; if it's the case then the Initialize method will do nothing
          Rows = Rows.Initialize(this, RowsCollectionMetadata, null); 
          // AndCheckResult asserts that the add succeeded rather than ignoring a false result.
          Rows.Add(child).AndCheckResult();
        });
        OnAfterChildAdded(child);
        OnCollectionUpdate(RowsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
      }

      /// <summary>
      /// The index is read before removal because the child-removed hook needs the child's former
      /// position, and IndexOf is asserted so the child must be in Rows. Unlike AddChild, the
      /// ChildDeleted update is raised before the child hook runs. The wrapper is always told this
      /// is not a lazy load.
      /// </summary>
      void IParent<WebWidgets.EditRecordRow>.RemoveChild(WebWidgets.EditRecordRow child)
      {
        var indexInParent = Rows.IndexOf(child).AndCheckResult();
        OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
        {
          Rows.RemoveAt(indexInParent);
        });
        OnCollectionUpdate(RowsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);

        OnAfterChildRemoved(child, indexInParent);
      }

      /// <summary>
      /// The original change metadata and its owner are forwarded, so listeners on this widget see
      /// which nested change caused the ChildUpdated update. The child hook runs afterwards.
      /// </summary>
      void IParent<WebWidgets.EditRecordRow>.OnChildUpdate(WebWidgets.EditRecordRow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
      {
        OnCollectionUpdate(RowsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
      }

      /// <summary>
      /// Rows is the only collection of EditRecordRow, so the child argument is not consulted.
      /// </summary>
      CollectionMetadata IParent<WebWidgets.EditRecordRow>.GetChildCollectionMetadata(WebWidgets.EditRecordRow child)
      {
        return RowsCollectionMetadata;
      }

      ISSCollection<WebWidgets.EditRecordRow> IParent<WebWidgets.EditRecordRow>.GetChildCollection(WebWidgets.EditRecordRow child)
      {
        return Rows;
      }

      /// <summary>
      /// Matches the same EditRecordRow kind singleton that AcceptsKindInCollection accepts. Any
      /// other kind is resolved by the base class.
      /// </summary>
      public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
      {
        if (kind == WebWidgets.AbstractSingleRecordRowKind<WebWidgets.EditRecordRow.Kind>.Instance)
        {
          return RowsCollectionMetadata;
        }
        return base.GetChildCollectionMetadataForKind(kind);
      }
      #endregion loading child collections
      
      #region Expressions

      /// <summary>Sets the value of the EDITRECORD-specific SourceRecord property</summary>
      public void SetSourceRecord(string value)
      {
        // The string form hands the text to AbstractExpression.SetExpression together with the
        // SourceRecord descriptor. Attaching the resulting expression is left to that helper.
        AbstractExpression.SetExpression(this, SourceRecordPropertyDescriptor, value);
      }

      #region Collection and utility methods for expressions

      /// <summary>
      /// This sealed override yields only SourceRecord and does not call the base class, so
      /// SourceRecord is the only expression collection this widget reports.
      /// </summary>
      public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> Expressions
      {
        get {
          yield return SourceRecordCollectionMetadata;
        }
      }

      /// <summary>
      /// Returns the current SourceRecord, which may be null, for its index. Any other index is
      /// looked up by the base class.
      /// </summary>
      public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
      {
        if (expressionIndex == SourceRecordPropertyDescriptor.CollectionIndex)
        {
          return SourceRecord;
        }
        return base.GetExpression(expressionIndex);
      }

      /// <summary>
      /// A SourceRecord expression may be attached only when none is set; a second one fails the
      /// assertion. The expression is stored with PropertyChanged as the reason, and only then is
      /// the child-added hook run.
      /// </summary>
      protected sealed override void AddExpression(AbstractExpression child)
      {
        if (child.AssociatedProperty.AsPropertyDescriptor == SourceRecordPropertyDescriptor)
        {
          SourceRecord.MustNotBeSet();
          SetSourceRecord(child, SetReason.PropertyChanged);
          OnAfterChildAdded(child);
          return;
        }
        base.AddExpression(child);
      }

      /// <summary>
      /// Removal requires that a SourceRecord is set. The null is cast to AbstractExpression so
      /// that the expression overload is called and not the string one.
      /// </summary>
      protected sealed override void RemoveExpression(AbstractExpression child)
      {
        if (child.AssociatedProperty.AsPropertyDescriptor == SourceRecordPropertyDescriptor)
        {
          SourceRecord.MustBeSet();
          SetSourceRecord((AbstractExpression)null, SetReason.PropertyChanged);
          return;
        }
        base.RemoveExpression(child);
      }

      /// <summary>
      /// Maps an expression to its collection by the property it is bound to, so that the
      /// SourceRecord expression reports SourceRecordCollectionMetadata.
      /// </summary>
      protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
      {
        if (child.AssociatedProperty.AsPropertyDescriptor == SourceRecordPropertyDescriptor)
        {
          return SourceRecordCollectionMetadata;
        }
        return base.GetExpressionCollectionId(child);
      }
      #endregion
      #endregion

      /// <inheritdoc />
      public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
      {
        // The SourceRecord expression must evaluate to a record type, resolved in this widget's
        // owner eSpace. Other expression properties get their required types from the base class.
        if(exprProperty.AsPropertyDescriptor == SourceRecordPropertyDescriptor) {
            return new RequiredTypes(OwnerESpace, BridaNia.RuntimeCommon.TypeKind.Record);
        }
        return base.GetRequiredExpressionTypes(exprProperty);
      }
      
      #region Default styles

      /// <summary>
      /// These three properties return fixed style class names. The caption and value names add a
      /// suffix to the base name, for example "EditRecord" plus "_Caption".
      /// </summary>
      public string StyleDefaultValue {
        get {
          return "EditRecord";
        }
      }

      public string DefaultCaptionStyleDefaultValue {
        get {
          return "EditRecord_Caption";
        }
      }

      public string DefaultValueStyleDefaultValue {
        get {
          return "EditRecord_Value";
        }
      }
      #endregion
    }
  }
}
