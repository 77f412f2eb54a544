/*
 * Works out types, iteration context, runtime properties and scope-folder visibility for
 * expressions and widgets. The type helpers derive a widget's record or list type from its source
 * expression and then re-pick its master entity; the generic-output helpers choose a concrete
 * output type from the arguments bound to the same generic index. The identifier helpers build a
 * shared set of regular expressions on first use, then use them to normalize identifier text, find
 * the identifier under a caret, and resolve a normalized name to a ScopeEntry. A private visitor
 * walks a parsed expression tree, resolves each identifier, compound identifier and call through
 * those same helpers, and collects the entries it finds.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PluginAPIExpressionProperty = ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.PluginAPI.Model.IExpression>;
using PluginAPIIExpression = ServiceStudio.PluginAPI.Model.IExpression;
using PluginAPIICustomObject = ServiceStudio.PluginAPI.Model.ICustomObject;
using NRWebWidgets = ServiceStudio.Model.NRWebWidgets;

using NRNodes = ServiceStudio.Model.NRNodes;
using NRFlows = ServiceStudio.Model.NRFlows;
using System.Linq;

namespace ServiceStudio.Scope
{
    public static class ScopeUtils
    {
        #region Fields

        /// <summary>
        /// Matches one balanced round-bracket group, nested pairs included, using a .NET balancing
        /// group. It stays null until InitRegExps runs, and InitRegExps tests only this field to
        /// decide whether all six patterns are already built.
        /// </summary>
        private static Regex roundBracketsRegex;
        /// <summary>
        /// Same balanced matching as roundBracketsRegex, for square-bracket indexers.
        /// </summary>
        private static Regex squareBracketsRegex;
        /// <summary>
        /// Matches a dotted chain of identifiers, each optionally followed by an argument list and
        /// an indexer, with an optional trailing dot.
        /// </summary>
        private static Regex expressionRegex;
        private static Regex sqlExpressionRegex;
        /// <summary>
        /// Matches double-quoted literals; the trailing + lets adjacent quoted runs count as a
        /// single match.
        /// </summary>
        private static Regex stringsRegex;
        /// <summary>
        /// Applied only when ParseIdentifier is called with forSQL set to true.
        /// </summary>
        private static Regex alternateStringsRegex; // used in SQL for strings inside apostrophes

        #endregion

        #region Utils

        /// <summary>
        /// True as soon as any argument's value expression refers to obj; an empty sequence gives
        /// false.
        /// </summary>
        private static bool ArgumentsContainReferenceTo(IEnumerable<Argument> arguments, AbstractObject obj)
        {
            return arguments.Any(arg => arg.Value.ContainsReferenceToObject(obj));
        }

        /// <summary>
        /// Returns the source expression's type when its underlying kind equals desiredTypeKind,
        /// and otherwise the espace's basic type for that kind. For example, a source typed as a
        /// list, asked for TypeKind.Record, yields the basic record type. A context expression on a
        /// property listed in ExpressionsThatHaveDependedRuntimeProperties, whose source refers to
        /// that expression's owner, gets the basic type at once, without looking at the source's
        /// type.
        /// </summary>
        public static AbstractType GetTypeDependingOnExpression(AbstractObject context, AbstractExpression sourceExpression, TypeKind desiredTypeKind)
        {
            // Special case for current record in Band widget.
            if (context is AbstractExpression contextExpression)
            {
                PropertyDescriptor associatedProperty = contextExpression.AssociatedProperty.AsPropertyDescriptor;
                // Both checks must hold for the early return: the property must be listed, and the
                // source must refer to the expression's owner.
                if (ModelFrameworkConstants.ExpressionsThatHaveDependedRuntimeProperties.Contains(associatedProperty))
                    if (sourceExpression != null && sourceExpression.ContainsReferenceToObject(contextExpression.GetParent()))
                        return context.OwnerESpace.GetBasicTypeForUnderlyingType(desiredTypeKind);
            }

            // currentType stays null when there is no source or the source has no type reference;
            // that null is then replaced by the basic type as well.
            AbstractType currentType = null;
            if (sourceExpression != null)
                currentType = sourceExpression.Type == null ? null : sourceExpression.Type.Type;
            if (currentType == null || currentType.UnderlyingType != desiredTypeKind)
                currentType = context.OwnerESpace.GetBasicTypeForUnderlyingType(desiredTypeKind);
            return currentType;
        }

        /// <summary>
        /// Refreshes a record composite widget's Type from its SourceRecord. Nothing changes when
        /// the source is missing or a zombie, or when no record type comes back, so the previous
        /// Type is kept.
        /// </summary>
        public static void SyncronizeType(IRecordCompositeWidget widget)
        {
            if (widget.SourceRecord != null && !widget.SourceRecord.IsZombie)
            {
                var newType = GetTypeDependingOnExpression(widget.AsAbstractObject, widget.SourceRecord, TypeKind.Record) as AbstractRecord;
                // A named record is swapped for its SingletonAnonymousStructure, so the widget's
                // Type becomes that anonymous structure rather than the named record.
                AbstractNamedRecord namedRecord = newType as AbstractNamedRecord;
                if (namedRecord != null)
                    newType = namedRecord.SingletonAnonymousStructure;

                if (newType != null)
                {
                    widget.Type = newType;
                    // AfterTypeChange runs only after Type is set, because it reads ElementType to
                    // decide whether the current MasterEntity still applies.
                    AfterTypeChange(widget);
                }
            }
        }

        /// <summary>
        /// List counterpart of the method above. It tries TemporaryList first and falls back to
        /// List; the fallback runs only when the first result is not a ListType.
        /// </summary>
        public static void SyncronizeType(IRecordListCompositeWidget widget)
        {
            if (widget.SourceRecordList != null && !widget.SourceRecordList.IsZombie)
            {
                var newType = GetTypeDependingOnExpression(widget.AsAbstractObject, widget.SourceRecordList, TypeKind.TemporaryList) as ListType;
                if (newType == null)
                {
                    newType = GetTypeDependingOnExpression(widget.AsAbstractObject, widget.SourceRecordList, TypeKind.List) as ListType;
                }
                if (newType != null)
                {
                    widget.Type = newType;
                    AfterTypeChange(widget);
                }
            }
        }

        /// <summary>
        /// Chooses the widget's MasterEntity after a type change. A master entity from the widget's
        /// data set wins and ends the method. Otherwise, a MasterEntity that no longer appears
        /// among the element type's named records in use is cleared, and an empty MasterEntity is
        /// recomputed through widget.GetMasterEntity().
        /// </summary>
        public static void AfterTypeChange(ICompositeWidget widget)
        {
            AbstractDataSet dataSet = widget.TryGetDataSet();
            if (dataSet != null)
            {
                AbstractEntity masterEntity = dataSet.GetMasterEntity();
                if (masterEntity != null)
                {
                    widget.MasterEntity = masterEntity;
                    return; // NOTE: returning here so it will have the prescedence in case the record doesn't have the master entity defined.
                }
            }
            // Clearing comes before the null check below, so a stale entity is replaced in the
            // same call.
            if (widget.MasterEntity != null && !widget.ElementType.GetNamedRecordsInUse().Contains(widget.MasterEntity))
                widget.MasterEntity = null;
            if (widget.MasterEntity == null)
                widget.MasterEntity = widget.GetMasterEntity();
        }

        /// <summary>
        /// True for anything inside a WebScreenAction. Also true for an argument outside a
        /// WebPreparation whose nearest AbstractSubmitWidget is a Button, or a Link whose OnClick
        /// method is POST. Every other case gives false.
        /// </summary>
        public static bool IsOnPostbackCode(AbstractObject context)
        {
            // Is on ActionFlow
            if (context.IsInside<WebScreenAction>())
                return true;

            // Argument of a preparation node.
            if (!context.IsInside<WebPreparation>() && context.IsOrIsInside<Argument>())
            {
                // parent can be null here; the Button check and the Link cast then both fail, and
                // the method returns false.
                AbstractSubmitWidget parent = context.FindParent<AbstractSubmitWidget>();
                if (parent is Button)
                    return true;

                Link linkParent = parent as Link;
                if (linkParent == null)
                    return false;

                // In link we need to check if OnClick method is post.
                return linkParent.OnClick.Method == BridaNia.Model.Implementation.Enumerations.Method.POST;
            }
            return false;
        }

        /// <summary>
        /// Picks the concrete output type for a generic output from the arguments bound to the same
        /// generic index. If the context expression depends on the very outputs being typed, the
        /// generic requiredOutputType is returned unchanged. Otherwise each argument's value type
        /// is paired with its parameter's declared type, and GenericTypeUtils resolves the concrete
        /// type.
        /// </summary>
        public static AbstractType GetOutputTypeBasedOnArgumentTypes(AbstractObject context, AbstractGenericType requiredOutputType, IEnumerable<Argument> argumentsInSameIndex)
        {
            if (context is AbstractExpression contextExpression)
            {
                PropertyDescriptor associatedProperty = contextExpression.AssociatedProperty.AsPropertyDescriptor;
                AbstractObject propertyOwner = contextExpression.GetParent();
                // Set only by the two special cases below; while it stays false, the general
                // resolution at the end runs.
                var containsProperty = false;
                
                // Special case for current record in Band widget
                if (ModelFrameworkConstants.ExpressionsThatHaveDependedRuntimeProperties.Contains(associatedProperty))
                    containsProperty = ArgumentsContainReferenceTo(argumentsInSameIndex, propertyOwner);
                else if (propertyOwner is Argument param && param.Parameter != null) {
                    // The context's own parameter must itself be generic; its GenericIndex selects
                    // which outputs of the parent consumer are tested against the arguments.
                    var requiredOutputParameter = ((IObjectWithTypeProperty)param.Parameter).Type as AbstractGenericType;
                    if (requiredOutputParameter != null)
                    {
                        int genericIndex = requiredOutputParameter.GenericIndex;
                        
                        // Special case for current record in Column Width
                        if (param.GetParent() is IInputParametersConsumerSupportingGenericTypes inputParametersConsumerSupportingGenericTypes)
                            containsProperty = inputParametersConsumerSupportingGenericTypes.GetGenericOutputParametersOfIndex(genericIndex).Any(output => ArgumentsContainReferenceTo(argumentsInSameIndex, output));
                    }
                }
                // Returning the generic type here keeps an output's type from being derived from
                // arguments that refer back to that output.
                if (containsProperty)
                    return requiredOutputType;
            }

            // Each pair holds the argument's actual value type and its parameter's declared type.
            // arg.Parameter is cast without a null check; the overload further down drops
            // arguments with no Parameter or Value before calling here.
            return GenericTypeUtils.GetRequiredConcreteTypeBasedOnConcretizations(argumentsInSameIndex.Select(arg =>
                                                     new Pair<ExpressionTypeReference, ExpressionTypeReference>(arg.Value.Type, new ExpressionTypeReference(((IObjectWithTypeProperty)arg.Parameter).Type))),
                                                new ExpressionTypeReference(requiredOutputType)).Type;
        }

        /// <summary>
        /// Returns the consumer's output parameters whose type is an AbstractGenericType with the
        /// given GenericIndex; outputs of any other type are skipped.
        /// </summary>
        public static IEnumerable<AbstractGenericOutputParameter> GetGenericOutputParametersOfIndex(this IInputParametersConsumerSupportingGenericTypes inputParametersConsumerSupportingGenericTypes, int genericIndex)
        {
            return inputParametersConsumerSupportingGenericTypes.GetOutputParameters().Where(output =>
                                                                                             {
                                                                                                 AbstractGenericType genericOutputParameter = output.Type as AbstractGenericType;
                                                                                                 return genericOutputParameter != null && genericOutputParameter.GenericIndex == genericIndex;
                                                                                             });
        }

        /// <summary>
        /// Compares the expression's display text, passed through WithoutWhiteSpace, to
        /// listIdentifier exactly. A null expression or empty display text gives false.
        /// </summary>
        internal static bool RefersSameObjectAs(this PluginAPIIExpression exp, string listIdentifier)
        {
            if (exp != null)
            {
                String text = exp.DisplayValue;
                if (!text.IsNullOrEmpty())
                    return text.WithoutWhiteSpace() == listIdentifier;
            }
            return false;
        }

        /// <summary>
        /// True only for an iterator placeholder whose iterated-list property, read from its parent
        /// custom object, refers to listIdentifier. The parent cast is unchecked, so the
        /// placeholder's parent must be a plugin custom object.
        /// </summary>
        public static bool IsIterating(this IWebCustomPlaceholderWidget placeholder, string listIdentifier)
        {
            if (!placeholder.IsIteratorPlaceholder)
                return false;

            PluginAPIICustomObject customPlaceholder = (PluginAPIICustomObject) placeholder.GetParent();
            return ((PluginAPIExpressionProperty)placeholder.IteratedListProperty).GetValue(customPlaceholder).RefersSameObjectAs(listIdentifier);
        }

        public static bool IsIterating(this IRecordListCompositeWidget iteratorWidget, string listIdentifier)
        {
            // This is a prefix test on the widget name. A widget named "Table1" matches any
            // identifier that starts with "Table1", such as "Table1.List.Current"; a widget
            // without a name never matches.
            return iteratorWidget.AsAbstractWidget.Name != null && listIdentifier.StartsWith(iteratorWidget.AsAbstractWidget.Name);
        }

        /// <summary>
        /// Nearest enclosing iterator placeholder, with no filter. The search starts at obj's
        /// parent, so obj itself is never returned.
        /// </summary>
        public static IWebCustomPlaceholderWidget FindClosestIterator(this AbstractObject obj)
        {
            return FindClosestIterator(obj, _ => true);
        }

        public static IWebCustomPlaceholderWidget FindClosestIterator(AbstractObject obj, Func<IWebCustomPlaceholderWidget, bool> predicate)
        {
            // Walks up one placeholder at a time. Placeholders that are not iterators, or that the
            // predicate rejects, are passed over and the walk goes on above them.
            for (IWebCustomPlaceholderWidget parent = obj.FindParent<IWebCustomPlaceholderWidget>(); parent != null; parent = parent.AsAbstractObject.FindParent<IWebCustomPlaceholderWidget>())
                if (parent.IsIteratorPlaceholder && predicate(parent))
                        return parent;

            return null;
        }

        /// <summary>
        /// Tells whether obj sits inside something that iterates listIdentifier. In new-runtime
        /// espaces, objects under a top-level widget check iterator placeholders; in other espaces,
        /// they check record-list composite widgets, obj itself included. Objects outside widgets
        /// fall through to the node check, where the enclosing node must belong to a flow with
        /// scope that iterates the list.
        /// </summary>
        public static bool IsInsideIterationOf(AbstractObject obj, string listIdentifier) {
            if (obj.OwnerESpace.IsNewRuntime)
            {
                if (obj.IsOrIsInside<NRWebWidgets.AbstractTopLevelWidget>()) {
                    return FindClosestIterator(obj, ph => ph.IsIterating(listIdentifier)) != null;
                }
            }
            else
            {
                if (obj.IsOrIsInside<AbstractTopLevelWidget>())
                {
                    for (IRecordListCompositeWidget parent = obj.FindParentOrSelf<IRecordListCompositeWidget>(); parent != null; parent = parent.AsAbstractObject.FindParent<IRecordListCompositeWidget>())
                        if (parent.IsIterating(listIdentifier))
                            return true;
                    // Objects inside a top-level widget never reach the node check, whether or not
                    // a match is found.
                    return false;
                }
            }
            // Reached only when obj is outside every top-level widget of its runtime kind.
            AbstractNode node = obj.FindParentOrSelf<AbstractNode>();
            return node != null && node.Parent is AbstractFlowWithScope && node.IsBeingIterated((AbstractFlowWithScope)node.Parent, listIdentifier);
        }

        /// <summary>
        /// Counts the iterator placeholders above an object that is, or sits inside, an IWidget;
        /// anything else gets zero. Example: a widget inside two nested iterator placeholders and
        /// one plain placeholder gives 2.
        /// </summary>
        public static int GetIteratorWidgetCountFor(AbstractObject obj)
        {
            int count = 0;
            if (obj.IsOrIsInside<IWidget>())
                for (var parent = obj.FindParent<IWebCustomPlaceholderWidget>(); parent != null; parent = parent.AsAbstractObject.FindParent<IWebCustomPlaceholderWidget>())
                    if (parent.IsIteratorPlaceholder)
                        count++;
            return count;
        }

        /// <summary>
        /// Builds one RuntimeProperty per entry in ViewDataSourceRuntimeProperties. Each property
        /// is attached to the data source's scope entry and typed with the espace's basic type for
        /// its kind. A property is read-only when its description says so or when the owning espace
        /// is a meta object.
        /// </summary>
        internal static IEnumerable<ScopeEntry> GetViewDataSourceRuntimeProperties(this IViewDataSourceWithDataFetchStatus dataSource, IViewDataSourceScopeEntry scopeEntry, AbstractObject context)
        {
            // Special case for Parameters local of Aggregate,
            // for which the runtime properties are not relevant
            if (context.FindParentOrSelf<IViewDataSource>() != null)
                return Enumerable.Empty<ScopeEntry>();

            ESpace ownerEspace = dataSource.AsAbstractObject.OwnerESpace;
            ScopeEntry concreteEntry = scopeEntry.AsScopeEntry;

            return ModelFrameworkConstants.RuntimeProperties.ViewDataSourceRuntimeProperties.Select(runtimePropertyDescription =>
                new RuntimeProperty(concreteEntry, context, runtimePropertyDescription.Name,
                    runtimePropertyDescription.IsReadOnly || ownerEspace.IsMetaObject,
                    ownerEspace.GetBasicTypeForUnderlyingType(runtimePropertyDescription.TypeKind)));
        }

        /// <summary>
        /// Same scheme for record lists. The "Current" property gets the list's element type, or
        /// the unknown record type when ElementType is null. Every other property gets the basic
        /// type for its kind.
        /// </summary>
        internal static IEnumerable<ScopeEntry> GetListRuntimeProperties(this IRecordListType recordList, IListTypeScopeEntry listTypeScopeEntry, AbstractObject context)
        {
            ESpace ownerEspace = recordList.AsAbstractObject.OwnerESpace;
            AbstractType currentType = recordList.ElementType ?? BasicTypes.GetUnknownRecordType(ownerEspace);
            ScopeEntry listTypeEntry = listTypeScopeEntry.AsScopeEntry;
            
            // The set of properties depends on the runtime of the espace that owns the parent
            // scope entry, chosen by the overload below.
            return GetListRuntimeProperties(listTypeEntry.Parent)
                .Select(runtimePropertyDescription => new RuntimeProperty(listTypeEntry, context, runtimePropertyDescription.Name,
                                                                 runtimePropertyDescription.IsReadOnly || ownerEspace.IsMetaObject,
                                                                 runtimePropertyDescription.Name == "Current" ? currentType : ownerEspace.GetBasicTypeForUnderlyingType(runtimePropertyDescription.TypeKind)));
        }

        /// <summary>
        /// New-runtime espaces get only the common list properties. Other espaces get the
        /// responsive properties first, followed by the common ones.
        /// </summary>
        internal static IEnumerable<ConstantRuntimePropertyDescriptor> GetListRuntimeProperties(ScopeEntry listScopeEntry)
        {
            IEnumerable<ConstantRuntimePropertyDescriptor> list = ModelFrameworkConstants.ListsCommonRuntimeProperties;
            if (!listScopeEntry.OwnerESpace.IsNewRuntime)
                list = ModelFrameworkConstants.ListsResponsiveRuntimeProperties.Concat(list);
            return list;
        }

        /// <summary>
        /// Looks up a widget's runtime record by name, excluding functions. The suffix is formatted
        /// from "Record" for widgets behaving as record composites, and from "List" and "Current"
        /// otherwise; for example, a list widget named Table1 is looked up as
        /// "Table1.List.Current".
        /// </summary>
        public static ScopeEntry GetRuntimeRecordVariable(global::ServiceStudio.Model.AbstractWidget widget, ScopeEntry scope)
        {
            string RecordOrListCurRRecord = widget.BehavesAs<IRecordCompositeWidget>() ? ".{0}".F("Record") : ".{0}.{1}".F("List", "Current");
            return scope.Lookup(widget.NameForScope + RecordOrListCurRRecord, ScopeLookupKind.NotFunction);
        }

        /// <summary>
        /// Looks up "&lt;query display name&gt;.List.Empty" in the given scope, excluding
        /// functions.
        /// </summary>
        public static ScopeEntry GetQueryListEmptyRuntimeProperty(ScopeEntry scope, AbstractQuery query)
        {
            String listEmptyRuntimeProperty = "{0}.{1}.{2}".F(query.DisplayName, "List", "Empty");
            return scope.Lookup(listEmptyRuntimeProperty, ScopeLookupKind.NotFunction);
        }

        /// <summary>
        /// Collects the scope entries of the variables an expression uses. Object expressions
        /// recurse into every child ParsedExpression. A parsed expression with no root element, one
        /// not yet loaded, or one referring to an object with a pending name clash gives an empty
        /// sequence rather than a partial result.
        /// </summary>
        public static IEnumerable<ScopeEntry> GetUsedVariablesScopeEntries(this AbstractExpression expr, bool visitIndexer = false)
        {
            if (expr is AbstractObjectExpression objExpr)
            {
                return objExpr.GetAllChildrenOfType<ParsedExpression>().SelectMany(e => e.GetUsedVariablesScopeEntries(visitIndexer));
            }

            if (!(expr is ParsedExpression parsedExpr) || parsedExpr.RootExpressionElement == null)
                return Enumerable.Empty<ScopeEntry>();

            // This check and IsLoaded must both pass before any text in the expression is
            // resolved.
            bool someNameClashIsPending = parsedExpr.ReferedObjects.Any(obj => obj.NameClashPending);
            if (someNameClashIsPending || !parsedExpr.IsLoaded)
                return Enumerable.Empty<ScopeEntry>();

            // expr.Scope becomes the visitor's root, so every lookup made during the walk resolves
            // against it.
            var visitor = new CollectUsedVariablesVisitor(expr.Scope, visitIndexer);
            parsedExpr.RootExpressionElement.Accept(visitor);
            return visitor.Result;
        }

        /// <summary>
        /// Result of FirstIfSingleOrDefault over all used variables; indexers are not visited.
        /// </summary>
        public static ScopeEntry TryGetSingleVariableScopeEntry(this AbstractExpression expr)
        {
            return expr.GetUsedVariablesScopeEntries().FirstIfSingleOrDefault();
        }

        #region ParseIdentifier

        /// <summary>
        /// Builds all six shared patterns. Only roundBracketsRegex is tested, so any call after the
        /// first returns at once. Every public helper that uses the patterns calls this first.
        /// </summary>
        private static void InitRegExps()
        {
            if (roundBracketsRegex != null) // if one is assigned, they are all assigned
                return;

            // Balancing group: each "(" pushes a capture named number, each ")" pops one, and
            // (?(number)(?!)) fails the match if any stay open. In "f(a(b))" the match is "(a(b))"
            // as a single group.
            string roundBrackets = @"\((?>[^\(\)]+|\((?<number>)|\)(?<-number>))*(?(number)(?!))\)";
            roundBracketsRegex = new Regex(roundBrackets, RegexOptions.Compiled);

            // The same balancing scheme, for square brackets.
            string squareBrackets = @"\[(?>[^\[\]]+|\[(?<number>)|\](?<-number>))*(?(number)(?!))\]";
            squareBracketsRegex = new Regex(squareBrackets, RegexOptions.Compiled);

            // A .B(cenas) .C(..)  Mais  [a].[isto *+ [^()]] .D()
            string identifier = "[a-zA-Z][a-zA-Z0-9_]*";
            // An identifier starts with a letter and may carry one argument group, then one
            // indexer group, with optional whitespace before each.
            string identifierOptionalFunction = identifier +
                                                "(" + @"\s*" + roundBrackets + ")?" +
                                                "(" + @"\s*" + squareBrackets + ")?";
            // Chains such parts with dots. The optional trailing dot lets text such as "Var1."
            // still match as a whole.
            string pattern = identifierOptionalFunction +
                             @"(\s*\.\s*" + identifierOptionalFunction + @")*(\s*\.\s*)?";

            expressionRegex = new Regex(pattern, RegexOptions.Compiled);

            string strings = @"(\""[^\""]*\"")+";
            stringsRegex = new Regex(strings, RegexOptions.Compiled);

            // SQL alternatives, in order: a parameter "@name", a lone "@", an entity name with an
            // optional trailing dot, and a brace form such as "{Entity}.Attribute" or
            // "{Entity}.[Attribute]". Each later piece of the brace form is optional, so partly
            // typed references still match.
            string sqlList = @"\@" + identifier + // sql list
                             "|" + // or
                             @"\@" +
                             "|" + // or
                             identifier + @"\.?" + // entity
                             "|" + // or
                             @"({(" + identifier + @"(}(\.(" + identifier + @"|\[(" + identifier + @")?\]?)?)?)?)?)";

            sqlExpressionRegex = new Regex(sqlList, RegexOptions.Compiled);

            string alternateStrings = @"\'[^\']*\'";
            alternateStringsRegex = new Regex(alternateStrings, RegexOptions.Compiled);
        }

        /// <summary>
        /// Turns an identifier into the form used for lookup. Outside SQL, whitespace is removed
        /// and each indexer becomes ".Current"; in both modes each argument list collapses to "()".
        /// Example: "List1[i].Fn(a, b)" becomes "List1.Current.Fn()".
        /// </summary>
        public static string NormalizeIdentifier(String identifier, bool forSql)
        {
            InitRegExps();
            if (!forSql)
                identifier = squareBracketsRegex.Replace(identifier.WithoutWhiteSpace(), ".Current");
            return roundBracketsRegex.Replace(identifier, "()");
        }

        /// <summary>
        /// Blanks out the contents of each outermost bracket group with underscores, keeping the
        /// brackets and the text length, so offsets found in the result line up with the input.
        /// Example: "F(a,b)[x]" becomes "F(___)[_]". Round groups are blanked first, so square
        /// groups nested inside them are already gone.
        /// </summary>
        public static string RemoveBrackets(string text)
        {
            InitRegExps();
            text = roundBracketsRegex.Replace(text, m => "(" + new String('_', m.Length - 2) + ")");
            text = squareBracketsRegex.Replace(text, m => "[" + new String('_', m.Length - 2) + "]");
            return text;
        }

        /// <summary>
        /// Resolves a normalized identifier against the root. Without "()" it is a plain lookup
        /// that excludes functions. With "()", the part before it is looked up with Lookup(...,
        /// true), and the text after "()" and one more character is looked up inside that entry.
        /// Example: "GetUser().Name" finds GetUser, skips "().", then looks up "Name"; a bare
        /// "GetUser()" returns the GetUser entry itself.
        /// </summary>
        public static ScopeEntry GetScopeEntryFromIdentifier(ScopeEntryRoot root, string normalizedIdentifier)
        {
            ScopeEntry foundEntry;
            var iFunction = normalizedIdentifier.IndexOf("()");
            if (iFunction < 0)
                foundEntry = root.Lookup(normalizedIdentifier, ScopeLookupKind.NotFunction);
            else
            {
                foundEntry = root.Lookup(normalizedIdentifier.Substring(0, iFunction), true);
                if (foundEntry != null)
                {
                    // Math.Min keeps Substring in range when "()" ends the text, which leaves an
                    // empty remainder.
                    normalizedIdentifier = normalizedIdentifier.Substring(Math.Min(normalizedIdentifier.Length, iFunction + 3));
                    if (!normalizedIdentifier.IsEmpty())
                        foundEntry = foundEntry.Lookup(normalizedIdentifier, ScopeLookupKind.NotFunction);
                }
            }
            return foundEntry;
        }

        /// <summary>
        /// Returns the text of the identifier containing the caret, with its start offset in
        /// startPos. When no match covers the caret it returns null, with startPos set to the
        /// caret. Quoted literals are first overwritten with same-length underscore runs, so words
        /// inside strings never match while every offset stays valid; SQL mode does the same for
        /// apostrophe-quoted text.
        /// </summary>
        public static string ParseIdentifier(string text, int caretPosition, out int startPos, bool forSQL)
        {
            InitRegExps();
            text = stringsRegex.Replace(text, m => "\"" + new String('_', m.Length - 2) + "\""); // avoid identifiers inside strings

            if (forSQL)
                text = alternateStringsRegex.Replace(text, m => "\'" + new String('_', m.Length - 2) + "\'");

            // The offset starts at 0 here. Recursive calls add the offset of each bracket's
            // contents, so reported positions refer to the full text.
            ParseExpression(text, caretPosition, 0, out text, out startPos, forSQL);
            return text;
        }

        /// <summary>
        /// Takes the first match whose span contains selPos, both ends inclusive, so a caret just
        /// after the last character still counts. Outside SQL, it then tries to narrow down to an
        /// identifier inside that match's argument list or indexer. Example: in "Fn(Var1)" with the
        /// caret at 6, the argument "Var1" is found at offset 3 and returned instead of the whole
        /// call.
        /// </summary>
        private static void ParseExpression(string text, int selPos, int startPos, out string outText, out int outStartPos, bool forSQL)
        {
            foreach (Match match in (forSQL ? sqlExpressionRegex : expressionRegex).Matches(text).Cast<Match>())
            {
                if (startPos + match.Index <= selPos && selPos <= startPos + match.Index + match.Length) // this syntax means inclusive argument
                {
                    if (forSQL || !ParseExpressionInsideParametersAndBrackets(match.Value, selPos, startPos + match.Index, out outText, out outStartPos))
                    {
                        outStartPos = startPos + match.Index;
                        outText = match.Value;
                    }
                    return;
                }
            }
            // No match covers the caret: the text is null and the start is reported at the caret.
            outText = null;
            outStartPos = selPos;
        }

        /// <summary>
        /// Looks for a round-bracket group, then a square-bracket group, whose inner text holds
        /// selPos, and recurses into that inner text in non-SQL mode. Round groups are tried first,
        /// so when both kinds contain the caret, the round one is chosen.
        /// </summary>
        private static bool ParseExpressionInsideParametersAndBrackets(string text, int selPos, int startPos, out string outText, out int outStartPos)
        {
            foreach (Match match in roundBracketsRegex.Matches(text).Cast<Match>())
            {
                string params_ = match.Value.Substring(1, match.Length - 2);
                int paramIndex = match.Index + 1;
                int paramLength = match.Length - 2;
                if (startPos + paramIndex <= selPos && selPos <= startPos + paramIndex + paramLength) // this syntax means inclusive argument
                {
                    ParseExpression(params_, selPos, startPos + paramIndex, out outText, out outStartPos, false);
                    return true;
                }
            }
            foreach (Match match in squareBracketsRegex.Matches(text).Cast<Match>())
            {
                string params_ = match.Value.Substring(1, match.Length - 2);
                int paramIndex = match.Index + 1;
                int paramLength = match.Length - 2;
                if (startPos + paramIndex <= selPos && selPos <= startPos + paramIndex + paramLength) // this syntax means inclusive argument
                {
                    ParseExpression(params_, selPos, startPos + paramIndex, out outText, out outStartPos, false);
                    return true;
                }
            }
            // False makes ParseExpression keep the whole outer match, overwriting these out
            // values.
            outStartPos = 0;
            outText = null;
            return false;
        }

        #endregion

        /// <summary>
        /// Gathers the consumer's arguments whose parameter is generic with the same GenericIndex
        /// as genericOutputType, dropping those with no Parameter or Value, and passes them to the
        /// resolver above.
        /// </summary>
        public static AbstractType GetOutputTypeBasedOnArgumentTypes(AbstractObject context, IInputParametersConsumerSupportingGenericTypes inputParametersConsumerSupportingGenericTypes, AbstractGenericType genericOutputType)
        {
            return GetOutputTypeBasedOnArgumentTypes(context, genericOutputType, inputParametersConsumerSupportingGenericTypes.Arguments
                .Cast<Argument>()
                .Where(arg => arg.Parameter != null && arg.Value != null && ((IObjectWithTypeProperty)arg.Parameter).Type is AbstractGenericType genericOutputParameter && genericOutputParameter.GenericIndex == genericOutputType.GenericIndex));
        }
        
        /// <summary>
        ///     Gets the correct folder visibility for the selected activity.
        /// </summary>
        /// <param name="propertyOwner">The object behind the property (usually the activity)</param>
        /// <param name="property">For most of them the selected property doesn't matter, only needs the property owner, but for widget the selected property its important</param>
        /// <param name="folderName">The folder we want to check</param>
        public static bool IsRelevantFolderForScope(AbstractObject propertyOwner, PropertyDescriptor property, string folderName)
        {
            // Lambda expressions see only the Attributes folder; every other folder name is hidden
            // for them.
            if (propertyOwner.IsLambdaExpression()) {
                switch (folderName)
                {
                    case "Attributes":
                        return true;
                    default:
                        return false;
                }
            }

            switch (folderName)
            {
                // Locals are always shown inside a DataScreenActionFlow. Otherwise they are hidden
                // inside a composite widget, for a widget's data-source property, and inside a
                // DataTable.
                case "Locals":
                    if (propertyOwner.IsInside<NRFlows.DataScreenActionFlow>())
                        return true;
                    if (!IsInsideOfCompositeWidget(propertyOwner) &&
                        !IsPropertyOf<IWidgetWithDataSource>(property, propertyOwner, w => w.DataSourcePropertyDescriptor) &&
                        !propertyOwner.IsInside<DataTable>())
                        return true;
                    return false;
                // Preparation is shown under a RefreshQuery, for a RecordListToExcel, and for a
                // widget's data-source property. Otherwise it is shown only outside screen action
                // flows and composite widgets.
                case "Preparation":
                    if (propertyOwner.FindParentOrSelf<RefreshQuery>() != null || propertyOwner is RecordListToExcel)
                        return true;
                    if (IsPropertyOf<IWidgetWithDataSource>(property, propertyOwner, w => w.DataSourcePropertyDescriptor))
                        return true;
                    if (!propertyOwner.IsInside<AbstractScreenActionFlow>() &&
                        !IsInsideOfCompositeWidget(propertyOwner))
                        return true;
                    return false;
                case "Widgets":
                    // Widgets are hidden inside preparation flows, content nodes and DataTables,
                    // and for a widget's data-source property.
                    if (!propertyOwner.IsInside<AbstractPreparationFlow>() &&
                        !IsPropertyOf<IWidgetWithDataSource>(property, propertyOwner, w => w.DataSourcePropertyDescriptor) &&
                        !propertyOwner.IsInside<NRNodes.AbstractContentNode>() &&
                        !propertyOwner.IsInside<DataTable>())
                        return true;
                    return false;
                // These three folders are shown for every owner that is not a lambda expression;
                // an unknown folder name is hidden.
                case "Pattern Variables":
                    return true;
                case "Attributes":
                    return true;
                case "Screen Data":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True when obj implements T and prop is the descriptor the selector returns for it. An
        /// obj of any other type gives false without calling the selector.
        /// </summary>
        private static bool IsPropertyOf<T>(PropertyDescriptor prop, AbstractObject obj, Func<T, PropertyDescriptor> getPropertyDescriptor) where T : class
        {
            T castObj = obj as T;
            return castObj != null && prop == getPropertyDescriptor(castObj);
        }

        /// <summary>
        /// Finds the nearest AbstractWidget at or above obj and checks whether that widget sits
        /// inside a composite widget; an object outside every widget gives false.
        /// </summary>
        private static bool IsInsideOfCompositeWidget(AbstractObject obj)
        {
            ServiceStudio.Model.AbstractWidget parentOrSelf = obj.FindParentOrSelf<ServiceStudio.Model.AbstractWidget>();
            return parentOrSelf != null && parentOrSelf.IsInside<ICompositeWidget>();
        }

        /// <summary>
        /// Preparation nodes are used only for widgets. Only ActionFlows can contain widgets. 
        /// Return Widgets and ActionFlows.
        /// </summary>
        /// <returns>True if the seletect activity is a widget or inside an actionflow.</returns>
        public static bool IsPreparationFolderVisible(AbstractObject context) {
            //The Preparation node of a flow is inexistent in a new runtime ESpace
            if (context.OwnerESpace.IsNewRuntime)
                return false;
            // Outside new-runtime espaces, the folder is shown for widgets and anything under
            // them, and for anything inside a screen action flow.
            return context.FindParentOrSelf<ServiceStudio.Model.AbstractWidget>() != null || context.IsInside<AbstractScreenActionFlow>();
        }

        #endregion

        #region Classes

        /// <summary>
        /// Adds to Result a scope entry for each reference it can resolve, in visit order;
        /// duplicates stay and names that cannot be resolved are skipped. Every handler returns
        /// SkipChildren and passes on by hand only the parts it wants visited.
        /// </summary>
        private sealed class CollectUsedVariablesVisitor : ExpressionElementVisitor
        {
            /// <summary>
            /// Scope root against which every name in the tree is looked up; shared by all
            /// handlers.
            /// </summary>
            internal ScopeEntryRoot root;
            public readonly IList<ScopeEntry> Result;
            /// <summary>
            /// When true, names are cut at their first indexer, and the indexer and the remaining
            /// tail are visited separately. When false, the whole name is normalized, with each
            /// indexer turned into ".Current".
            /// </summary>
            private bool visitIndexer;

            public CollectUsedVariablesVisitor(ScopeEntryRoot root, bool visitIndexer)
            {
                Result = new List<ScopeEntry>();
                this.root = root;
                this.visitIndexer = visitIndexer;
            }

            /// <summary>
            /// A compound identifier is resolved as one dotted name. With visitIndexer, the text
            /// stops at the first indexer; that indexer and the tail are visited next, so names
            /// used inside the index are collected too.
            /// </summary>
            public override VisitorResult OnEnter(CompoundIdentifier element)
            {
                string normalized;
                Indexer indexer = null;
                ExpressionElement extraTail = null;
                if (visitIndexer)
                    normalized = AbstractExpression.GetExpressionElementTextUntilFirstIndexer(root, element, out indexer, out extraTail).Trim().AndCheckNotEmpty();
                else
                    normalized = ScopeUtils.NormalizeIdentifier(AbstractExpression.GetExpressionElementText(root, element), false).AndCheckNotEmpty();
                ScopeEntry foundEntry = ScopeUtils.GetScopeEntryFromIdentifier(root, normalized);
                if (foundEntry != null)
                {
                    Result.Add(foundEntry);
                }
                if (visitIndexer)
                {
                    indexer?.Accept(this);
                    extraTail?.Accept(this);
                }
                return VisitorResult.SkipChildren;
            }
            /// <summary>
            /// A bound identifier is resolved by the NameForScope of the object it refers to; its
            /// text is used only when it is unbound.
            /// </summary>
            public override VisitorResult OnEnter(Identifier element)
            {
                string normalized;
                Indexer indexer = null;
                ExpressionElement extraTail = null;
                AbstractObject refObj = element.ReferedObject;
                if (visitIndexer)
                    normalized = refObj != null ? refObj.NameForScope : AbstractExpression.GetExpressionElementTextUntilFirstIndexer(root, element, out indexer, out extraTail).Trim().AndCheckNotEmpty();
                else
                    normalized = refObj != null ? refObj.NameForScope : ScopeUtils.NormalizeIdentifier(AbstractExpression.GetExpressionElementText(root, element), false).AndCheckNotEmpty();
                ScopeEntry foundEntry = ScopeUtils.GetScopeEntryFromIdentifier(root, normalized);
                if (foundEntry != null)
                {
                    Result.Add(foundEntry);
                }
                if (visitIndexer)
                {
                    indexer?.Accept(this);
                    extraTail?.Accept(this);
                }
                return VisitorResult.SkipChildren;
            }
            /// <summary>
            /// Handled like a compound identifier, then each call argument is visited, so variables
            /// passed to the call are collected as well.
            /// </summary>
            public override VisitorResult OnEnter(CompoundCall element)
            {
                string normalized;
                Indexer indexer = null;
                ExpressionElement extraTail = null;
                if (visitIndexer)
                    normalized = AbstractExpression.GetExpressionElementTextUntilFirstIndexer(root, element, out indexer, out extraTail).Trim().AndCheckNotEmpty();
                else
                    normalized = ScopeUtils.NormalizeIdentifier(AbstractExpression.GetExpressionElementText(root, element), false).AndCheckNotEmpty();
                ScopeEntry foundEntry = ScopeUtils.GetScopeEntryFromIdentifier(root, normalized);
                if (foundEntry != null)
                {
                    Result.Add(foundEntry);
                }
                if (visitIndexer)
                {
                    indexer?.Accept(this);
                    extraTail?.Accept(this);
                }
                element.Call.Arguments.Apply(AcceptCallArgument);
                return VisitorResult.SkipChildren;
            }

            private void AcceptCallArgument(ArgumentExpression arg)
            {
                arg.Accept(this);
            }

            /// <summary>
            /// The normalized call text is resolved through GetScopeEntryFromIdentifier, then each
            /// argument is visited; visitIndexer plays no part here.
            /// </summary>
            public override VisitorResult OnEnter(CallFunction element)
            {
                string normalized = ScopeUtils.NormalizeIdentifier(AbstractExpression.GetExpressionElementText(root, element), false).AndCheckNotEmpty();
                ScopeEntry foundEntry = ScopeUtils.GetScopeEntryFromIdentifier(root, normalized);
                if (foundEntry != null)
                {
                    Result.Add(foundEntry);
                }
                element.Arguments.Apply(AcceptFunctionArgument);
                return VisitorResult.SkipChildren;
            }

            private void AcceptFunctionArgument(ArgumentExpression arg)
            {
                arg.Accept(this);
            }
        }

        #endregion
    }
}
