using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Logic.Aggregates.Database;
using BridaNia.Model.Logic.Aggregates.Full;
using BridaNia.Model.Presenter;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Model
{
    using EntityAttribute = AbstractEntityAttribute;

    public static partial class Nodes
    {
        #region AbstractDataSet
        public abstract partial class AbstractDataSet : AbstractQuery, 
            global::BridaNia.Model.Logic.Aggregates.IAggregate, // from logic model
                IFullAggregate,
                    IDatabaseAggregate
        {
            private Dictionary<string, string> historicalImplicitParams;
            private bool skipImplicitParametersRefresh;
            protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
            {
                // Start index and max records are reordered as a pair only when both are visible
                // to the user.
                if (PropertyIsUserVisible(StartIndexPropertyDescriptor) && PropertyIsUserVisible(MaxRecordsPropertyDescriptor))
                {
                    ReorderUtils.ReorderStartIndexAndMaxRecords(properties, StartIndexPropertyDescriptor, MaxRecordsPropertyDescriptor);
                }
            }

            public override Icon Icon => this.AbstractNodeKind.GetIconForObject(this);

            public override IEnumerable<AbstractQueryRecord> Records =>
                throw new InvalidOperationException();

            public override IEnumerable<IQueryParameter> GetQueryParameters()
            {
                return ImplicitParameters.Cast<IQueryParameter>();
            }

            public override ISSCollection<Argument> GetArguments()
            {
                return Collections.EmptyCollection<Argument>();
            }

            #region Expression support methods

            /// <summary>The type of the datasets's elements (only valid if the dataset's type is <see cref="ListType"/>)</summary>
            public AbstractType ElementType
            {
                get
                {
                    // When there is no type, or it is still the unknown record list, the unknown
                    // record type is returned so callers always get a non-null element type.
                    if (Type == null || Type is BasicTypes.UnknownRecordList)
                    {
                        return BasicTypes.GetUnknownRecordType(OwnerESpace);
                    }
                    return ((ListType)Type).ElementType;
                }
            }

            public AbstractType GetListType(AbstractObject context)
            {
                // Without a Table there is no list type, even if a stored Type exists.
                if (Table == null)
                {
                    return null;
                }
                return Type;
            }

            #endregion

            private bool shouldDeferTypeRefresh;

            public override void AcknowledgeNewChild(AbstractObject child, bool forImport)
            {
                // Imported children may arrive before the Table is complete, so type refresh waits
                // until RefreshState handles the imported object.
                if (forImport)
                {
                    shouldDeferTypeRefresh = true;
                }

                base.AcknowledgeNewChild(child, forImport);
            }


            protected sealed override AbstractType CalculateType()
            {
                return CalculateType(false);
            }

            /// <summary>
            /// The flag doubles as a re-entrancy guard. While the type is being worked out it is
            /// forced on, so any nested CalculateType call returns the unrefreshed type instead of
            /// recursing into Table.Type. The finally block puts back the caller's value, so a
            /// deferral set during import outlives this call.
            /// </summary>
            private AbstractType CalculateType(bool forceCalculation)
            {
                // While deferred after an import, the stored type is returned untouched.
                // RefreshState clears the flag and then refreshes the type once the Table exists.
                if (shouldDeferTypeRefresh && !forceCalculation)
                {
                    return GetUnrefreshedType();
                }

                if (Table == null)
                {
                    return null;
                }

                var previousDefer = shouldDeferTypeRefresh;
                shouldDeferTypeRefresh = true;
                try
                {
                    var tableListType = Table.Type as ListType;
                    if (tableListType != null)
                    {
                        var structure = tableListType.ElementType as AbstractNamedRecord;
                        // A named record that owns a singleton anonymous structure maps to that
                        // structure's list type, so equal shapes share one type.
                        if (structure != null && structure.SingletonAnonymousStructure != null)
                        {
                            return structure.SingletonAnonymousStructure.ListType;
                        }


                        // Without details in the output, list-typed attributes are left out of the
                        // result record. For example, a source with columns Id, Name and an Orders
                        // list yields a list of {Id, Name}.
                        if (tableListType.ElementType is AnonymousStructure tmpType && !EnableDetailsInOutput)
                        {
                            if (tmpType.Attributes.Any(attr => attr.Type is ListType))
                            {
                                IEnumerable<Pair<string, AbstractType>> columns = tmpType.Attributes.Where(attr => !(attr.Type is ListType)).Select(attr => Pair.Create(attr.Name, attr.Type));

                                // If every attribute was a list, no scalar column is left to
                                // describe, so the unknown record list type is used rather than an
                                // empty structure.
                                if (columns.IsEmpty())
                                {
                                    return BasicTypes.GetUnknownRecordListType(OwnerESpace);
                                }

                                return OwnerESpace.GetListType(OwnerESpace.GetAnonymousStructure(columns));

                            }
                        }


                    }


                    return Table.Type;
                }
                finally
                {
                    shouldDeferTypeRefresh = previousDefer;
                }
            }

            protected sealed override IEnumerable<Pair<string, AbstractType>> GetColumns()
            {
                var anonymousStructureElementType = ElementType as AnonymousStructure;
                // Only anonymous structure element types expose columns. Any other element type
                // gives an empty sequence.
                return anonymousStructureElementType == null
                    ? Enumerable.Empty<Pair<string, AbstractType>>()
                    : anonymousStructureElementType.Attributes.Select(attr => Pair.Create(attr.Name, attr.Type));
            }

            #region Dependencies Invalidation

            public void RecursivelyInvalidateType()
            {
                if (Table != null)
                {
                    foreach (var tableOperation in Table.TableOperations)
                    {
                        // Each table operation caches its resulting type, so each one is
                        // invalidated.
                        tableOperation.InvalidateResultingType();
                    }
                }
            }

            #endregion

            #region Default name

            internal bool HasDefaultTableName()
            {
                // Trailing digits are stripped and the name is made singular before comparing. For
                // example, "GetCustomers2" becomes "GetCustomer" and matches a source whose data
                // set name is Customers or Customer.
                string nameWithoutDigits = Pluralizer.ToSingular(StringUtils.WithoutTrailingDigits(Name));
                return Table.TableOperations
                    .OfType<DataSetOperations.AddSource>()
                    .Any(sourceOp => nameWithoutDigits == "Get" + Pluralizer.ToSingular(sourceOp.NameForDataSet));
            }

            internal void SetNameIfDefault(string tableName)
            {
                // The name is replaced only while it is still a generated one. A name the user
                // typed is kept.
                if (HasDefaultName() || HasDefaultTableName())
                {
                    SetName("Get" + tableName); 
                }
            }

            public void SetNameIfDefault()
            {
                if (Table != null && Table.RootOperation != null)
                {
                    SetNameIfDefault(Table.RootOperation.NameForDataSet);
                }
            }

            #endregion

            #region Implicit Parameters

            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                // Updates coming from a child of the implicit parameters collection are ignored.
                // They are produced by RefreshImplicitParameters itself.
                if (collection != ImplicitParametersCollectionMetadata || reason != UpdateReason.ChildUpdated)
                {
                    // During these merge steps the tree is not complete yet, so the refresh is
                    // queued to run before the refresh state phase.
                    if (MergeStep.IsOneOf(MergeStep.AcknowledgeNewChildren, MergeStep.CallEventsForMergedProperties))
                    {
                        MatchTree.RegisterActionForBeforeRefreshState(() => RefreshImplicitParameters());
                    }
                    else
                    {
                        RefreshImplicitParameters();
                    }
                }
                

                // If type refresh was deferred during Acknowledge step, it should be applied here.
                // Another option would be to avoid deferring. Both are unsatisfying options:
                // on the one hand, type refresh is required during acknowledge, on the other,
                // this code depends on the table being created in the refresh state phase.
                // The only remaining option would be to rearrange the flow of refresh state or
                // to create the Table object earlier.
                if (!shouldDeferTypeRefresh && MergeStep != MergeStep.RefreshState)
                {
                    RefreshType();
                }

                base.OnAfterCollectionUpdate(collection, reason);
            }

            internal override void RefreshState(RefreshReason reason,
                Func<PropertyMetadata,bool> wasSet, Func<string,IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason,wasSet,additionalDataGetter);

                // If type has changed, auto draws of the DataSet must still regenerate
                if (wasSet(TypePropertyMetadata))
                {
                    IncreaseChildCollectionsViewGeneration();
                }

                if (Table != null)
                {
                    // the MaxRecords property is applied within the query plan after runtime variable capture, so changing this value does not
                    // entail re-running TPU.
                    if (wasSet(MaxRecordsPropertyMetadata))
                    {
                        Table.IncreaseViewGeneration();
                    }
                }

                //this refresh is needed so the implicit parameters are correctly set upon importing a dataset
                if (reason == RefreshReason.ImportedObject && shouldDeferTypeRefresh)
                {
                    RecursivelyInvalidateType();
                    shouldDeferTypeRefresh = false;
                    RefreshType();
                    RefreshImplicitParameters();
                }

                if (wasSet(StartIndexPropertyMetadata) && reason == RefreshReason.ChangedProperty)
                {
                    // When StartIndex is missing or fails verification, refresh queries receive an
                    // empty string instead of the invalid text.
                    var startIndex = "";
                    if (StartIndex != null && !StartIndex.Verify().Any())
                    {
                        startIndex = StartIndex.GetText();
                    }
                    foreach (var refreshQuery in Referers.OfType<RefreshQuery>())
                    {
                        refreshQuery.SetStartIndex(startIndex);
                    }
                }

                // MaxRecords is pushed to refresh queries only in reactive modules and only when
                // it verifies without messages. Otherwise the refresh queries keep their current
                // value.
                if (OwnerESpace.ESpaceType.IsReactive()
                    && wasSet(MaxRecordsPropertyMetadata) && reason == RefreshReason.ChangedProperty)
                {
                    if (MaxRecords != null && !MaxRecords.Verify().Any())
                    {
                        foreach (var refreshQuery in Referers.OfType<RefreshQuery>())
                        {
                            refreshQuery.SetMaxRecords(MaxRecords.GetText());
                        }
                    }
                }
            }

            private void RefreshType()
            {
                RefreshCacheProperties();
            }

            protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);

                // The no-entity message is raised when there is no Table, or when no source is an
                // entity. A source that is still null counts as an entity here, so a
                // half-configured source does not trigger this message.
                if (Table == null ||
                    !Table.TableOperations.OfType<DataSetOperations.AddSource>()
                        .Any(sourceOp => sourceOp.Source == null || sourceOp.Source is AbstractEntity))
                {
                    addMessage(new VerifyMessage(this, VerifyMessageId.InvalidDataSet_NoEntity, Name));
                }

                // flag as unused if there are no referers to this table, excluding links which cannot be part of an action call
                if (!Referers.Any(r => !(r is AbstractLink)))
                {
                    addMessage(new VerifyMessage(this, VerifyMessageId.UnusedScreenData, Name, Parent.AsAbstractObject.DisplayName));
                }
            }

            internal override void AddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
            {
                // Only client-side data sets in reactive modules that are not libraries count as a
                // usage of the offline feature.
                if (IsClientSide && OwnerESpace.IsReactiveEspace && !OwnerESpace.IsLibraryEspace)
                {
                    addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ReactiveOffline, null);
                }

                base.AddModelFeaturesUsages(addUsage);
            }

            protected override void InvalidateDependentsOnRefererAddedOrRemoved()
            {
                base.InvalidateDependentsOnRefererAddedOrRemoved();

                // if the data set is used from an expression, the parameters of the user action can change
                // if the data set is referenced by a client variable calculation, such client variable calculation can have errors in it,
                // if the data set is referenced by a LocalStorage action, such LocalStorage action can have errors in it.
                // We need to ensure that these verifications are refreshed
                InvalidateSelfVerifyCache();
            }

            /// <summary>
            /// Checks if the expression has any external references to the data set made illegally.
            /// 
            /// Searches for implicit and explicit references to properties of the data set from the expression. If any
            /// found, expression is added as invalid reference for the data set.
            /// </summary>
            public void ValidateExpression(ParsedExpression expression, Action<VerifyMessage> addMessage)
            {
                // AttributeSort expressions are a special case and can't have data set references
                if (expression.AssociatedProperty != AttributeSort.OriginalAttributePropertyDescriptor)
                {
                    if (expression.RootExpressionElement != null)
                    {
                        // generate the referenced data for the expression, verifying references at the same time
                        var visitor = new CollectAndVerifyExternalExpressionsElementsVisitor(this, expression, addMessage);
                        expression.RootExpressionElement.Accept(visitor);
                    }
                }
            }

            /// <summary>Executes a code block delaying the Implicit Parameters Refresh until the end</summary>
            public void DelayRefreshImplicitParametersIn(Action action)
            {
                // Store information about whether we were already skipping the refresh of implicit parameters
                // (this is particularly useful for nested invocations of the method)
                bool previousSkipRefreshImplicitParametersValue = skipImplicitParametersRefresh;

                try
                {
                    skipImplicitParametersRefresh = true;
                    action();
                }
                finally
                {
                    // The refresh runs in finally, so it also happens when the action throws. The
                    // flag must be restored first, or RefreshImplicitParameters would return
                    // without doing anything.
                    skipImplicitParametersRefresh = previousSkipRefreshImplicitParametersValue;
                    RefreshImplicitParameters();
                }
            }

            /// <summary>Executes a code block skipping the Implicit Parameters Refresh</summary>
            public void SkipRefreshImplicitParametersIn(Action action)
            {
                // Store information about whether we were already skipping the refresh of implicit parameters
                // (this is particularly useful for nested invocations of the method)
                bool previousSkipRefreshImplicitParametersValue = skipImplicitParametersRefresh;
                try
                {
                    skipImplicitParametersRefresh = true;
                    action();
                }
                finally
                {
                    skipImplicitParametersRefresh = previousSkipRefreshImplicitParametersValue;
                }
            }

            /// <summary>Synchronizes the implicit parameters collection of the screen data with the table it contains</summary>
            internal void RefreshImplicitParameters()
            {
                // The refresh is a no-op while it is already running or being skipped, or while
                // the type refresh is deferred after an import. Because of this first check, the
                // finally block below can reset the skip flag to false rather than to a saved
                // value.
                if (Table == null || skipImplicitParametersRefresh || shouldDeferTypeRefresh)
                {
                    return;
                }

                try
                {
                    // This is set before any parameter is created or deleted. Those changes raise
                    // collection updates, and OnAfterCollectionUpdate would otherwise call back
                    // into this method.
                    skipImplicitParametersRefresh = true;

                    var previousParameters = new Dictionary<string, DataSetImplicitParameter>();
                    if (historicalImplicitParams == null)
                    {
                        historicalImplicitParams = new Dictionary<string, string>();
                    }

                    // Parameters are keyed by the lower-cased text of their expression, so
                    // "Customer.Id" and "customer.id" reuse one parameter. Test values are also
                    // copied into historicalImplicitParams, which outlives deleted parameters. A
                    // parameter that disappears and later comes back gets its old test value
                    // again.
                    foreach (var parameter in ImplicitParameters.Where(p => p.Value != null))
                    {
                        string key = parameter.Value.GetText().ToLower();
                        previousParameters.Add(key, parameter);
                        if (parameter.TestValue != null && !parameter.TestValue.IsZombie)
                        {
                            historicalImplicitParams[key] = parameter.TestValue.GetText();
                        }
                    }

                    // Every existing parameter starts as a deletion candidate.
                    // CreateOrUpdateImplicitParameter removes the ones still referenced, and what
                    // is left is deleted after all expressions have been visited.
                    var parametersToDelete = ImplicitParameters.LegacyToHashSet();

                    // compile the expressions that use implicit parameters
                    var collector = new CollectExpressionsVisitor(this);
                    Table.Accept(collector);

                    foreach (AbstractExpression expression in collector.Expressions)
                    {
                        if (expression is ParsedExpression parsedExpression && parsedExpression.RootExpressionElement != null && !parsedExpression.IsZombie)
                        {
                            var templateElementsToCheck = new HashSet<ExpressionElement>();

                            // A sort expression is checked only when it is dynamic, and then only
                            // through its original attribute expression. Static sorts never
                            // produce implicit parameters.
                            if (expression.AssociatedProperty == AttributeSort.OriginalAttributePropertyDescriptor)
                            {
                                // an AttributeSort can only have a static or a dynamic expression, 
                                // but if it is dynamic we have to check it for implicit parameters
                                var searchSortAttribute = (AttributeSort)expression.GetParent();
                                if (searchSortAttribute.IsDynamic)
                                {
                                    this.CreateOrUpdateImplicitParameter(searchSortAttribute.OriginalAttribute.RootExpressionElement, previousParameters, parametersToDelete, templateElementsToCheck);
                                }
                            }
                            else
                            {
                                var delegatingVisitor = new CollectAndVerifyExternalExpressionsElementsVisitor(this, parsedExpression, null);
                                expression.RootExpressionElement.Accept(delegatingVisitor);

                                foreach (ExpressionElement exprElement in delegatingVisitor.ExternalElements)
                                {
                                    this.CreateOrUpdateImplicitParameter(exprElement, previousParameters, parametersToDelete, templateElementsToCheck);
                                }
                            }

                            // This runs after the parameters are bound. Only elements recorded in
                            // templateElementsToCheck keep their implicit parameter reference in
                            // this expression.
                            expression.RootExpressionElement.Accept(new CleanupImplicitParameterReferencesVisitor(templateElementsToCheck));
                        }
                    }

                    // delete the parameters that are no longer used by any expression
                    parametersToDelete.Apply(p => p.Delete());

                    // sort the parameters
                    this.ImplicitParameters.SetOrderTo(this.ImplicitParameters.OrderBy(p => p.DisplayName).ToArray());
                }
                finally
                {
                    // Resetting to false is correct here because the early return above guarantees
                    // the flag was false on entry.
                    skipImplicitParametersRefresh = false;
                }
            }

            /// <summary>
            /// Determines whether the data set has any non set implicit parameters being used by joins or filters.
            /// </summary>
            public bool HasEmptyImplicitParametersUsedInJoinsOrFilters
            {
                get
                {
                    foreach (var referer in from p in ImplicitParameters where p.TestValue == null from referer in p.Referers select referer)
                    {
                        if (referer.IsInside<JoinCondition>() || referer.IsInside<Filter>())
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }

            private static string GetCanonicalExpressionElementText(ExpressionElement exprElem, ScopeEntryRoot scope)
            {
                return AbstractExpression.TrimUnbalancedBrackets(AbstractExpression.GetExpressionElementText(scope, exprElem, false, true));
            }

            // retrieves an implicit expression if it exists: if it doesn't, it creates one; in the end, makes the template element point to the correct implicit parameter
            private void CreateOrUpdateImplicitParameter(ExpressionElement exprElem, Dictionary<string, DataSetImplicitParameter> parameters, HashSet<DataSetImplicitParameter> unusedParams, HashSet<ExpressionElement> elementsWithImplicitParameters)
            {
                string exprValue = GetCanonicalExpressionElementText(exprElem, this.Scope);
                DataSetImplicitParameter implicitParameter;

                // The same lower-cased key as in the dictionary built by RefreshImplicitParameters
                // is used. A match removes the parameter from the deletion set.
                if (parameters.TryGetValue(exprValue.ToLower(), out implicitParameter))
                {
                    // parameter was here beforehand and is still in use, so don't delete it
                    unusedParams.Remove(implicitParameter);
                }
                else
                {
                    // new parameter, create it and register it...
                    implicitParameter = new DataSetImplicitParameter(this);
                    implicitParameter.SetValue(exprValue);

                    // ...in the local collection so there's no need to look for it in the direct parent next iteration
                    parameters.Add(exprValue.ToLower(), implicitParameter);

                    // ...in the historical collection as well (in case the user triggers a majour refactoring such as swapping the WEB and tablet implementations)
                    if (historicalImplicitParams.TryGetValue(exprValue.ToLower(), out string testValue))
                    {
                        implicitParameter.SetTestValue(testValue);
                    }
                }

                exprElem.ImplicitParameter = ImplicitParameterReference.Create(implicitParameter);
                elementsWithImplicitParameters.Add(exprElem);

                // A test value is only guessed from preview data when none came from an existing
                // parameter or the history.
                if (implicitParameter.TestValue == null)
                {
                    TrySetTestValueFromPreviewData(implicitParameter, exprElem);
                }
            }

            private void TrySetTestValueFromPreviewData(DataSetImplicitParameter param, ExpressionElement exprElem)
            {
                try
                {
                    /* We're only dealing with this simple case:
                     *                               (binaryOp)                                   
                     *                                /     \                                     
                     *                  (identifier attr)  (implicitParam x)
                     *         
                     * or                                 
                     *                               (binaryOp)                                   
                     *                                /     \                                     
                     *             (implicitParam x)       (identifier attr)
                     *                  
                     * and the identifier refers to an attribute of the entity. If the user introduces a new implicit parameter,
                     * the entity filter component will create it and set its testValue to null. Since the dataset already has some sample data 
                     * (in the form of the preview data), we can set the testValue automatically, by executing the query and getting the 
                     * first record. 
                    */

                    var compiledExpr = exprElem.OwnerExpression;
                    // Only filter conditions get an automatic test value. Expressions used for
                    // sorting or joins have a non-Filter parent and leave the value unset.
                    var condition = compiledExpr.GetParent() as Filter;

                    // no need to set an arbitrary test value if it's only being used to order the records
                    if (condition == null)
                    {
                        return;
                    }

                    // must be a binary comparison operator (don't check for == as it may not be ready yet)
                    var binOp = compiledExpr.RootExpressionElement as BinaryOperation;
                    if (binOp == null)
                    {
                        return;
                    }

                    // figure out which side is the identifier and which is the parameter; get the name of the attribute used
                    string genexCanonicalText = null;
                    // The parameter can be on either side of the comparison. The opposite side
                    // gives the column name looked up in the preview data.
                    if (binOp.LeftSide.ImplicitParameter != null && binOp.LeftSide.ImplicitParameter.Parameter == param)
                    {
                        genexCanonicalText = GetCanonicalExpressionElementText(binOp.RightSide, compiledExpr.Scope);
                    }
                    else if (binOp.RightSide.ImplicitParameter != null && binOp.RightSide.ImplicitParameter.Parameter == param)
                    {
                        genexCanonicalText = GetCanonicalExpressionElementText(binOp.LeftSide, compiledExpr.Scope);
                    }
                    if (genexCanonicalText != null)
                    {
                        // search in the Preview Data to get a value to use; since everything before was canonicalized, 
                        // the result must be equivalently canonicalized

                        // Check if we can get values from static records, which are more realistic than the preview data
                        string testValue = null;
                        var paramType = param.Type as EntityIdentifierType;
                        // For a static entity with a label, the label column in the preview data
                        // is matched against the static records. The test value then becomes a
                        // reference to the matching record instead of a raw identifier value.
                        if (paramType != null && paramType.Parent.IsStaticEntity && paramType.Parent.GetLabel() != null)
                        {
                            AbstractEntity ent = paramType.Parent;
                            var tableOperation = Table.GetAddSourceOperation(ent);
                            if (tableOperation != null)
                            {
                                var attrNameWithAlias = Table.PrefixWithAlias(tableOperation, ent.GetLabel().Name);
                                var attrNameValue = GetAttributeValueFromPreviewData(condition.Parent, attrNameWithAlias);
                                if (attrNameValue != null)
                                {
                                    foreach (var record in ent.GetStaticRecords())
                                    {
                                        // Single throws when the record has no value, or more than
                                        // one value, for the label attribute. That lands in the
                                        // catch below, and the parameter is left without a test
                                        // value.
                                        var staticRecord = record.GetAttributeValues().Single(v => v.GetAttribute() == ent.GetLabel()) as AbstractStaticRecordAttributeValue;
                                        if (staticRecord != null && staticRecord.Value.GetText() == attrNameValue)
                                        {
                                            testValue = record.GetNameUsedInReference(this);
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // This falls back to the raw value of the compared column from the first
                        // preview row.
                        if (testValue == null)
                        {
                            // No need to canonicalize, the name are already canonocalized
                            testValue = GetAttributeValueFromPreviewData(condition.Parent, genexCanonicalText);
                        }

                        if (testValue != null)
                        {
                            // FixLiteral adapts the preview text to the parameter's type before it
                            // is stored.
                            param.SetTestValue(param.FixLiteral(testValue));
                        }
                    }
                }
                catch (Exception e)
                {
                    this.GetGeneralLogger().LogException(e);
                    // we can safely omit that the exception has occured since it may only break the automated generation of 
                    // test values for the new parameter...
                }
            }

            public bool ReturnsSingleChild()
            {
                // An explicit MaxRecords of 1 always means at most one row.
                if (MaxRecords.AsIntegerLiteral() == 1)
                {
                    return true;
                }

                var rootOperation = Table?.RootOperation;
                if (rootOperation == null)
                {
                    return false;
                }

                var groupByOperation = rootOperation.TryGetLocalScopeGroupByOperation();
                // An aggregation with aggregate columns but no group-by attributes collapses to
                // exactly one row, for example Count over a whole entity.
                if (groupByOperation != null && groupByOperation.GroupByAttributes.IsEmpty()
                    && groupByOperation.AggregateAttributes.Any())
                {
                    return true;
                }

                if (Table.MasterSource == null)
                {
                    return false;
                }

                var masterEntity = Table.MasterSource.Source as AbstractEntity;
                if (masterEntity == null)
                {
                    return false;
                }

                // Only unique indexes on exactly one attribute are used. An equality on one column
                // of a composite index does not identify a single row.
                var uniqueAttributes = 
                    from index in masterEntity.GetEntityIndices()
                    where index.Unique && index.GetIndexAttributes().IsSingle()
                    select index.GetIndexAttributes().Single().GetAttribute();

                bool isSingleton = false;
                foreach (var tableOperation in Table.TableOperations)
                {
                    var combineOp = tableOperation as DataSetOperations.CombineSources;
                    if (combineOp != null)
                    {
                        IEnumerable<ParsedExpression> conditions =
                            from filter in combineOp.Filters
                            select filter.Condition into expr
                            where expr is ParsedExpression
                            select (ParsedExpression)expr;

                        // One equality filter on the master entity's identifier, or on a
                        // single-column unique attribute, makes the result a candidate singleton.
                        foreach (var expr in conditions)
                        {
                            if (ExpressionIsSingleIdentifierFilter(expr, masterEntity, uniqueAttributes))
                            {
                                isSingleton = true;
                                break;
                            }
                        }

                        if (isSingleton)
                        {
                            IEnumerable<ParsedExpression> joinConditions = 
                                from @join in combineOp.Joins
                                select @join.Condition into expr
                                where expr is ParsedExpression
                                select (ParsedExpression)expr;

                            // Joins are checked only after a singleton filter has been found.
                            // Invalid join conditions are skipped.
                            foreach (var expr in joinConditions)
                            {
                                if (!expr.IsValid)
                                {
                                    continue;
                                }

                                // A join that compares a non-identifier attribute of another
                                // entity can match several rows per master row, so the result is
                                // no longer single. Joins that use only identifiers or master
                                // attributes keep it single.
                                if (expr.ReferedObjects.OfType<AbstractEntityAttribute>()
                                    .Any(obj => obj.GetParent() != masterEntity && obj != obj.GetParent().GetIdentifier()))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                return isSingleton;
            }

            private static bool ExpressionIsSingleIdentifierFilter(ParsedExpression expr, AbstractEntity entity, IEnumerable<AbstractEntityAttribute> entityUniqueAttributes)
            {
                var binaryOp = expr.RootExpressionElement as BinaryOperation;
                // Only the Equal operator identifies a row. Comparisons such as greater-than can
                // match many rows.
                if (binaryOp != null && binaryOp.Operator.Equals(BinaryOperator.Eq))
                {
                    if (IsUniqueIdentifier(binaryOp.LeftSide, entity, entityUniqueAttributes) 
                        || IsUniqueIdentifier(binaryOp.RightSide, entity, entityUniqueAttributes))
                    {
                        return true;
                    }
                }
                return false;
            }

            private static bool IsUniqueIdentifier(ExpressionElement expr, AbstractEntity entity, IEnumerable<AbstractEntityAttribute> masterEntityUniqueAttributes)
            {
                var attribute = expr.TryGetAttribute();
                // The element must be a plain compound identifier. An attribute wrapped in a
                // function or an arithmetic expression does not count.
                return expr is CompoundIdentifier
                    && (attribute == entity.GetIdentifier()
                        || masterEntityUniqueAttributes.Any(attr => attr == attribute));
            }

            private string GetAttributeValueFromPreviewData(ITableOperation operation, string attrName)
            {
                QueryResult queryResult = operation.PreviewData;
                if (queryResult == null)
                {
                    return null;
                }
                // With no rows there is nothing to suggest, so null is returned and the caller
                // leaves the test value unset.
                if (queryResult.RowCount == 0)
                {
                    return null;
                }

                // Column names are matched exactly, so the caller must pass the same canonical,
                // alias-prefixed text the preview uses.
                int columnIdx = queryResult.GetColumnNames().IndexOf(name => name == attrName);
                if (columnIdx == -1)
                {
                    return null;
                }

                // Only the first row is used as the sample value.
                return queryResult.Rows[0][columnIdx];
            }

            /// <summary>
            /// Don't allow the devs to use delete or create a new record from the data set of the widget.
            /// </summary>
            public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                if (base.ExcludeFromScope(context, propertyInEdition))
                {
                    return true;
                }

                // Inside itself the data set is out of scope, except within its OnAfterFetch
                // handler. There the fetched result is available.
                return context != null
                    && context.FindParentOrSelf<AbstractDataSet>() == this
                    && context.FindParentOrSelf<NREvents.OnAfterFetch>() == null;
            }

            private bool IsFilterByAttribute(Filter filter, out AbstractEntityAttribute attr)
            {
                attr = null;

                var compiledExpr = filter.Condition as ParsedExpression;
                if (compiledExpr == null)
                {
                    return false;
                }

                var binaryOp = compiledExpr.RootExpressionElement as BinaryOperation;
                if (binaryOp == null)
                {
                    return false;
                }

                ExpressionElement side;
                // The entity attribute is taken from the side opposite the implicit parameter.
                // When neither side holds a parameter, the filter does not rename the data set.
                if (binaryOp.LeftSide.ImplicitParameter != null)
                {
                    side = binaryOp.RightSide;
                }
                else if (binaryOp.RightSide.ImplicitParameter != null)
                {
                    side = binaryOp.LeftSide;
                }
                else
                {
                    return false;
                }

                attr = side.TryGetAttribute() as AbstractEntityAttribute;
                return attr != null;
            }

            internal void OnFilterConditionChanged(Filter filter)
            {
                // No renaming happens while the module is being upgraded.
                if (OwnerESpace.IsUpgrading)
                {
                    return;
                }

                if (this.IsFilterByAttribute(filter, out var attr))
                {
                    AbstractEntity parentEntity = (AbstractEntity) attr.ParentRecord;
                    // Renaming happens only while the name is the default or still the plural
                    // "Get" name for that entity. A user-chosen name is left alone.
                    if (HasDefaultName() || Name == "Get" + parentEntity.GetPrettyNamePlural())
                    {
                        // Filtering by the identifier yields a singular name, for example
                        // GetOrderById. Any other attribute yields a plural name, for example
                        // GetOrdersByStatus.
                        if (attr == parentEntity.GetIdentifier())
                        {
                            SetName("Get" + parentEntity.GetPrettyName() + "By" +
                                    parentEntity.GetIdentifier().Name.ToPascalCase());
                        }
                        else
                        {
                            SetName("Get" + parentEntity.GetPrettyNamePlural() + "By" +
                                    attr.Name.ToPascalCase());
                        }
                    }
                }
            }

            #endregion
        }
    }
    #endregion
}
