/*
 * Builds the view-side records for the data set editor: attributes, implicit parameters, data
 * sources, filters and sorts, each with its decoration, error state and tooltip. It also keeps the
 * preview table up to date. The static constructor sets up state that every presenter instance
 * shares. This state is a queue of cancellable actions, maps from each action to its owning
 * presenter and its cancellation source, and fixed lists of node types and date value suggestions.
 * For the preview, ApplyTable builds a new datasetVO.table from incoming rows plus the current
 * structure. It then calls UpdateLatestPreviewData, which refreshes the table when editing is
 * available, and finally SetPreviewData, which takes a snapshot of it into previewData. Updates to
 * the table and the preview data are made under syncLock.
 */
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.View;
using ServiceStudio.EditData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Presenter
{
  public partial class DataSetEditorPresenter : AbstractCanvasEditorPresenter, IDataSetEditorPresenter, IEditorWithSelectionPresenter, IEditorPresenter, IPresenter, IBasePresenter, IPresenterWithSelection, IPresenterWithSelectionOrdering, IPresenterWithKeyboardInteractions, IPresenterWithContextMenuInteraction, IPresenterWithEditorWithSelectionPresenter, ICommandTarget, IPendingStateProvider
  {
    /// <summary>
    /// Runs once for the type, so every field set here is shared by all DataSetEditorPresenter
    /// instances rather than owned by one editor.
    /// </summary>
    static DataSetEditorPresenter()
    {
      EmptyCell = new DSCellData { value = string.Empty } ;

      traceSwitch = new OSTraceSwitch ( "DataSetEditorPresenter", null ) ;

      isWorkerRunning = false ;

      // The pending action queue and the two dictionaries below are keyed by the action delegate
      // itself. An action's owner and its cancellation source are found by looking up that same
      // delegate instance.
      pendingActions = new Queue < Action < CancellationToken > > ( ) ;

      // Records which presenter queued each action; IsOwnedByThis and IsOwnedByThisPresenter test
      // entries of this map against the current instance.
      actionOwners = new Dictionary < Action < CancellationToken > , DataSetEditorPresenter > ( ) ;

      actionCancellationSources = new Dictionary < Action < CancellationToken > , CancellationTokenSource > ( ) ;

      combineSourceTypes = new [ ]
        {
          typeof ( JoinCondition ) ,
          typeof ( DataSource ) ,
          typeof ( ServiceStudio.Model.DataSetOperations.AddSource ) ,
        }
      ;

      filterTypes = new [ ]
        {
          typeof ( Filter ) ,
        }
      ;

      sortTypes = new [ ]
        {
          typeof ( AttributeSort ) ,
        }
      ;

      // AggregationType.Count appears twice, paired with both AggregateCountRecords and
      // AggregateCount. A search by aggregation type can therefore match two interaction kinds.
      aggregationInteractionPairs = new Pair < AggregationType , InteractionKind > [ ]
        {
          Pair.Create ( AggregationType.Average , InteractionKind.AggregateAverage ) ,
          Pair.Create ( AggregationType.Count , InteractionKind.AggregateCountRecords ) ,
          Pair.Create ( AggregationType.Count , InteractionKind.AggregateCount ) ,
          Pair.Create ( AggregationType.Max , InteractionKind.AggregateMax ) ,
          Pair.Create ( AggregationType.Min , InteractionKind.AggregateMin ) ,
        }
      ;

      // Going by the values rather than the names: dateSuggestion has an empty value and label,
      // defaultSuggestion holds NULL, and emptySuggestion holds NOW().
      dateSuggestion = new AttributeValueSuggestion { value = "" , label = "" } ;

      defaultSuggestion = new AttributeValueSuggestion { value = "NULL" , label = "NULL" } ;

      emptySuggestion = new AttributeValueSuggestion { value = "NOW()" , label = "NOW()" } ;

      // Offered for date-time attributes that are not mandatory: empty, NULL and NOW(), in that
      // order.
      dateSuggestions = new [ ]
        {
          dateSuggestion ,
          defaultSuggestion ,
          emptySuggestion ,
        }
      ;

      // Offered for mandatory date-time attributes; it leaves out the entry with the empty value.
      mandatorySuggestions = new [ ]
        {
          defaultSuggestion ,
          emptySuggestion ,
        }
      ;
    }

    /// <summary>
    /// Looks up the view attribute by the reference's key string; the data index returned next to
    /// it is thrown away.
    /// </summary>
    private DSDataTableAttribute FindDataTableAttribute(AttributeReference attributeReference)
    {
      DSDataTableAttribute output ;
      long dataIndex ;
      this.TryGetViewData(attributeReference.Key.ToString(), out output, out dataIndex);
      return output;
    }

    /// <summary>
    /// Each of these getters maps a view record back to its model object by indexing objectsByKey
    /// with the record's key.
    /// </summary>
    private AbstractObject GetDataSourceObject(DSDataSource source)
    {
      return objectsByKey[source.key];
    }

    private AbstractObject GetJoinObject(DSJoin join)
    {
      return objectsByKey[join.key];
    }

    private AbstractObject GetFilterObject(DSFilter filter)
    {
      return objectsByKey[filter.key];
    }

    private AbstractObject GetSortObject(DSSort sort)
    {
      return objectsByKey[sort.key];
    }

    private AbstractObject GetAttributeObject(DSDataTableAttribute row)
    {
      return objectsByKey[row.key];
    }

    private AbstractObject GetAttributeObjectByKey(DSDataTableAttribute column)
    {
      return objectsByKey[column.key];
    }

    private bool ContainsAttributeKey(string attributeKey)
    {
      return attributeKeys.Contains(attributeKey);
    }

    /// <summary>
    /// Predicate over actionOwners entries, true only for actions queued by this presenter
    /// instance; the next method does the same test.
    /// </summary>
    private bool IsOwnedByThis(KeyValuePair<Action<CancellationToken>, DataSetEditorPresenter> pair)
    {
      return pair.Value == this;
    }

    private bool IsOwnedByThisPresenter(KeyValuePair<Action<CancellationToken>, DataSetEditorPresenter> pair)
    {
      return pair.Value == this;
    }

    private DSAllowedInteractionGroup[] GetAllowedInteractionGroups2()
    {
      return datasetVO.allowedInteractionGroups;
    }

    private bool CanRunAction()
    {
      return HasEditableEntityAttributes();
    }

    private void InvokePrimaryAction()
    {
      closeButtonClicked();
    }

    private void InvokeSecondaryAction()
    {
      helpButtonClicked();
    }

    /// <summary>
    /// Returns false when there is no entity, when the editor is not showing entity data, or when
    /// the top-level presenter has edit data turned off. Only after all three pass does it ask
    /// whether this particular entity allows editing.
    /// </summary>
    private bool IsEditDataAllowed()
    {
      var entity = EntityInEdition ;
      var isViewEntityData = IsViewEntityData ;
      if ( entity == null || ( ! isViewEntityData ) || ! DataSetEditDataUtils.IsEditDataAvailable ( ParentPresenter . TopLevelPresenter ) )
      {
        return false ;
      }

      var data = DataSetEditDataUtils.IsEditDataAvailableForEntity ( entity ) ;

      return data ;
    }

    /// <summary>
    /// Adds a group-by filter with an empty condition to the data set table. It returns an Open
    /// result aimed at that filter's Condition property.
    /// </summary>
    private CommandResult OpenGroupByFilter()
    {
      return
        CommandResult.Open
          ( (AbstractObject) dataSet.Table.AddGroupByFilter ( string.Empty ) , (PropertyDescriptor) Filter.ConditionPropertyDescriptor )
      ;
    }

    /// <summary>
    /// Casts the table's details root operation to CombineSources, which throws
    /// InvalidCastException if the root is some other operation. It wraps that operation in a new
    /// JoinCondition to select.
    /// </summary>
    private CommandResult SelectJoinCondition()
    {
      return CommandResult.Select ( ( AbstractObject ) new JoinCondition ( ( CombineSources ) dataSet.Table.DetailsRootOperation ) ) ;
    }

    private AttributeReference FindAttributeReference(string attributeKey)
    {
      return GetObject<AttributeReference>(attributeKey);
    }

    private DSParameter CreateParameter(DataSetImplicitParameter impParam)
    {
      return ToViewParameter(impParam);
    }

    /// <summary>
    /// Builds the view record for an implicit parameter: key, display name, decoration, possible
    /// identifier values and the icon for its value expression.
    /// </summary>
    private DSParameter CreateImplicitParameter(DataSetImplicitParameter value)
    {
      var key = value.Key.ToString() ;

      var parameter = new DSParameter
        {
          key = key ,
          name = value . DisplayName ,
          decoration = DecorationsConverter . ToView ( value . GetDecoration ( this ) ) ,
          possibleValues = GetIdentifierValues ( value ) ,
        }
      ;

      var expression = value.Value ;

      var icon = PresenterExtensions.GetIconForExpression ( dataSet , expression ) ;

      parameter.iconUrl = icon . URL ;

      // Test value fields are filled only when the parameter has a test value; otherwise they keep
      // their defaults.
      if ( value . TestValue != null )
        {
          var testValue = value . TestValue . GetText ( ) ;

          parameter.testValue = testValue ;

          string pureTestValue ;
          // TryRemove takes the cached pure test value for this exact (key, test text) pair out of
          // the cache. Because the entry is removed, a cached value is used by one call only.
          cachedValueByKeyPair.TryRemove ( ( key , testValue ) , out pureTestValue ) ;

          parameter.pureTestValue = pureTestValue ;
        }

      // Error state and tooltip are computed only outside a merge context; during a merge they
      // keep their defaults.
      if ( ! MergeContext . IsMerge ( ) )
        {
          parameter.errorState = ToViewErrorState ( value . GetErrorState ( DataSetImplicitParameter . ValuePropertyDescriptor , Aggregator ) ) ;
          parameter.errorMessage = value . GetVerifyMessagesToolTip ( DataSetImplicitParameter . ValuePropertyDescriptor ) ;
        }

      return parameter ;
    }

    /// <summary>
    /// Whether the attribute holds a plain number (integer, long integer, decimal or currency),
    /// whose column is right-aligned.
    /// </summary>
    private static bool IsSimpleAttributeType(AttributeReference attributeReference)
    {
      var entityAttribute = attributeReference.Attribute?.AsAbstractObject as AbstractEntityAttribute;
      return entityAttribute?.AttributeType is BasicTypes.Integer or BasicTypes.LongInteger or BasicTypes.Decimal or BasicTypes.Currency;
    }

    /// <summary>
    /// Builds one attribute column for the view and, as a side effect, stores a fresh
    /// AttributeState for it in attributeStates. It may also register the entity attribute in
    /// currentAttributes. dataIndex starts at -1 and cellType at Text; Text stays when the
    /// reference has no underlying attribute.
    /// </summary>
    private DSDataTableAttribute CreateAttribute(AttributeReference value)
    {
      var output = new DSDataTableAttribute ( ) ;

      var state = new AttributeState ( ) ;

      var key = value.Key.ToString() ;

      output.key = key ;

      output.dataIndex = -1d ;

      output.name = value . Name ;
      output.sourceName = GetAttributeDisplayName ( value ) ;
      output.fullNameInScope = value . FullNameInScope ;
      output.sortDirection = GetSortDirection ( value ) ;
      output.attributeValueSuggestions = Array.Empty < AttributeValueSuggestion > ( ) ;

      output.cellType = DSCellType.Text;

      // hasEmptyFormula is set only for calculated attributes, true when the formula value is
      // null.
      var calculatedAttribute = value . Parent as CalculatedAttribute ;
      if ( calculatedAttribute != null )
        {
          output.hasEmptyFormula = calculatedAttribute.Value == null;
        }

      // For a group-by attribute, the kind comes from the owner of the original attribute's single
      // scope entry. If there is no such entry or owner, attributeKind keeps its default.
      var groupByAttribute = value . Parent as GroupByAttribute ;
      if ( groupByAttribute != null )
        {
          var scopeEntry = ScopeUtils . TryGetSingleVariableScopeEntry ( groupByAttribute . OriginalAttribute ) ;
          if ( scopeEntry != null && scopeEntry . OwnerObject != null )
            {
              output.attributeKind = ToAttributeKind ( scopeEntry . OwnerObject ) ;
            }
        }
      else
        {
          output.attributeKind = GetAttributeKind ( value ) ;
        }

      output.isGrouped = groupByAttribute != null ;

      // Decoration, error state and tooltip are taken from the reference's parent object, not from
      // the reference itself.
      var parent = value . GetParent ( ) ;

      output.decoration = DecorationsConverter . ToView ( parent . GetDecoration ( this ) ) ;
      output.errorState = ToViewErrorState ( parent . GetErrorState ( Aggregator ) ) ;
      output.errorMessage = parent . GetVerifyMessagesToolTip ( Aggregator ) ;

      var attribute = value . Attribute ;
      if ( attribute != null )
        {
          // Static-entity filter information is loaded into the same state object that later
          // drives the allowed interaction groups.
          var entity = attribute . AsAbstractObject . GetParent ( ) as AbstractEntity ;
          if ( entity != null && entity . IsStaticEntity )
            {
              LoadStaticFilterInformation ( state , value , entity ) ;
            }

          // This cast throws if the referenced attribute is not an AbstractEntityAttribute.
          var entityAttribute = ( AbstractEntityAttribute ) attribute . AsAbstractObject ;

          output.cellType = GetCellType ( entityAttribute . AttributeType ) ;

          // Suggestions, the editable flags and the currentAttributes entry are set only when entity data is
          // viewed, editing is available in the top-level presenter, and the owning entity allows
          // editing.
          if ( IsViewEntityData && DataSetEditDataUtils.IsEditDataAvailable ( ParentPresenter . TopLevelPresenter ) && entity != null && DataSetEditDataUtils.IsEditDataAvailableForEntity ( entity ) )
            {
              if ( output.cellType == DSCellType.DateTime )
                {
                  output.attributeValueSuggestions = entityAttribute . IsMandatory ? mandatorySuggestions : dateSuggestions ;
                }

              // The first registration of a key wins; later calls for the same key leave the
              // existing entry in place.
              if ( ! currentAttributes . ContainsKey ( key ) )
                {
                  currentAttributes . Add ( key , entityAttribute ) ;
                }

              output.isIdentifierAttribute = entityAttribute . IsIdentifierAttribute ;
              output.isEditable = DataSetEditDataUtils.IsEditDataAvailableForEntityAttribute ( entityAttribute ) ;
            }

          // Set for any attribute that has an underlying attribute, whether or not editing is
          // available.
          output.alignsRight = IsSimpleAttributeType ( value ) ;
        }

      // Interaction groups are worked out from the reference and the state filled above. The state
      // is then stored under the key, replacing any earlier state for that attribute.
      output.allowedInteractionGroups = GetAllowedInteractionGroups ( value , state ) . ToArray ( ) ;

      attributeStates [ key ] = state ;

      return output ;
    }

    private DSFilter ToFilter2(Filter value)
    {
      return ToFilter(value);
    }

    private DSSort ToSort2(AttributeSort value)
    {
      return ToSort(value);
    }

    /// <summary>
    /// Maps a data source to the view. SourceOperation is cast to AddSource for the kind and to
    /// IImportTarget for the original name. originalName is set only when the display name differs
    /// from the imported object's name, so a renamed source shows both names.
    /// </summary>
    private DSDataSource CreateDataSource(DataSource value)
    {
      var key = value.Key.ToString() ;

      return new DSDataSource
        {
          key = key ,
          name = value . DisplayName ,
          kind = GetDataSourceKind ( ( ServiceStudio.Model.DataSetOperations.AddSource ) value . SourceOperation ) ,
          errorState = ToViewErrorState ( value . GetErrorState ( Aggregator ) ) ,
          errorMessage = value . GetVerifyMessagesToolTip ( Aggregator ) ,
          decoration = DecorationsConverter . ToView ( value . GetDecoration ( this ) ) ,
          iconUrl = value . Icon . IsEmpty ( ) ? default : value . Icon . URL ,
          originalName = value . DisplayName == ( ( IImportTarget ) value . SourceOperation ) . Object . Name ? default : ( ( IImportTarget ) value . SourceOperation ) . Object . Name ,
        }
      ;
    }

    /// <summary>
    /// Like CreateDataSource but for an AddSource node: it uses the node's Name, sets no
    /// decoration, and always leaves originalName at its default.
    /// </summary>
    private DSDataSource CreateCombineSource(ServiceStudio.Model.DataSetOperations.AddSource value)
    {
      var key = value.Key.ToString() ;

      return new DSDataSource
        {
          key = key ,
          name = value . Name ,
          kind = GetDataSourceKind ( value ) ,
          errorState = ToViewErrorState ( value . GetErrorState ( Aggregator ) ) ,
          errorMessage = value . GetVerifyMessagesToolTip ( Aggregator ) ,
          iconUrl = value . Icon . IsEmpty ( ) ? default : value . Icon . URL ,
          originalName = default ,
        }
      ;
    }

    /// <summary>
    /// A filter with no condition shows an empty string. isGroupFilter is true when the filter's
    /// parent operation has a local-scope group-by operation.
    /// </summary>
    private DSFilter CreateFilter(Filter value)
    {
      var key = value.Key.ToString() ;

      return new DSFilter
        {
          key = key ,
          filterCondition = value . Condition == null ? string . Empty : value . Condition . GetText ( ) ,
          decoration = DecorationsConverter . ToView ( value . GetDecoration ( this ) ) ,
          errorState = ToViewErrorState ( value . GetErrorState ( Filter . ConditionPropertyDescriptor , Aggregator ) ) ,
          errorMessage = value . GetVerifyMessagesToolTip ( Filter . ConditionPropertyDescriptor ) ,
          isGroupFilter = ( ( AbstractTableOperation ) value . Parent ) . TryGetLocalScopeGroupByOperation ( ) != null ,
        }
      ;
    }

    /// <summary>
    /// attribute is null when the sort has no original attribute. The icon falls back to the empty
    /// icon when there is no attribute or the attribute has no type. isGroupSort uses the same
    /// group-by test as filters.
    /// </summary>
    private DSSort CreateSort(AttributeSort value)
    {
      var kind = value . IsDynamic ? DSSortKind.Dynamic : DSSortKind.Static ;

      var key = value.Key.ToString() ;

      return new DSSort
        {
          key = key,
          kind = kind,
          attribute = value.OriginalAttribute?.DisplayName,
          attributeDecoration = DecorationsConverter.ToView(value.GetDecoration(this, AttributeSort.OriginalAttributePropertyDescriptor)),
          errorState = ToViewErrorState(value.GetErrorState(Aggregator)),
          errorMessage = value.GetVerifyMessagesToolTip(Aggregator),
          direction = ToSortDirection(value.Sort),
          directionDecoration = DecorationsConverter.ToView(value.GetDecoration(this, AttributeSort.SortPropertyDescriptor)),
          isGroupSort = ((AbstractTableOperation)value.Parent).TryGetLocalScopeGroupByOperation() != null,
          icon = value.OriginalAttribute?.Type != null ? PresenterExtensions.ConvertToViewIcon(((AbstractObject)value.OriginalAttribute.Type.Type).Icon) : PresenterExtensions.ConvertToViewIcon(Icon.Empty),
        }
      ;
    }
    /// <summary>
    /// Editing counts as possible only when the current entity allows it and there are pending
    /// changes.
    /// </summary>
    private bool CanEditData ( )
    {
      return ( IsEditDataAvailableForCurrentEntity ( ) && PendingChanges . HasPendingChanges ( ) ) ;
    }

    #region Private Members
    /// <summary>
    /// Stores the incoming table as the latest preview. It then checks whether the pending-changes
    /// state has changed since the last call. For example, if isPreviewLoading was false and
    /// changes are now pending, the flag becomes true and the data set is read again. The preview
    /// is rebuilt from that fresh table but keeps the previous hasPendingChanges and hasCellErrors.
    /// The view is refreshed whether or not the flag changed.
    /// </summary>
    private void RefreshPreview ( DSDataTable dataTable )
    {
      lock ( syncLock )
        {
          UpdateLatestPreviewData ( dataTable ) ;
        }

      var hasPendingChanges = PendingChanges . HasPendingChanges ( ) ;

      if ( isPreviewLoading != hasPendingChanges )
        {
          isPreviewLoading = hasPendingChanges ;

          // isDatasetStale is raised only while GetDataSetLocked runs and is cleared right after.
          isDatasetStale = true ;

          dataTable = GetDataSetLocked ( ) . table ;

          isDatasetStale = false ;

          lock ( syncLock )
            {
              SetPreviewData ( dataTable , previewData.hasPendingChanges , previewData.hasCellErrors ) ;
            }
        }

      view.RefreshPreviewData ( false ) ;

      view.RefreshAllowedInteractions();
    }

    /// <summary>
    /// Replaces previewData as a whole instead of editing it field by field.
    /// tenantWithNoRecordsToShow is filled from the current search text.
    /// </summary>
    private void SetPreviewData ( DSDataTable dataTable , bool hasPendingChanges = false , bool hasCellErrors = false )
    {
      previewData = new DSPreviewData
        {
          attributes = dataTable.attributes ,
          groupedAttributes = dataTable.groupedAttributes ,
          hasGroupedAttributes = dataTable.hasGroupedAttributes ,
          hasMoreRowsThanPreview = dataTable.hasMoreRowsThanPreview ,
          hasPendingChanges = hasPendingChanges ,
          hasCellErrors = hasCellErrors ,
          previewMessage = dataTable.previewMessage ,
          rows = dataTable.rows,
          addedRows = dataTable.addedRows,
          tenantWithNoRecordsToShow = currentSearchText
        }
      ;
    }

    /// <summary>
    /// Replaces the preview data with the given DSDataTable
    /// </summary>
    /// <param name="datatableFoundations"></param>
    protected void UpdateLatestPreviewData ( DSDataTable datatableFoundations )
    {
      bool hasPendingChanges = false ;
      bool hasCellErrors = false ;

      if ( IsEditDataAvailableForCurrentEntity ( ) )
        {
          datatableFoundations = RefreshTable ( datatableFoundations , out hasPendingChanges , out hasCellErrors ) ;

          datasetVO.table = datatableFoundations ;
        }

      SetPreviewData ( datatableFoundations , hasPendingChanges , hasCellErrors ) ;
    }

    /// <summary>
    /// Rows, added rows and preview info come from the incoming table. Structure comes from the
    /// current datasetVO.table: grouped attributes, sources, filters, joins, sorts, key and
    /// generation. Attributes are merged with the new suggestions only when editing is available
    /// and updateAttributesAndDataPreview is set; otherwise they stay unchanged. The view refresh
    /// runs after the lock is released.
    /// </summary>
    private void ApplyTable ( DSDataTable datatable , bool isLoading = false , bool updateAttributesAndDataPreview = false )
    {
      lock(syncLock)
        {
          isGettingData = isLoading;

          datasetVO.isGettingData = isLoading;

          var attributes = IsEditDataAvailableForCurrentEntity() && updateAttributesAndDataPreview ?
            CarryOverAttributeSuggestions ( datatable ) :
            datasetVO.table.attributes ;
          
          datasetVO.table = new DSDataTable
            {
              hasMoreRowsThanPreview = datatable . hasMoreRowsThanPreview ,
              previewMessage = datatable . previewMessage ,
              rows = datatable . rows ,
              addedRows = datatable.addedRows ,
              attributes = attributes ,
              groupedAttributes = datasetVO . table . groupedAttributes  ,
              hasGroupedAttributes = datasetVO . table . hasGroupedAttributes  ,
              dataSources = datasetVO . table . dataSources  ,
              filters = datasetVO . table . filters  ,
              generation = datasetVO . table . generation  ,
              isViewEntityData = datasetVO . table . isViewEntityData  ,
              joins = datasetVO . table . joins  ,
              key = datasetVO . table . key  ,
              sorts = datasetVO . table . sorts  ,
              trailingHiddenAttributeCount = datasetVO . table . trailingHiddenAttributeCount 
            }
          ;

          // Called while syncLock is still held, so the table swap and the preview snapshot happen
          // together as one step under the lock.
          UpdateLatestPreviewData ( this . datasetVO . table ) ;
        }

      view.RefreshPreviewData ( isLoading ) ;
    }

    /// <summary>
    /// Copies the attribute value suggestions of the new DataTable onto the current attributes
    /// </summary>
    /// <param name="dataTable">The new DataTable</param>
    /// <returns>The current set of DataTable attributes</returns>
    private DSDataTableAttribute[] CarryOverAttributeSuggestions ( DSDataTable dataTable )
    {
      // For each attribute in the current datatable, check for a matching attribute in the new datatable by key,
      // and if found, copy over its value suggestions.

      var oldAttributes = datasetVO.table.attributes ;

      // Works on the current attributes array in place. The returned array is the same instance as
      // datasetVO.table.attributes, so the current table sees the copied suggestions straight
      // away.
      for ( var index = 0 ; index < oldAttributes.Length ; index++ )
        {
          var key = oldAttributes [ index ] . key ;

          var newAttr =
            dataTable.attributes.FirstOrDefault ( attribute => attribute.key == key )
          ;

          // Only attributes whose key matches one in the new table are updated. Those get the five
          // suggestion-related fields copied over; unmatched attributes keep what they had.
          if ( newAttr.key == key )
            {
              oldAttributes [ index ] . showLoadMoreAttributeValueSuggestions = newAttr.showLoadMoreAttributeValueSuggestions ;
              oldAttributes [ index ] . attributeValueSuggestions = newAttr.attributeValueSuggestions ;
              oldAttributes [ index ] . noAttributeValueSuggestionsCause = newAttr.noAttributeValueSuggestionsCause ;
              oldAttributes [ index ] . fkOwnerEntityName = newAttr.fkOwnerEntityName ;
              oldAttributes [ index ] . producerModuleName = newAttr.producerModuleName ;
            }
        }

      return oldAttributes ;
    }

    /// <summary>
    /// Calculates the optimal count based on the visible attributes
    /// </summary>
    /// <param name="dataTable">The datatable object containing the attributes collections</param>
    /// <returns>The new count to be used</returns>
    private static int CalculatePageSize ( DSDataTable dataTable )
    {
      // Calculate the quantity of visible attributes (since Regular and Grouped attributes are of the same "size" we don't make any distinction)

      var nVisibleAttributes = dataTable.groupedAttributes.Count() + dataTable.attributes.Count() ;

      // Calculate the optimal count to be used by deviding the area of drawing (300px approximation) by the amount of visible attributes (increments of 1)
      // and bounding the result between 5 (min) and 20 (max)

      return Math.Max ( Math.Min ( ( 300 / ( nVisibleAttributes > 0 ? nVisibleAttributes : 1 ) ) + 1 , 20 ) , 5 ) ;
    }

    /// <summary>
    /// Each null value is replaced with a new GUID string, so two nulls never share a key. The
    /// Select is deferred, so enumerating the result again produces new GUIDs.
    /// </summary>
    private IEnumerable <string> MapKeys(IEnumerable <string> attributeValues)
    {
      return attributeValues.Select(value => value ?? Guid.NewGuid().ToString());
    }
    #endregion

    private partial class AttributeState
    {
      /// <summary>
      /// AttributeState instances are created in CreateAttribute and kept in attributeStates under
      /// the attribute's key.
      /// </summary>
      private Filter filter ;
    }
  }
}
