/*
 * Generates the starting node graphs for client screen actions and exposes both screen action flow
 * types through their model API interfaces. ClientScreenActionFlow builds its property descriptor
 * lists once and keeps them in static fields that every instance shares. Its public generator
 * methods lay out Start, If, Assign, RefreshQuery, End and Comment nodes on a grid and link them
 * in order. The on-sort generator also rewires the table's data set: it binds MaxRecords and
 * StartIndex to screen variables and puts a variable sort first. DataScreenActionFlow forwards
 * IFlow and IDataAction members to its own properties, converting enums and wrapping collections
 * on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Mobile;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Presenter;

namespace ServiceStudio.Model {
  public static partial class NRFlows {
            public sealed partial class ClientScreenActionFlow : NRFlows.AbstractClientScreenActionFlow, IExecutableWebDestination, IExecutableWebDestinationWithNoOutputs, IExecuteActionClientSideTarget, IModelObjectWithName {
      /// <summary>
      /// Static cache shared by every ClientScreenActionFlow; filled on the first read of
      /// SpecificPropertyCollection and kept after that.
      /// </summary>
      private static List<IPropertyDescriptor> specificProperties;
      private static List<IPropertyDescriptor> inheritedProperties;
      private static List<IPropertyDescriptor> propertyCollection;
      // Horizontal and vertical step between the nodes that the generated actions lay out (no
      // other file names this step; the value is chosen).
      private readonly int xSpacing = 1500;
      private readonly int ySpacing = 1500;

      /// <summary>
      /// Lists the descriptors specific to this flow type: the two async flags and a wrapper that
      /// exposes the InputParameters children collection.
      /// </summary>
      protected override List<IPropertyDescriptor> SpecificPropertyCollection {
        get {
          if (specificProperties == null) {
            specificProperties = new List<IPropertyDescriptor>() {
              IsAsyncPropertyDescriptor,
              IsAsyncOverridePropertyDescriptor,
              new ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, nameof(InputParameters)),
            };
          }
          return specificProperties;
        }
      }

      protected override List<IPropertyDescriptor> PropertyCollection {
        get {
          // Locks on the type object so that concurrent first reads build the shared lists only
          // once. Once propertyCollection exists it is returned as is, so later changes to either
          // source list do not reach it.
          lock (typeof(ClientScreenActionFlow)) {
            if (inheritedProperties == null) {
              inheritedProperties = new List<IPropertyDescriptor>() {
                NamePropertyDescriptor,
                DescriptionPropertyDescriptor
              };
            }

            if (propertyCollection == null) {
              propertyCollection = new List<IPropertyDescriptor>();
              propertyCollection.AddRange(inheritedProperties);
              propertyCollection.AddRange(SpecificPropertyCollection);
              // Reorders the combined list in place; this runs only when the list is first built.
              CustomizePropertiesOrder(propertyCollection);
            }
            return propertyCollection;
          }
        }
      }

      protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated() {
        base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
        // Besides the base invalidation, custom event handlers that refer to this flow re-run
        // their self-verification. Only handlers whose Handler is this flow are affected; other
        // referers are skipped.
        this.ReferersOfType<CustomEventHandler>().Where(e=>e.Handler==this).Apply(o => o.InvalidateSelfVerifyCache());
      }

      /* Implements IModelObjectWithName API interface. */
      string IModelObjectWithName.Name
      {
          get { return Name; }
          set { SetName(value); }
      }

      /// <summary>
      /// The IAction view casts the inputs and always reports no outputs, which matches the
      /// no-outputs destination interfaces implemented further down.
      /// </summary>
      IEnumerable<Variables.AbstractInputParameter> IAction.InputParameters => InputParameters.Cast<Variables.AbstractInputParameter>();
      IEnumerable<Variables.AbstractOutputParameter> IAction.OutputParameters => Enumerable.Empty<Variables.AbstractOutputParameter>();

      /// <summary>
      /// Builds one vertical chain: Start, If data fetched, If all data fetched, Assign that grows
      /// the record count, Refresh, End. Each step sits defaultSpacing (1500) below the one before
      /// it, so with Start at Y 800 the nodes fall at Y 2300, 3800, 5300, 6800 and 8300. The side
      /// Ends sit 1500 to the right of their If.
      /// </summary>
      public void CreateStandardNodesForInfiniteScroll(NRWebWidgetEvents.EventHandler widgetEvent) {
        Nodes.Comment comment = new Nodes.Comment(this) {
          X = 6392,
          Y = 800,
          Text = "This infinite scroll action was automatically generated with default parameter values.\r\n" +
            "Make sure you adjust them to your specific use case to provide a great UX.\r\n\r\n" +
            "<a href=\"30118\">Check the documentation for examples and more information.</a>"
        };
        // The data source comes from the event's parent widget and may be null. The next line
        // reads it again and only looks for a view data source when one exists.
        AbstractExpression dataSource = widgetEvent.Parent.GetDataSource();
        IViewDataSourceWithDataFetchStatus viewDataSource = widgetEvent.Parent.GetDataSource() != null ? widgetEvent.Parent.GetDataSource().TryGetViewDataSource() : null;
        string maxRecords = "MaxRecords";
        string incrementRecords = "IncrementRecords";
        int defaultSpacing = this.xSpacing;

        // MaxRecords is created on Parent, so it belongs to the screen and lasts between calls.
        // IncrementRecords is created on this action. Both are Integer variables with a default of
        // 20.
        Variables.LocalVariable totalRecords = new Variables.LocalVariable(Parent, maxRecords) {
          Type = BasicTypes.GetIntegerType(this.OwnerESpace)
        };
        totalRecords.SetDefaultValue("20");

        Variables.LocalVariable incrementVariable = new Variables.LocalVariable(this, incrementRecords) {
          Type = BasicTypes.GetIntegerType(this.OwnerESpace)
        };
        incrementVariable.SetDefaultValue("20");

        Nodes.Start startNode = new Nodes.Start(this) {
          X = 3196,
          Y = 800,
        };

        Nodes.If ifIsDataFetched = new Nodes.If(this) {
          X = startNode.X,
          Y = startNode.Y + defaultSpacing,
        };
        startNode.LinkTo(ifIsDataFetched);

        // With a known view data source, the guard reads that source's IsDataFetched. Otherwise
        // the condition is the literal false and a reminder comment asks the user to write it.
        if (viewDataSource != null) {
          string condition = $"{viewDataSource.SafeDisplayName()}.IsDataFetched";
          ifIsDataFetched.SetCondition(condition);
        } else {
          ifIsDataFetched.SetCondition("false");
          new Nodes.Comment((AbstractFlow)this) {
            X = ifIsDataFetched.X + 2660,
            Y = ifIsDataFetched.Y - this.ySpacing,
            Text = "Use this condition to avoid multiple calls while still fetching the data.",
            IsReminder = true
          }.LinkTo(ifIsDataFetched);
        }

        Nodes.End endIfIsDataFetched = new Nodes.End(this) {
          X = ifIsDataFetched.X + this.ySpacing,
          Y = ifIsDataFetched.Y
        };
        // The side End is linked first and SwapConnectors is called before the next If is linked,
        // so the two links end up on each other's connectors. The same pattern repeats for the
        // second If.
        ifIsDataFetched.LinkTo(endIfIsDataFetched);
        ifIsDataFetched.SwapConnectors();

        Nodes.If ifAllDataIsFetched = new Nodes.If(this) {
          X = ifIsDataFetched.X,
          Y = ifIsDataFetched.Y + defaultSpacing,
        };
        ifIsDataFetched.LinkTo(ifAllDataIsFetched);

        Nodes.Comment avoidCallsComment = new Nodes.Comment(this) {
          X = ifAllDataIsFetched.X + 2660,
          Y = ifAllDataIsFetched.Y - this.ySpacing,
          Text = "Avoid calls after all data is fetched."
        };
        avoidCallsComment.LinkTo(ifAllDataIsFetched);

        if (dataSource != null && dataSource.IsValid) {
          // For example, a source text of GetOrders.List gives "GetOrders.List.Length >=
          // MaxRecords - IncrementRecords", provided the variable kept the display name
          // MaxRecords.
          string incrementCondition = $"{dataSource.GetText()}.Length >= {totalRecords.DisplayName} - {incrementRecords}";
          ifAllDataIsFetched.SetCondition(incrementCondition);
        } else {
          // An absent or invalid expression gives the constant condition false, and the existing
          // comment is turned into a reminder instead of adding a new one.
          ifAllDataIsFetched.SetCondition("false");
          avoidCallsComment.IsReminder = true;
        }

        Nodes.End endIfAllData = new Nodes.End(this) {
          X = ifAllDataIsFetched.X + this.ySpacing,
          Y = ifAllDataIsFetched.Y
        };
        ifAllDataIsFetched.LinkTo(endIfAllData);
        ifAllDataIsFetched.SwapConnectors();

        Nodes.Assign incrementMaxRecords = new Nodes.Assign(this) {
          X = ifAllDataIsFetched.X,
          Y = ifAllDataIsFetched.Y + defaultSpacing,
          Label = $"{totalRecords.DisplayName} += {incrementRecords}",
        };
        ifAllDataIsFetched.LinkTo(incrementMaxRecords);

        // The label set above is only display text. The real step is this assignment: MaxRecords =
        // MaxRecords + IncrementRecords.
        Assignment assignment = new Assignment(incrementMaxRecords);
        assignment.SetVariable(totalRecords.DisplayName);
        assignment.SetValue($"{totalRecords.DisplayName} + {incrementVariable.DisplayName}");

        // Only a WebScreenDataSet gets its MaxRecords bound to the new variable; other view
        // sources are left unchanged. With no view source, a reminder comment asks for the
        // increment to be wired by hand.
        if (viewDataSource != null) {
          if (viewDataSource is NRNodes.WebScreenDataSet dataSet) {
            dataSet.SetMaxRecords(totalRecords.DisplayName);
          }
        }
        else {
          new Nodes.Comment(this) {
            X = incrementMaxRecords.X + xSpacing,
            Y = incrementMaxRecords.Y,
            Text = $"Increment {totalRecords.DisplayName}.",
            IsReminder = true
          }.LinkTo(incrementMaxRecords);
        }

        // The view source is cast to a refresh target. When there is no source the cast gives null
        // and the refresh has no target.
        Nodes.RefreshQuery refresh = new Nodes.RefreshQuery(this) {
          X = incrementMaxRecords.X,
          Y = incrementMaxRecords.Y + defaultSpacing,
          Target = (IRefreshQueryTarget)viewDataSource,
        };
        incrementMaxRecords.LinkTo(refresh);

        Nodes.End end = new Nodes.End(this) {
          X = refresh.X,
          Y = refresh.Y + defaultSpacing,
        };
        refresh.LinkTo(end);
      }

      /// <summary>
      /// Creates a screen variable TableSort and a SortBy text input on the given action, then
      /// builds the sort-toggle flow. When a data set and a presenter are both present, it first
      /// rebinds the data set's StartIndex and MaxRecords to screen variables and makes TableSort
      /// the first sort of the aggregate.
      /// </summary>
      public void CreateStandardNodesForOnSort(NRWebWidgetEvents.EventHandler widgetEvent, ClientScreenActionFlow action, IPresenter targetPresenter) {
        Variables.LocalVariable local = new Variables.LocalVariable(this.Parent, "TableSort");
        Variables.GenericInputParameter sortBy = new Variables.GenericInputParameter(action, "SortBy") {
          Type = BasicTypes.GetTextType(this.OwnerESpace),
          Description = "Table column by which the aggregate will be sorted.",
        };

        Nodes.AbstractDataSet dataSet = null;
        AbstractExpression dataSource = widgetEvent.Parent.GetDataSource();
        if (dataSource != null) {
          dataSet = dataSource.TryGetViewDataSource() as Nodes.AbstractDataSet;
        }

        string startIndex = "StartIndex";

        if (dataSet != null && targetPresenter != null) {
          string maxRecords = "MaxRecords";

          // StartIndex is only rebound where the AggregateStartIndex feature is available for the
          // data set's module.
          if (ModelFeatures.ModelFeatures.CanBeUsedInServiceStudio(ModelFeatures.ModelFeatures.AggregateStartIndex, dataSet.OwnerESpace)) {
            // A missing StartIndex, or one that parses as an integer literal, is replaced by a new
            // Integer screen variable that keeps the literal as its default. For example, a
            // StartIndex of 0 becomes a StartIndex variable with default 0. Any other expression
            // is kept, and its display name is what the flow assigns to.
            if (dataSet.StartIndex == null || int.TryParse(dataSet.StartIndex?.DisplayName, out int defaultStartIndex)) {
              string defaultValue = dataSet.StartIndex?.DisplayName is { } startIndexName && !StringUtils.IsEmpty(startIndexName) ? dataSet.StartIndex?.DisplayName : "";
              Variables.LocalVariable startIndexVariable = new Variables.LocalVariable(Parent, startIndex) {Type = BasicTypes.GetIntegerType(OwnerESpace)};
              startIndexVariable.SetDefaultValue(defaultValue);
              // From here on the variable's display name is used, not the requested text, so the
              // assignment and refresh refer to the name the variable actually got.
              startIndex = startIndexVariable.DisplayName;
              dataSet.SetStartIndex(startIndex);
              targetPresenter.Aggregator.StartStarsAnimation(startIndexVariable);
            }
            else {
              startIndex = dataSet.StartIndex.DisplayName;
            }
          }
          else {
            // When the feature is unavailable, a variable is still created for the reset
            // assignment, but the data set is not rebound to it.
            startIndex = new Variables.LocalVariable(Parent, startIndex).DisplayName;
          }


          // Same rule as StartIndex. A literal or missing MaxRecords becomes a screen variable
          // whose default is the literal, or the data set's MaxRecordsDefaultValue when there was
          // none.
          if(dataSet.MaxRecords == null || int.TryParse(dataSet.MaxRecords?.DisplayName, out int defaultMaxRecords)) {
            string defaultValue = dataSet.MaxRecords?.DisplayName is { } maxRecordsName && !StringUtils.IsEmpty(maxRecordsName) ? dataSet.MaxRecords?.DisplayName : dataSet.MaxRecordsDefaultValue;
            Variables.LocalVariable maxRecordsVariable = new Variables.LocalVariable(Parent, maxRecords) {Type = BasicTypes.GetIntegerType(OwnerESpace)};
            maxRecordsVariable.SetDefaultValue(defaultValue);
            dataSet.SetMaxRecords(maxRecordsVariable.DisplayName);
            targetPresenter.Aggregator.StartStarsAnimation(maxRecordsVariable);
          }

          // Removes the entity's default sort and adds an order-by on TableSort. That sort is then
          // moved to position 0 among its parent's children, ahead of any remaining sorts.
          if (dataSet?.Table != null) {
            RemoveDefaultSort(dataSet);
            AttributeSort sort = dataSet.Table.RootOperation.AddLocal(op => op.AddOrderBy(local.DisplayName, true));
            sort.Parent.MoveChildTo(sort, 0, false);
          }
          targetPresenter.Aggregator.StartStarsAnimation(dataSet);
        }
        else {
          // Without a data set or presenter, only the StartIndex variable is created, for the
          // reset assignment below.
          startIndex = new Variables.LocalVariable(Parent, startIndex).DisplayName;
        }

        CreateComment(6392, 800, "This on sort action was automatically generated.");
        Nodes.Start start = new Nodes.Start(this) {
          X = 3196,
          Y = 800,
        };

        Nodes.If ifSortByDescending = new Nodes.If(this) {
          X = start.X,
          Y = start.Y + this.ySpacing,
        };
        // Toggles direction. If TableSort already equals the non-empty SortBy, the next value is
        // SortBy + " DESC"; otherwise it is SortBy. For example, clicking Name twice gives "Name"
        // then "Name DESC"; a third click compares "Name DESC" with "Name", finds them different,
        // and goes back to "Name".
        ifSortByDescending.SetCondition($"{local.DisplayName} = {sortBy.DisplayName} and {sortBy.DisplayName} <> \"\"");

        // The descending assign sits to the right of the If and the ascending one below it. Both
        // paths then join at the StartIndex reset.
        Nodes.Assign assignSortByDescending = CreateAssignNode(ifSortByDescending.X + xSpacing, ifSortByDescending.Y, $"{local.DisplayName} += DESC");
        CreateAssignment(assignSortByDescending, local.DisplayName, $"{sortBy.DisplayName} + \" DESC\"");

        Nodes.Assign assignSortByAscending = CreateAssignNode(ifSortByDescending.X, ifSortByDescending.Y + ySpacing, $"{local.DisplayName} = {sortBy.DisplayName}");
        CreateAssignment(assignSortByAscending, local.DisplayName, sortBy.DisplayName);

        Nodes.Assign startIndexZero = CreateAssignNode(assignSortByAscending.X, assignSortByAscending.Y + ySpacing, $"{startIndex} = 0");
        // Setting StartIndex to 0 sends the user back to the first page after any sort change.
        CreateAssignment(startIndexZero, startIndex, "0");

        Nodes.Comment commentOnPagination = CreateComment(startIndexZero.X + 2660, startIndexZero.Y - this.ySpacing,
          "Pagination resets to first page when the sorting option is changed.");
        
        // The data set may be null here, in which case the refresh gets no target and no paging
        // arguments.
        var refreshData = CreateRefreshData(dataSet, startIndexZero.X, startIndexZero.Y + this.ySpacing);

        Nodes.End end = new Nodes.End(this) {
          X = refreshData.X,
          Y = refreshData.Y + ySpacing,
        };

        start.LinkTo(ifSortByDescending);
        ifSortByDescending.LinkTo(assignSortByDescending);
        ifSortByDescending.LinkTo(assignSortByAscending);
        assignSortByAscending.LinkTo(startIndexZero);
        assignSortByDescending.LinkTo(startIndexZero);
        startIndexZero.LinkTo(refreshData);
        commentOnPagination.LinkTo(startIndexZero);
        refreshData.LinkTo(end);
        // Star animations highlight the created variable and this flow only when a presenter is
        // given; the data-set animations above need one too.
        if (targetPresenter != null) {
          targetPresenter.Aggregator.StartStarsAnimation(local);
          targetPresenter.Aggregator.StartStarsAnimation(this);
        }
      }

      /// <summary>
      /// Builds Start, Assign StartIndex = NewStartIndex, Refresh, End, with the assign 1729 below
      /// Start. The dataSet argument is dereferenced, so it must not be null. If it has no
      /// StartIndex, the label's left side is empty and the assignment's variable is null.
      /// </summary>
      public void CreateOnPagination(NRWebWidgets.CustomWidget table, Nodes.AbstractDataSet dataSet, IPresenter targetPresenter) {
        Variables.GenericInputParameter newStartIndex = new Variables.GenericInputParameter(this, "NewStartIndex") {
          Type = BasicTypes.GetIntegerType(this.OwnerESpace),
          Description = "New Index used for pagination.",
        };

        Nodes.Start start = new Nodes.Start(this) {
          X = 3196,
          Y = 800,
        };

        Nodes.Assign onPageChange = CreateAssignNode(start.X, start.Y + 1729, $"{dataSet.StartIndex?.DisplayName} = {newStartIndex.DisplayName}");
        CreateAssignment(onPageChange, dataSet.StartIndex?.DisplayName, newStartIndex.DisplayName);

        Nodes.RefreshQuery refreshData = CreateRefreshData(dataSet, onPageChange.X, onPageChange.Y + ySpacing);
        Nodes.End end = new Nodes.End(this) {
          X = refreshData.X,
          Y = refreshData.Y + ySpacing,
        };
        start.LinkTo(onPageChange);
        onPageChange.LinkTo(refreshData);
        refreshData.LinkTo(end);
        if (targetPresenter != null) {
          targetPresenter.Aggregator?.StartStarsAnimation(this);
        }
      }

      /// <summary>
      /// Creates a refresh of the data set and copies the set's current StartIndex (only when the
      /// feature is available) and MaxRecords names onto it. When the set is given, those
      /// expressions must exist, because their DisplayName is read without a null check.
      /// </summary>
      private Nodes.RefreshQuery CreateRefreshData(Nodes.AbstractDataSet dataSet, int x, int y) {
        Nodes.RefreshQuery refreshData = new Nodes.RefreshQuery(this) {
          X = x,
          Y = y,
          Target = dataSet,
        };

        if (dataSet!=null) {
          if (ModelFeatures.ModelFeatures.CanBeUsedInServiceStudio(ModelFeatures.ModelFeatures.AggregateStartIndex, dataSet.OwnerESpace)) {
            ServiceStudio.Model.Nodes.RefreshQuery.StartIndexPropertyDescriptor.SetValue(refreshData, dataSet.StartIndex.DisplayName);
          }
          ServiceStudio.Model.Nodes.RefreshQuery.MaxRecordsPropertyDescriptor.SetValue(refreshData, dataSet.MaxRecords.DisplayName);
        }
        return refreshData;
      }

      /// <summary>
      /// Only works for a WebScreenDataSet with a master entity. It finds the default order-by
      /// attribute across that entity and the entities it extends, builds a name such as
      /// Customer.Id, and deletes the first sort in the table with exactly that display name. If
      /// there is no match, nothing changes.
      /// </summary>
      private void RemoveDefaultSort(Nodes.AbstractDataSet dataSet) {
        AbstractEntity masterEntity = (dataSet is NRNodes.WebScreenDataSet) ? ((NRNodes.WebScreenDataSet)dataSet).GetMasterEntity() : null;
        AbstractEntityAttribute defaultPrimaryKey = masterEntity?.GetSelfAndAllExtendedEntities()?.GetDefaultOrderByAttribute();

        if (defaultPrimaryKey != null) {
          string sortToDelete = $"{masterEntity.DisplayName}.{defaultPrimaryKey.DisplayName}";
          AttributeSort sort = dataSet?.Table?.GetAllChildrenOfType<AttributeSort>()?.FirstOrDefault(e => e.DisplayName.Equals(sortToDelete));
          sort?.Delete(); 
        }
      }

      /// <summary>
      /// Creates an Assign node in this flow at the given point; the label is display text only.
      /// </summary>
      private Nodes.Assign CreateAssignNode(int x, int y, string label) {
        return new Nodes.Assign(this) {
          X = x,
          Y = y,
          Label = label
        };
      }

      /// <summary>
      /// Adds one variable/value pair to the Assign node and returns it.
      /// </summary>
      private Assignment CreateAssignment(Nodes.Assign assignNode, string variable, string value) {
        Assignment assignment = new Assignment(assignNode);
        assignment.SetVariable(variable);
        assignment.SetValue(value);
        return assignment;
      }

      /// <summary>
      /// Creates an unlinked comment in this flow at the given point.
      /// </summary>
      private Nodes.Comment CreateComment(int x, int y, string text) {
        return new Nodes.Comment(this) {
          X = x,
          Y = y,
          Text = text
        };
      }

      /// <summary>
      /// Builds Start, an If on the widget's Valid attribute, an End below it and another End to
      /// its right, all 2660 apart. With Start at (3196, 800): If at (3196, 3460), ends at (3196,
      /// 6120) and (5856, 3460). The linked guidance comment sits at (4696, 2300).
      /// </summary>
      private void CreateStandardNodesWithValidCheck(AbstractWidget validationAggregatorWidget) {
        Nodes.Start start = new Nodes.Start(this) {
          X = 3196,
          Y = 800
        };

        Nodes.If ifNode = new Nodes.If(this) {
          X = start.X,
          Y = start.Y + 2660
        };
        string validAttributePath = $"{validationAggregatorWidget.NameForScope}.Valid";
        ifNode.SetCondition(validAttributePath);
        start.LinkTo(ifNode);

        Nodes.End endValid = new Nodes.End(this) {
          X = ifNode.X,
          Y = ifNode.Y + 2660
        };
        ifNode.LinkTo(endValid);

        Nodes.End endInvalid = new Nodes.End(this) {
          X = ifNode.X + 2660,
          Y = ifNode.Y
        };
        ifNode.LinkTo(endInvalid);

        new Nodes.Comment(this) {
          X = start.X + ySpacing,
          Y = start.Y + ySpacing,
          Text = $"Add custom validations on input widgets\nbefore the {validAttributePath} check.\n" +
          $"Add action logic after the {validAttributePath} check."
        }.LinkTo(ifNode);
      }

      /// <summary>
      /// Runs after a target object is created or a property is set. Lifecycle-event setup comes
      /// first; then either handler kind syncs its custom event arguments with this flow when
      /// needed.
      /// </summary>
      public void CustomizeAfterCreateAndSetProperty(AbstractObject targetObj, PropertyDescriptor prop) {
        this.CustomizeNewContentNodeLifecycleEvent(targetObj);
        if (targetObj is CustomEventHandler customEventHandler) {
          customEventHandler.SyncCustomEventArgumentsIfNeeded();
        }
        if (targetObj is NRWebWidgetEvents.EventHandler webEventHandler) {
          webEventHandler.SyncCustomEventArgumentsIfNeeded();
        }
      }

      private void CustomizeNewContentNodeLifecycleEvent(AbstractObject targetObj) {
        // Anything that is not a lifecycle event leaves the flow unchanged.
        if (!(targetObj is NREvents.AbstractLifecycleEvent newContentNode)) return;
        // The flow takes the lifecycle event's handler name, and gets a comment at X 4300 only
        // when the event supplies non-empty text.
        this.SetName(newContentNode.HandlerName);
        string commentText = newContentNode.GetEventCommentForClientAction();
        if (!StringUtils.IsEmpty(commentText)) {
          var comment = new Nodes.Comment(this);
          comment.Text = commentText;
          comment.X = 4300;
        }
      }

            /// <summary>
            /// The input-parameter metadata is forwarded; every output-side member below returns
            /// null or throws, since this flow exposes no outputs.
            /// </summary>
            CollectionMetadata IExecutableWebDestinationWithNoOutputs.InputParametersCollectionMetadata { get { return InputParametersCollectionMetadata; } }
            CollectionMetadata IExecutableWebDestination.OutputParametersCollectionMetadata { get { return null; } }

            IEnumerable<Variables.AbstractGenericOutputParameter> IExecutableWebDestination.OutputParameters { get { return null; } }

            IInputOrOutputParameter IExecutableWebDestination.AddNewOutputParameter(string name, AbstractType type) {
              // Adding an output is always refused for this flow type.
              throw new InvalidOperationException();
            }

            protected override void InnerOnPropertyUpdate(PropertyMetadata metadata) {
              base.InnerOnPropertyUpdate(metadata);
              // A change to the IsAsync override invalidates the derived IsAsync value so it is
              // worked out again.
              if (metadata == IsAsyncOverridePropertyMetadata) {
                InvalidateIsAsync();
              }
            }

            internal override void OnGraphChanged() {
              base.OnGraphChanged();
              // Any graph change makes the lifecycle events that refer to this flow re-evaluate
              // their scalability warnings.
              this.InvalidateLifecycleEventsScalabilityWarnings();
            }

            public void InvalidateLifecycleEventsScalabilityWarnings() {
              Referers.OfType<NREvents.AbstractLifecycleEvent>().Apply(e => e.InvalidateScalabilityWarning());
            }
            ISSSequence<Variables.LocalVariable> IAction.LocalVariables { get { return LocalVariables; } }
    }
            public sealed partial class DataScreenActionFlow : NRFlows.AbstractServerScreenActionFlow, IDataAction, IServerAPIWithSignature, IWatchable, IReferedInScope, IViewDataSourceWithDataFetchStatus, IObjectWithOnAfterFetch  {
              /// <summary>
              /// The IFlow members from here down read and write this flow's own audit and
              /// description properties unchanged.
              /// </summary>
              string IFlow.CreatedBy {
                get {
                  return CreatedBy;
                }
                set {
                  this.CreatedBy = value;
                }
              }

              string IFlow.Description {
                get {
                  return Description;
                }
                set {
                  this.Description = value;
                }
              }

              string IFlow.LastMergedBy {
                get {
                  return LastMergedBy;
                }
                set {
                  this.LastMergedBy = value;
                }
              }

              DateTime IFlow.LastMergedDate {
                get {
                  return LastMergedDate;
                }
                set {
                  this.LastMergedDate = value;
                }
              }

              string IFlow.LastModifiedBy {
                get {
                  return LastModifiedBy;
                }
                set {
                  this.LastModifiedBy = value;
                }
              }

              DateTime IFlow.LastModifiedDate {
                get {
                  return LastModifiedDate;
                }
                set {
                  this.LastModifiedDate = value;
                }
              }

              IEnumerable<string> IFlow.TextResourcesIds {
                get {
                  // Text resource ids are worked out by GetTextResourcesIds on every read.
                  return this.GetTextResourcesIds();
                }
              }

              ISequence<IMetadata> IFlow.Metadata {
                get {
                  // The delegate reads Metadata lazily, so each read returns a new wrapper over
                  // the current collection.
                  return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, (AbstractMetadata c) => c);
                }
              }

              IEnumerable<BridaNia.Model.ITextResource> IFlow.TextResources {
                get {
                  // A flow without a text resource container reports an empty sequence, not null.
                  IEnumerable<BridaNia.Model.ITextResource> result = this.TextResources?.Resources;
                  return result ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
              }

              T IFlow.CreateMetadata<T>(string name, string managedBy) {
                // The factory gets this flow, null and the name, with managedBy as its only extra
                // argument.
                return ModelFactory.Create<T>(this, null, name, new object[] {
                  managedBy
                });
              }

              void IFlow.CreateOrUpdateTranslation(Culture culture, string id, string value) {
                // The API culture is turned into a CultureInfo before the translation is stored.
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
              }

              void IFlow.SetTranslationBehavior(string id, TranslationBehavior behavior) {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
              }

              DataSourceFetch IDataAction.Fetch {
                get {
                  // The two DataSourceFetch enums are converted by their underlying numeric value
                  // in both directions.
                  return (BridaNia.Model.Enumerations.DataSourceFetch)Fetch;
                }
                set {
                  this.Fetch = (BridaNia.Model.Implementation.Enumerations.DataSourceFetch)value;
                }
              }

              int? IDataAction.ServerRequestTimeout {
                get {
                  // ServerRequestTimeout maps to Timeout, and a null value passes through in both
                  // directions.
                  return Timeout;
                }
                set {
                  this.Timeout = value;
                }
              }

              ISequence<global::BridaNia.Model.ILocalVariable> IDataAction.LocalVariables {
                get {
                  // Each read wraps the current LocalVariables in a new sequence typed to the API
                  // interface.
                  return new SequenceOfModelObjects<global::BridaNia.Model.ILocalVariable, Variables.LocalVariable>(() => LocalVariables, (Variables.LocalVariable c) => c);
                }
              }
            }
  }
}
