/*
 * Extension methods over the model, mostly about testable actions and test cases. Callers and
 * callees are walked through execute actions to compute which user actions and test cases depend
 * on an action and which testable actions a flow depends on. When an execute action is added or
 * removed, the cached sets on both sides of that edge are invalidated so they get recalculated.
 * Other helpers clone top-level elements into another eSpace as references and refresh references,
 * name widgets and event handlers, read style classes, classify type kinds, and walk entity
 * extension chains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Clone;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.TestFlows;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{

    public static partial class ModelExtensions
    {

        /// <summary>
        /// Flattens the input parameters in their declared order. A parameter whose type is a
        /// constant database type stands for its own test value. Any other parameter yields its
        /// test attribute values, sorted by the global key of each attribute's parent, then by
        /// index, then by attribute. For example, values at indexes 1 and 0 under the same parent
        /// come out as index 0 first.
        /// </summary>
        public static IEnumerable<IObjectWithTestValue> GetTestValueOwnersInCompilerOrder(this ITestableObject testableObject)
        {
            return testableObject.InputParameters.SelectMany(parameter => {
                // A parameter with no type skips this branch and contributes its test attribute
                // values.
                if (parameter.Type != null && parameter.Type.IsConstantDbType()) {
                    return parameter.ToEnumerable<IObjectWithTestValue>(); // test value of constant db input parameters - return parameter itself
                }
                // test values of test variables - iterate
                return parameter.TestAttributeValues.OrderBy(av => av.Attribute.GetParent().GetGlobalObjectKey()).ThenBy(av => av.Index).ThenBy(av => av.Attribute).Cast<IObjectWithTestValue>();
            });
        }



        public static AbstractType GetRequiredType(this IObjectWithTestValue obj)
        {
            // Required types are asked for the test value property, so the owner's own expression
            // rules decide the type.
            RequiredTypes requiredTypes = obj.AsAbstractObject.GetRequiredExpressionTypes((IExpressionPropertyDescriptor)obj.TestValuePropertyDescriptor);
            // Null is returned when there is no single required type, for example when several
            // types would be accepted.
            return requiredTypes.SingleType == null ? null : requiredTypes.SingleType.Type;
        }

        /// <summary>
        /// Only execute actions create call edges, so any other kind of referer leaves every cached
        /// set untouched.
        /// </summary>
        internal static void OnAfterRefererAddedToOrRemovedFromTestableAction(this ITestableAction testableAction, IReferer referer)
        {
            AbstractExecuteAction executeAction = referer as AbstractExecuteAction;
            if (executeAction == null) {
                return;
            }
            // The container of the execute action decides which caches are affected: a user action
            // or a test case.
            AbstractUserAction parentingUserAction = executeAction.Parent as AbstractUserAction;
            if (parentingUserAction != null) {
                // The executeAction is being contained by a user action, so the TestableAction hash and the actionFlow
                // TestableAction dependencies down the ExecuteAction's parent action flow might change
                testableAction.InvalidateDependentUserActions();
                // The parent flow gains or loses a callee, so its cached set of testable action
                // dependencies is stale.
                parentingUserAction.InvalidateTestableActionDependencies();

                // If the called action is itself a user action, everything it reaches transitively
                // now has a different set of callers. The test cases that depend on it also reach
                // a different closure.
                AbstractUserAction actionFlow = testableAction as AbstractUserAction;
                if (actionFlow != null) {
                    foreach (ITestableAction testableAct in actionFlow.GetTestableActionDependencies()) {
                        testableAct.InvalidateDependentUserActions();
                    }
                    foreach (AbstractTestCase testCase in actionFlow.GetDependentTestCases()) {
                        testCase.InvalidateTestableActionDependencies();
                    }
                }
            }
            else {
                // this can only happen if we are adding references in unit tests, because in those cases we are
                // dealing with TestOnly elements that might not be contained inside the correct container
                AbstractTestCase parentingTestCase = executeAction.Parent as AbstractTestCase;
                // For a test case container, only the test-case-side caches need invalidating,
                // because test cases are not callers of other user actions.
                if (parentingTestCase != null) {
                    // The executeAction is being contained by a testcase, so the TestableAction hash and the testcase
                    // TestableAction dependencies might change
                    testableAction.InvalidateDependentTestCases();
                    parentingTestCase.InvalidateTestableActionDependencies();

                    AbstractUserAction actionFlow = testableAction as AbstractUserAction;
                    if (actionFlow != null) {
                        foreach (ITestableAction testableAct in actionFlow.GetTestableActionDependencies()) {
                            testableAct.InvalidateDependentTestCases();
                        }
                    }
                }
            }
        }

        internal static void OnAfterTestableActionHashInvalidation(this ITestableAction testableAction, HashType invalidatedHashes)
        {
            // A change to an action's hash changes the compiled closure of every test case that
            // depends on it.
            foreach (AbstractTestCase testCase in testableAction.GetDependentTestCases()) {
                testCase.InvalidateTransitiveClosureCompilationHash();
            }
        }

        /// <summary>
        /// Walks callers depth-first. For each execute action that refers to the current action,
        /// the user action containing it becomes a dependent and is walked in turn. HashSet.Add
        /// returning false stops cycles, and the starting action is never added to its own set.
        /// Example: if B calls A, and both C and A call B, the result for A is {B, C}.
        /// </summary>
        internal static IEnumerable<AbstractUserAction> CalculateDependentUserActions(this ITestableAction testableAction)
        {
            HashSet<AbstractUserAction> dependents = new HashSet<AbstractUserAction>();
            Stack<ITestableAction> stack = new Stack<ITestableAction>();
            stack.Push(testableAction);
            while (!stack.IsEmpty()) {
                ITestableAction currTestableAction = stack.Pop();
                // Only execute actions directly inside a user action count. An execute action
                // inside a test case is collected by CalculateDependentTestCases instead.
                foreach (AbstractExecuteAction executeAction in currTestableAction.AsAbstractObject.ReferersOfType<AbstractExecuteAction>()) {
                    AbstractUserAction userAction = executeAction.Parent as AbstractUserAction;
                    if (userAction != null && userAction != testableAction && dependents.Add(userAction)) {
                        stack.Push(userAction);
                    }
                }
            }
            return dependents;
        }

        /// <summary>
        /// Walks callees depth-first. Every testable action called from the flow is a dependency,
        /// and called user actions are expanded further. Example: flow F calls U, and U calls V; if
        /// both are testable the result is {U, V}.
        /// </summary>
        internal static IEnumerable<ITestableAction> CalculateTestableActionDependencies(this AbstractActionFlow actionFlow)
        {
            HashSet<ITestableAction> dependencies = new HashSet<ITestableAction>();
            Stack<AbstractActionFlow> actionFlowsStack = new Stack<AbstractActionFlow>();
            actionFlowsStack.Push(actionFlow);
            while (!actionFlowsStack.IsEmpty()) {
                // Only direct children are scanned here. Nested calls are reached by pushing the
                // called user action onto the stack.
                foreach(AbstractExecuteAction executeAction in GetDirectChildrenOfType<AbstractExecuteAction>(actionFlowsStack.Pop())) {
                    ITestableAction testableAction = executeAction.Action as ITestableAction;
                    if (testableAction != null && dependencies.Add(testableAction)) {
                        AbstractUserAction dependentUserAction = testableAction as AbstractUserAction;
                        if (dependentUserAction != null) {
                            actionFlowsStack.Push(dependentUserAction);
                        }
                    }
                }
            }

            // If the actions flow is a test case, finish by cleaning the dependency test actions from the set and adding their actions
            if (actionFlow is AbstractTestCase) {
                // ToArray takes a snapshot because the set is changed inside the loop.
                foreach (ITestableAction dependency in dependencies.ToArray()) {
                    IEnumerable<TestStub> testStubDependents = dependency.AsAbstractObject.ReferersOfType<TestStub>();
                    if (!testStubDependents.IsEmpty()) {
                        // The debug checks expect the removal to find the dependency and each stub
                        // to be new to the set.
                        DebugExtensions.AndCheckResult(dependencies.Remove(dependency));
                        foreach (TestStub testStub in testStubDependents) {
                            DebugExtensions.AndCheckResult(dependencies.Add(testStub));
                        }
                    }
                }
            }

            return dependencies;
        }

        internal static IEnumerable<AbstractTestCase> CalculateDependentTestCases(this ITestableAction testableAction)
        {
            // A stub has the same dependent test cases as the action it stubs. A stub with no
            // action has none.
            TestStub testStub = testableAction as TestStub;
            if (testStub != null) {
                return testStub.Action != null ? testStub.Action.GetDependentTestCases() : Enumerable.Empty<AbstractTestCase>();
            }

            HashSet<AbstractTestCase> dependents = new HashSet<AbstractTestCase>();
            // Test cases that call the action itself, or call any user action that reaches it, are
            // all dependents.
            foreach (ITestableAction testableAct in testableAction.GetDependentUserActions().Cast<ITestableAction>().Concat(testableAction)) {
                foreach (AbstractExecuteAction executeAction in testableAct.AsAbstractObject.ReferersOfType<AbstractExecuteAction>()) {
                    AbstractTestCase testCase = executeAction.Parent as AbstractTestCase;
                    if (testCase != null) {
                        dependents.Add(testCase);
                    }
                }
            }
            return dependents;
        }

        /// <summary>
        /// An entity identifier typed attribute defers to the identifier of the referenced entity,
        /// so the check follows the reference chain.
        /// </summary>
        public static bool MayBeAutoNumber(this AbstractAttribute attr)
        {
            EntityIdentifierType eidAttrType = attr.AttributeType as EntityIdentifierType;
            if (eidAttrType != null) {
                return eidAttrType.Parent.GetIdentifier().MayBeAutoNumber();
            }
            AbstractEntityAttribute attribute = attr as AbstractEntityAttribute;
            // Any other entity attribute qualifies if it is auto-number, holds the tenant id, or
            // belongs to an entity that is not user visible. Non-entity attributes never qualify.
            return attribute != null && (attribute.GetIsAutoNumber() || attribute.IsTenantIdAttribute || !attribute.GetParent().IsUserVisible );
        }

        public static string GetNullIdentifier(this AbstractEntity entity)
        {
            // Only an identifier of the eSpace's Text type gets the text form; every other
            // identifier type gets NullIdentifier().
            if (entity.GetIdentifier().AttributeType != BasicTypes.GetTextType(entity.OwnerESpace)) {
                return "NullIdentifier()";
            }
            return "NullTextIdentifier()";
        }

        public static TranslationBehavior GetTranslationBehavior(this AbstractObject obj, TextResource textResource, string name)
        {
            // Without a text resource there is no stored behavior, so the object's default for
            // that name applies.
            if (textResource == null) {
                return obj.GetDefaultTranslationBehavior(name);
            }

            return textResource.TranslationBehavior;
        }

        /// <summary>
        /// Returns the clone cast to the element's own type.
        /// </summary>
        public static ReferenceOrReferenceableElementType CloneToAnotherESpace<ReferenceOrReferenceableElementType>(this ReferenceOrReferenceableElementType element, ESpace targetESpace)
            where ReferenceOrReferenceableElementType : IObject
        {
            return InnerCloneToAnotherESpace<ReferenceOrReferenceableElementType>(element, targetESpace);
        }

        /// <summary>
        /// Same clone as above, but the caller chooses the result type, so a referenceable element
        /// can come back as the reference type created for it.
        /// </summary>
        public static ReferenceElementType AddAsReferenceToAnotherESpace<ReferenceElementType>(this IObject element, ESpace targetESpace)
            where ReferenceElementType : IObject
        {
            return InnerCloneToAnotherESpace<ReferenceElementType>(element, targetESpace);
        }

        private static TargetType InnerCloneToAnotherESpace<TargetType>(this IObject element, ESpace targetESpace) where TargetType : IObject
        {
            // The preconditions are a non-null element, a target other than the Service Center
            // eSpace, a target different from the element's own eSpace, and a top-level reference
            // or referenceable element.
            DebugExtensions.MustBeSet(element);
            DebugExtensions.MustNotBeEqualTo(targetESpace.Key, Constants.ServiceCenterESpaceKey);
            ESpace originESpace = element.AsAbstractObject.OwnerESpace;
            DebugExtensions.MustNotBe(originESpace, targetESpace);
            DebugExtensions.MustBeTrue(element is ITopLevelReferenceElement || element is ITopLevelReferenceableElement);
            IImportTarget importTarget;
            // Places the clone under the deepest parent, found through the element's global
            // compound key, that is compatible in both eSpaces.
            IImportTarget targetParent = GlobalCompoundKey.Create(element.AsAbstractObject).GetDeepestCompatibleParent(originESpace, targetESpace);
            // When no such parent exists, the eSpace import target restricted to references is
            // used instead.
            importTarget = targetParent ?? targetESpace.GetImportTargetRestrictedToReferences();
            // The cast goes through object so that any clone type can be cast to TargetType. It
            // throws InvalidCastException if the clone is not a TargetType.
            return (TargetType)(object)ObjectCloner.CloneObject(element.AsAbstractObject, importTarget).AndCheckNotNull();
        }

        public static bool HasAsserts(this IObjectWithDescription objWithDescription)
        {
            string fullDescription = objWithDescription.CompleteDescription;
            // The match is case-sensitive and needs the trailing space, with nothing before the
            // marker. A description such as " #assert x" with a leading space does not count.
            return !StringUtils.IsEmpty(fullDescription) && fullDescription.StartsWith("#assert ");
        }

        public static bool TryCreateReference<Type>(ESpace refererOwnerESpace, Action<Type> setter, Type referedObject, bool testOnly)
            where Type : class, IObject
        {
            return ImportExtensions.TryCreateReference(refererOwnerESpace, setter, referedObject, testOnly);
        }

        public static ITopLevelReferenceElement TryRefreshReferenceInConsumer(this ITopLevelReferenceableElement producer, ESpace consumerESpace)
        {
            // The consumer is found in the consumer eSpace under the producer's global compound
            // key. Null is returned, and nothing is refreshed, when no consumer exists.
            ITopLevelReferenceElement consumer = (ITopLevelReferenceElement)GlobalCompoundKey.Create(producer.AsAbstractObject).TryGetObject(consumerESpace);
            if (consumer != null) {
                producer.RefreshReferenceInConsumer(consumer);
            }
            return consumer;
        }

        public static void RefreshReferenceInConsumer(this ITopLevelReferenceableElement producer, ITopLevelReferenceElement oldConsumer)
        {
            // The last argument passes false when the consumer is hidden and true otherwise.
            System.Action refresh = () => oldConsumer.RefreshReference(producer.AsAbstractObject, false, !oldConsumer.Hidden);
            if (producer.AsAbstractObject.OwnerESpace.IsUnregisteredESpace()) {
                // No need to ignore healed objects while refreshing references in unregistered eSpaces,
                // because they don't participate in the undo process. Besides, the object key aggregators are already unreliable
                refresh();
                return;
            }
            // In registered eSpaces, the refresh runs inside the undo manager's scope for ignoring
            // healed objects, using the aggregator of the consumer's eSpace.
            UndoManager.IgnoreHealedObjectsIn(Runtime.Instance.GetAggregator(oldConsumer.AsAbstractObject.OwnerESpace), refresh);
        }

        public static bool IsNotifyWidget(this IExecuteActionTarget target)
        {
            // In the Service Center eSpace, only the two deprecated fixed-key user actions count.
            // Everywhere else, the flag on the reference action is used.
            if(target.AsAbstractObject.OwnerESpace.IsServiceCenter)
            {
                Flows.AbstractUserAction action = target as Flows.AbstractUserAction;
                return action != null && action.Key.IsOneOf(BridaNia.Model.Implementation.FixedKeys.Deprecated_NotifyWidget, BridaNia.Model.Implementation.FixedKeys.Deprecated_Notify);
            }
            AbstractReferenceAction nrAction = target as AbstractReferenceAction;
            return nrAction != null && nrAction.IsNotifyWidget;
        }

        /// <summary>
        /// Tries sources in order and the first one that applies wins. An Ajax event gives "On" +
        /// widget name + event name, so widget "Search" with event "OnChange" gives
        /// "OnSearchChange". A button uses its preview text, lowercased and then Pascal-cased. A
        /// widget whose child comes back as a Text uses that text's value. Otherwise the result is
        /// null.
        /// </summary>
        public static string GetNameBasedOnWidget(this AbstractWebWidget widget, AbstractBuiltinWebWidgetEvent widgetEvent)
        {
            WebWidgetEvents.AbstractAjaxEvent ajaxEvent = widgetEvent as WebWidgetEvents.AbstractAjaxEvent;
            if (ajaxEvent != null) {
                return widget.GetDefaultNameForEventHandler(ajaxEvent.DisplayName);
            }

            WebWidgets.Button button = widget as WebWidgets.Button;
            if (button != null) {
                return button.GetPreview().ToLower().ToPascalCase();
            }

            // FirstIfSingleOrDefault picks the child that is checked for being a Text.
            WebWidgets.Text childText = widget.GetChildWidgets().FirstIfSingleOrDefault() as WebWidgets.Text;
            if (childText != null) {
                return childText.Value;
            }

            return null;
        }

        public static string GetNameBasedOnNRWidget(this AbstractWebWidget widget, AbstractObject widgetEvent, bool forNewScreen = false)
        {
            NRWebWidgetEvents.EventHandler eventHandler = widgetEvent as NRWebWidgetEvents.EventHandler;
            if (eventHandler != null) {
                // When the event is an event handler, the widget is expected to be a custom
                // widget; the custom widget's descriptor decides the name.
                return (widget as NRWebWidgets.CustomWidget).CustomWidgetDescriptor.GetDefaultNameForEventHandler(widget as ServiceStudio.PluginAPI.Model.UI.ICustomWidget, eventHandler.Event, forNewScreen);
            }

            return null;
        }

        public static string[] GetWidgetStyleClasses(this AbstractWidget widget)
        {
            PropertyDescriptor styleProperty = widget.GetStyleProperty();
            // A style given by a non-literal expression cannot be split into known classes, so it
            // yields an empty array.
            if (widget.StyleClassesIsTextLiteralOrEmpty()) {
                return StyleClassesAsArray(styleProperty.GetStringRepresentation(widget, styleProperty.GetValue(widget), false));
            }
            return new string[] { };
        }

        /// <summary>
        /// A null representation becomes empty. The text is trimmed, its surrounding quotes are
        /// removed, and it is split on spaces with empty pieces dropped. For example, "\"btn
        /// btn-primary\"" becomes ["btn", "btn-primary"].
        /// </summary>
        private static string[] StyleClassesAsArray(string representation)
        {
            return (representation ?? string.Empty).Trim().WithoutSurroundingQuotes().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static bool StyleClassesIsTextLiteralOrEmpty(this AbstractWidget widget)
        {
            PropertyDescriptor styleProperty = widget.GetStyleProperty();
            // A widget without a style property is treated as having no literal classes.
            if (styleProperty is null) {
                return false;
            }

            // An expression property passes when its value is not an expression (for example null)
            // or is a text literal. A property that is not an expression always passes.
            return styleProperty.IsExpressionDescriptor ? (!(styleProperty.GetValue(widget) is AbstractExpression expr) || expr.IsTextLiteral()) : true;
        }

        public static bool CanBeRefreshed(this ITopLevelReferenceableElement referenceableElement)
        {
            // Both conditions are required: the element must need a signature and must be
            // referenceable.
            return referenceableElement.NeedsSignature() && referenceableElement.CanBeReferenced();
        }

        public static bool IsAjaxRefreshed(this IAjaxRefreshTarget ajaxRefreshTarget)
        {
            if (ajaxRefreshTarget.AsAbstractObject.ReferersOfType<AjaxRefresh>().Any()) {
                return true;
            }
            IRecordListCompositeWidget list = ajaxRefreshTarget as IRecordListCompositeWidget;
            // A record list is also refreshed when some expression referring to it is an argument
            // of an execute action that IsAjaxRefreshFor reports as refreshing that list.
            return list != null && list.AsAbstractObject.ReferersOfType<AbstractExpression>().Select(expr => expr.GetParent()).OfType<Argument>().Select(arg => arg.GetParent()).OfType<ExecuteAction>().Any(e => e.IsAjaxRefreshFor(list));
        }

        public static bool HasPlaceholdersNamed(this IWebBlock layoutWebBlock, params string[] requiredPlaceholders)
        {
            // Look for the names of the layout placeholders in advance to save some queries to the database
            HashSet<string> placeholderNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // The names are compared ignoring case. An empty list of required names always returns
            // true.
            placeholderNames.AddRange(layoutWebBlock.Placeholders.Select(placeholder => placeholder.AsAbstractObject.Name));

            return requiredPlaceholders.All(requiredPlaceholder => placeholderNames.Contains(requiredPlaceholder));
        }

        public static bool IsChoiceStructure(this WebReferenceStructure structure)
        {
            // The namespace must match exactly, including case.
            return structure.OriginalNamespace == "_SS_choice_structures";
        }

        public static Nodes.WebExternalSite GetExternalSite(this ESpace eSpace)
        {
            // Sites qualify when named ExternalURL (case-insensitive), with an empty fixed URL and
            // exactly one input parameter named URL. FirstIfSingleOrDefault picks among them.
            return eSpace.GetAllChildrenOfType<Nodes.WebExternalSite>()
                .FirstIfSingleOrDefault(externalSite =>
                    externalSite.Name.EqualsIgnoreCase("ExternalURL") &&
                    externalSite.FixedURL.IsEmpty() &&
                    externalSite.InputParameters.IsSingle() &&
                    externalSite.InputParameters.Single().Name.EqualsIgnoreCase("URL"));
        }

        public static bool IsText(this AbstractType type)
        {
            // A null type returns false instead of throwing; the same holds for the two checks
            // below.
            return type != null && type.UnderlyingType.IsText();
        }

        public static bool IsDecimal(this AbstractType type)
        {
            return type != null && type.UnderlyingType.IsOneOf(TypeKind.Decimal, TypeKind.Currency);
        }

        public static bool IsIntegerOrLong(this AbstractType type)
        {
            return type != null && type.UnderlyingType.IsIntegerOrLong();
        }

        /// <summary>Whether the type is a reference to an entity (an entity identifier type).</summary>
        public static bool IsEntityReference(this AbstractType type)
        {
            // Any type implementing IEntityReferenceType counts, whatever its underlying kind.
            return type is IEntityReferenceType;
        }

        public static bool IsIntegerOrLong(this TypeKind obj)
        {
            return obj.IsOneOf(TypeKind.Integer, TypeKind.LongInteger);
        }

        public static bool IsText(this TypeKind obj)
        {
            return obj == TypeKind.Text;
        }

        /// <summary>
        /// Whether the kind is that of a constant database type (the basic types without Binary Data
        /// and Object, and the identifiers): a value that a database column or a constant holds.
        /// </summary>
        public static bool IsConstantDbType(this TypeKind obj)
        {
            // Unlike IsBasicType, this list includes the entity identifier and entity reference
            // kinds, and leaves out BinaryData and Object.
            return obj.IsOneOf(TypeKind.Text, TypeKind.Integer, TypeKind.LongInteger, TypeKind.Decimal, TypeKind.Currency, TypeKind.Boolean,
                TypeKind.Date, TypeKind.Time, TypeKind.DateTime, TypeKind.PhoneNumber, TypeKind.Email,
                TypeKind.Identifier, TypeKind.EntityIdentifier, TypeKind.TextIdentifier, TypeKind.IntegerIdentifier, TypeKind.LongIntegerIdentifier,
                TypeKind.TextEntityIdentifier, TypeKind.LongIntegerEntityIdentifier, TypeKind.EntityReference, TypeKind.EntityReferenceText,
                TypeKind.EntityReferenceLongInteger, TypeKind.TextEntityReference, TypeKind.LongIntegerEntityReference, TypeKind.LongIntegerReference);
        }

        /// <summary>
        /// Whether the kind is that of a basic type of the language (the eSpace has one basic type for it).
        /// </summary>
        public static bool IsBasicType(this TypeKind obj)
        {
            // Includes BinaryData and Object. Entity identifiers and entity references are not
            // basic types here.
            return obj.IsOneOf(TypeKind.Text, TypeKind.Integer, TypeKind.LongInteger, TypeKind.Decimal, TypeKind.Currency, TypeKind.Boolean,
                TypeKind.Date, TypeKind.Time, TypeKind.DateTime, TypeKind.PhoneNumber, TypeKind.Email, TypeKind.BinaryData,
                TypeKind.Identifier, TypeKind.TextIdentifier, TypeKind.LongIntegerIdentifier, TypeKind.Object);
        }

        public static void InvalidateDependentExpressionPreviews(this AbstractObject obj)
        {
            // Only loaded referers are visited, so expressions that are not loaded are not
            // reached.
            IEnumerable<ParsedExpression> dependentExpressions = obj.LoadedReferersOfType<ParsedExpression>();

            AbstractNamedRecord func = obj as AbstractNamedRecord;
            if (func != null) {
                // For a named record, expressions that refer to the attributes of anonymous
                // structures built on it are also affected.
                dependentExpressions = dependentExpressions.Concat(func.LoadedReferersOfType<AnonymousStructureAttribute>().SelectMany(f => f.LoadedReferersOfType<ParsedExpression>()));
            }

            // The widget is the expression's parent, or the grandparent when the parent is a
            // custom property. Each widget found gets a new preview generation.
            foreach (AbstractWidget widget in dependentExpressions.Select(expr => expr.GetParent()).Select(p => p != null && p is ICustomProperty ? p.GetParent() : p).OfType<AbstractWidget>()) {
                widget.IncreasePreviewGeneration(ContentObjectChangeType.Self);
            }
        }

        /** If this entity extends another entity, returns that entity. Otherwise, returns null. **/
        public static AbstractEntity TryGetExtendedEntity(this AbstractEntity possibleExtensionEntity)
        {
            // An entity with no identifier, or whose identifier does not point to a user-visible
            // entity, extends nothing.
            EntityIdentifierType idAttrType = possibleExtensionEntity.GetIdentifier()?.AttributeType as EntityIdentifierType;
            if (idAttrType == null || !idAttrType.Parent.IsUserVisible) {
                return null;
            }

            AbstractEntity extendedEntity = idAttrType.Parent;
            // An extension must share the client or server nature of the entity it extends;
            // otherwise null is returned.
            return possibleExtensionEntity.IsClientEntity == extendedEntity.IsClientEntity ? extendedEntity : null;
        }

        /** Returns the entity and all its extended entities, traversing bottom-up */
        public static IEnumerable<AbstractEntity> GetSelfAndAllExtendedEntities(this AbstractEntity entity, HashSet<BridaNia.ObjectKeys.ObjectKey> visitedEntities = null)
        {
            // The visited keys stop cycles: if A extends B and B extends A, the result is A, B. A
            // set passed in by the caller also skips entities already seen elsewhere.
            visitedEntities = visitedEntities ?? new HashSet<BridaNia.ObjectKeys.ObjectKey>();
            while (entity != null && visitedEntities.Add(entity.Key))
            {
                yield return entity;

                entity = entity.TryGetExtendedEntity();
            }
        }

        /** Returns the first attribute, going from the deepest extended entity to the extension, that is either an OrderBy Or a Label */
        public static AbstractEntityAttribute GetDefaultOrderByAttribute(this IEnumerable<AbstractEntity> selfAndExtendedEntities)
        {
            // Reverse starts from the deepest extended entity. Each entity offers its order-by
            // attribute, or else its label or first small text attribute, and the first non-null
            // one wins. Example: for extension E over base B where B offers nothing, E's attribute
            // is used.
            return selfAndExtendedEntities
                .Reverse()
                .Select(ent => new {
                    ent,
                    attr = ent.GetOrderBy() ?? ent.GetLabelOrFirstSmallTextAttribute()
                })
                .Where(a => a.attr != null)
                .Select(a => a.attr)
                .FirstOrDefault();
        }

        public static bool IsBeingUpgradedToNonHidden(this ITopLevelReferenceElement element)
        {
            // Only an explicit pending false counts. A null or true pending status returns false.
            return element.PendingHiddenStatus == false;
        }

        public static bool TopLevelReferenceableDependenciesAreValid(ITopLevelReferenceableElement referenceableElement)
        {
            return referenceableElement.TopLevelReferenceableDependenciesAreValid();
        }

        public static bool BelongsTo(this GlobalObjectKey key, ESpace eSpace)
        {
            // A null key returns false.
            return key != null && key.OwnerKey == eSpace.Key;
        }

        public static string GetEventNameWithoutPrefixForEventHandlers(string eventName)
        {
            // The prefix check is case-sensitive: "OnClick" becomes "Click", while "onClick" and
            // "Click" stay unchanged.
            return eventName.StartsWith("On") ? eventName.LeftCut("On".Length) : eventName;
        }

        /// <summary>
        /// Names an object just created to fill a property of owner after that owner: the owner's
        /// name followed by the property's name, or the owner's name alone when no property is
        /// given. Objects that already carry a name of their own, or that cannot be renamed, keep
        /// their name.
        /// </summary>
        public static void SetNameBasedOnPropertyOwner(this AbstractObject obj, AbstractObject owner, PropertyDescriptor property = null)
        {
            // Nothing happens without an owner, for objects that cannot be renamed, or for objects
            // whose name is not the default one.
            if (owner == null || !(obj is IObjectWithWritableName writableName) || !obj.HasDefaultName())
            {
                return;
            }
            // Example: owner "Customer" and property "List" give "CustomerList". An empty result
            // leaves the name unchanged.
            string name = owner.Name + (property?.Name ?? string.Empty);
            if (!StringUtils.IsEmpty(name))
            {
                writableName.SetName(name);
            }
        }

        public static string GetDefaultNameForEventHandler(this AbstractWebWidget widget, string eventName)
        {
            // Example: widget "Save" with event "OnClick" gives "OnSaveClick". Without the prefix
            // cut the name would read "OnSaveOnClick".
            return "On" + widget.Name + GetEventNameWithoutPrefixForEventHandlers(eventName);
        }

        /// <summary>
        /// Verifies if the first parameter belongs to an older version of the library than the second
        /// </summary>
        public static bool IsOlder(this JQueryVersion jQueryVersion1, JQueryVersion jQueryVersion2)
        {
            // Latest on either side returns false. Otherwise, the version with the larger
            // underlying value counts as the older one.
            return jQueryVersion1 != JQueryVersion.Latest && jQueryVersion2 != JQueryVersion.Latest && (int)jQueryVersion1 > (int)jQueryVersion2;
        }

        /// <summary>
        /// Gets the first entity among the named records that are used by the type. The types that use named records are lists and anonymous structures.
        /// </summary>
        public static AbstractEntity GetMasterEntity(this AbstractType type)
        {
            // Returns null when none of the named records in use is an entity.
            return type.GetNamedRecordsInUse().OfType<AbstractEntity>().FirstOrDefault();
        }

        public static IEnumerable<AbstractNamedRecord> GetNamedRecordsInUse(this AbstractType type)
        {
            // Anonymous structures, lists and named records each list their own records in use.
            // Any other type uses none.
            if (type is AnonymousStructure anonymous) {
                return anonymous.GetNamedRecordsInUse();
            }
            else if (type is ListType list) {
                return list.GetNamedRecordsInUse();
            }
            else if (type is AbstractNamedRecord named) {
                return named.GetNamedRecordsInUse();
            }
            else {
                return Enumerable.Empty<AbstractNamedRecord>();
            }
        }
    }
}
