/*
 * Static helpers shaped to be passed as delegates for ESpace: predicates, projections and actions
 * over model elements, plus typed getters and setters for ESpace properties. Two private holder
 * types pair a simple query parameter with its replacement text and tie that replacement to a text
 * region; helpers in Lambdas build, order and project them. Several predicates match screens,
 * actions and assignments by fixed names compared without regard to case. Others bump caches,
 * rebind expressions or rewrite argument values. The helpers keep no state of their own and read
 * only ESpace's static fields and keys where they use them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Plugins;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.Encryption;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using PluginExtensions = ServiceStudio.Model.PluginExtensions;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BuiltinFunctions = ServiceStudio.Scope.BuiltinFunctions;

namespace ServiceStudio.Model
{
	public sealed partial class ESpace : AbstractObject, IModule, IEspace, ICustomCommandTarget, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName, IReferer, ITrackableObject, ISSSerializable, IXmlSerializable, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICompoundDataTypeProvider, ITopLevelReferenceableElementParent, IObjectWithDescription, IObjectWithInvisibleWebStyleSheet, IObjectWithCustomizableIcon, IObjectWithTopLevelJsController, IObjectWithJsController, IObjectWithJsModule, IObjectWithTopLevelJsModel, IObjectWithJsModel, IObjectWithServerSideController, IObjectWithScriptDependencies, IObjectWithClientEntities, IObjectWithClientVariables, IObjectWithWritableName, IObjectWithEntities
	{
		/// <summary>
		/// Couples a query parameter with the text that should take its place. Both properties are
		/// settable, so an instance can be filled in after construction; IsReplacement tells null
		/// instances apart from real ones.
		/// </summary>
		private sealed class ParameterReplacement
		{
			public Variables.SimpleQueryParameter Parameter { get; set; }

			public string Replacement { get; set; }
		}

		/// <summary>
		/// Pairs a ParameterReplacement with the text selection it applies to. Both values are
		/// fixed in the constructor and exposed read-only, so a region replacement never changes
		/// after it is built.
		/// </summary>
		private sealed class RegionReplacement
		{
			public RegionReplacement(ParameterReplacement replacement, ServiceStudio.Presenter.TextSelection region)
			{
				this.Replacement = replacement;
				this.Region = region;
			}

			public ParameterReplacement Replacement { get; }

			public ServiceStudio.Presenter.TextSelection Region { get; }
		}

		/// <summary>
		/// Named static members used in place of inline lambdas, so each can be passed as a method
		/// group. Most read one property or call one method; the few with real logic are commented
		/// where they appear.
		/// </summary>
		private static class Lambdas
		{
			/// <summary>
			/// True only when the element is neither a Reference nor nested under one, which
			/// excludes JavaScript-bearing elements that sit inside a reference.
			/// </summary>
			internal static bool IsNotInsideReference(IObjectThatMayContainJavaScript c)
			{
				return !c.AsAbstractObject.IsOrIsInside<Reference>();
			}

			/// <summary>
			/// Compares ReferenceKey with the constant key using ==; IsUsersSecurityReference and
			/// the RichWidgets checks below follow the same pattern with other constant keys.
			/// </summary>
			internal static bool IsOmlProcessorReference(Reference r)
			{
				return r.ReferenceKey == Constants.OMLProcessorExtensionKey;
			}

			internal static bool IsUsersSecurityReference(Reference r)
			{
				return r.ReferenceKey == Constants.UsersSecurityExtensionKey;
			}

			/// <summary>
			/// Calls AsAbstractType twice, once to read the name and once for the pair's value,
			/// giving a pair of name and converted type.
			/// </summary>
			internal static Pair<string, AbstractType> ToNamedAbstractType(ServiceStudio.PluginAPI.Model.IType f)
			{
				return Pair.Create<string, AbstractType>(PluginExtensions.AsAbstractType(f).Name, PluginExtensions.AsAbstractType(f));
			}

			/// <summary>
			/// The cast throws InvalidCastException for a descriptor not derived from
			/// AbstractCustomObjectDescriptor; GetCustomObjectGuid below behaves the same way.
			/// </summary>
			internal static Guid GetDescriptorGuid(ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor i)
			{
				return ((AbstractCustomObjectDescriptor)i).GetGuid();
			}

			internal static Guid GetCustomObjectGuid(ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor i)
			{
				return ((AbstractCustomObjectDescriptor)i).GetGuid();
			}

			/// <summary>
			/// Invokes the given action directly; a null action throws NullReferenceException.
			/// </summary>
			internal static void RunAction(Action a)
			{
				a();
			}

			/// <summary>
			/// Keeps a pair only when its string part is absent from
			/// ESpace.baseFilesToSkipForRunAndTestQuery; the Guid part plays no role.
			/// </summary>
			internal static bool IsNotSkippedForRunAndTestQuery(Pair<Guid, string> f)
			{
				return !ESpace.baseFilesToSkipForRunAndTestQuery.Contains(f.Second);
			}

			/// <summary>
			/// False only for a live object whose cache properties are invalid. A zombie object
			/// passes whatever the state of its cache.
			/// </summary>
			internal static bool IsZombieOrHasValidCache(AbstractObject obj)
			{
				return obj.IsZombie || !obj.HasInvalidCacheProperties;
			}

			/// <summary>
			/// Forces a name-clash check with the ChangedProperty reason and true as the second
			/// argument.
			/// </summary>
			internal static void ForceNameClashOnChangedProperty(AbstractObject obj)
			{
				obj.ForceNameClash(RefreshReason.ChangedProperty, true);
			}

			internal static bool HasCompoundType(ITreeElementWithTypeHierarchyRoot elem)
			{
				return elem.Type.IsCompoundType();
			}

			/// <summary>
			/// Both generation counters are raised before ForceViewRefresh, so the refreshed view
			/// sees the new child collections and scope entries rather than what it cached earlier.
			/// </summary>
			internal static void RefreshTypeHierarchyRoot(ITreeElementWithTypeHierarchyRoot elem)
			{
				AbstractObject abstractObject = elem.AsAbstractObject;
				abstractObject.IncreaseChildCollectionsViewGeneration();
				abstractObject.IncreaseScopeEntryChildrenGeneration();
				abstractObject.ForceViewRefresh();
			}

			/// <summary>
			/// Both invalidation helpers call InvalidateIsDisabled; the two overload types let each
			/// be passed for its own collection.
			/// </summary>
			internal static void InvalidateListTypeIsDisabled(ListType t)
			{
				t.InvalidateIsDisabled();
			}

			internal static void InvalidateAnonymousStructureIsDisabled(AnonymousStructure t)
			{
				t.InvalidateIsDisabled();
			}

			/// <summary>
			/// The predicates from here to IsLoginLdapAction match fixed screen, action and
			/// variable names with EqualsIgnoreCase, so "configuration" matches "Configuration" but
			/// "Configurations" does not.
			/// </summary>
			internal static bool IsConfigurationScreen(Nodes.WebScreen screen)
			{
				return screen.DisplayName.EqualsIgnoreCase("Configuration");
			}

			internal static bool IsSaveScreenAction(Flows.WebScreenAction action)
			{
				return action.Name.EqualsIgnoreCase("Save");
			}

			/// <summary>
			/// Reads only the first assignment's variable text. An Assign with no assignments makes
			/// First throw InvalidOperationException. "Site.QueryPassword" matches here, but a
			/// plain "QueryPassword" does not.
			/// </summary>
			internal static bool AssignsSiteQueryPassword(Nodes.Assign assign)
			{
				return assign.Assignments.First<Assignment>().Variable.GetText().EqualsIgnoreCase("Site.QueryPassword");
			}

			internal static bool IsValidateCredentialsAction(Flows.UserAction action)
			{
				return action.Name.EqualsIgnoreCase("ValidateCredentials");
			}

			internal static bool AssignsQueryPassword(Nodes.Assign assign)
			{
				return assign.Assignments.First<Assignment>().Variable.GetText().EqualsIgnoreCase("QueryPassword");
			}

			internal static bool IsConfigureAuthenticationScreen(Nodes.WebScreen screen)
			{
				return screen.DisplayName.EqualsIgnoreCase("ConfigureAuthentication");
			}

			internal static bool IsSaveAuthenticationAction(Flows.WebScreenAction action)
			{
				return action.Name.EqualsIgnoreCase("Save");
			}

			/// <summary>
			/// True when the first assignment targets either Site.QueryPassword or
			/// Site.QueryPasswordNC. The variable text is read once for each comparison.
			/// </summary>
			internal static bool AssignsSiteQueryPasswordOrNC(Nodes.Assign assign)
			{
				return assign.Assignments.First<Assignment>().Variable.GetText().EqualsIgnoreCase("Site.QueryPassword") || assign.Assignments.First<Assignment>().Variable.GetText().EqualsIgnoreCase("Site.QueryPasswordNC");
			}

			internal static bool IsAuthenticationConfigurationScreen(Nodes.WebScreen screen)
			{
				return screen.DisplayName.EqualsIgnoreCase("ConfigureAuthentication");
			}

			internal static bool IsLdapTesterAction(Flows.WebScreenAction action)
			{
				return action.Name.EqualsIgnoreCase("LDAPTester");
			}

			internal static bool AssignsTestManagerPassword(Nodes.Assign assign)
			{
				return assign.Assignments.First<Assignment>().Variable.GetText().EqualsIgnoreCase("TestManagerPassword");
			}

			internal static bool IsLoginLdapAction(Flows.UserAction action)
			{
				return action.Name.EqualsIgnoreCase("User_LoginLDAP");
			}

			internal static bool AssignsLdapQueryPassword(Nodes.Assign assign)
			{
				return assign.Assignments.First<Assignment>().Variable.GetText().EqualsIgnoreCase("QueryPassword");
			}

			/// <summary>
			/// True when GetObjectsBlockingRebind yields no objects.
			/// </summary>
			internal static bool HasNoObjectsBlockingRebind(ParsedExpression e)
			{
				return e.GetObjectsBlockingRebind().IsEmpty<AbstractObject>();
			}

			/// <summary>
			/// Uses the key's ToString text and ignores the cache value.
			/// </summary>
			internal static string GetCacheKeyText(KeyValuePair<ObjectKey, VerifyCache> c)
			{
				return c.Key.ToString();
			}

			internal static bool IsErrorMessage(VerifyMessage m)
			{
				return m.IsError;
			}

			internal static ObjectKey GetObjectKey(AbstractObject o)
			{
				return o.Key;
			}

			internal static ObjectKey GetKey(AbstractObject o)
			{
				return o.Key;
			}

			internal static IEnumerable<AbstractMetadata> GetInitialMetadataItems(InitialMetadata m)
			{
				return m.Metadata;
			}

			/// <summary>
			/// Compares the original key with ObjectKey.Dummy using ==.
			/// </summary>
			internal static bool HasDummyOriginalKey(ISignatureVisibleReferenceElement e)
			{
				return e.OriginalKey == ObjectKey.Dummy;
			}

			/// <summary>
			/// True when the element has no descendants of type ITopLevelReferenceElement, as
			/// returned by GetAllChildrenOfType.
			/// </summary>
			internal static bool HasNoTopLevelReferenceChildren(ITopLevelReferenceElement elem)
			{
				return elem.AsAbstractObject.GetAllChildrenOfType<ITopLevelReferenceElement>().IsEmpty<ITopLevelReferenceElement>();
			}

			internal static void ClearRawProperties(AbstractObject c)
			{
				c.ClearRawProperties();
			}

			internal static bool IsHidden(ITopLevelReferenceElement r)
			{
				return r.Hidden;
			}

			internal static void DeleteReferenceElement(ITopLevelReferenceElement r)
			{
				r.TryDelete(false);
			}

			internal static bool IsRichWidgetsReference(Reference r)
			{
				return r.ReferenceKey == Constants.RichWidgetsESpaceKey;
			}

			internal static void DeleteAttributeValue(AbstractAttributeValue a)
			{
				a.Delete();
			}

			/// <summary>
			/// Replaces every occurrence of ESpace.oldCurvyCornersCondition with
			/// ESpace.newCurvyCornersCondition. The guard skips null scripts, which would throw in
			/// Contains, and leaves the property unwritten when the old text is absent.
			/// </summary>
			internal static void UpdateCurvyCornersCondition(Nodes.AbstractWebInteractiveContentNode node)
			{
				if (node.JavaScript.Value != null && node.JavaScript.Value.Contains(ESpace.oldCurvyCornersCondition))
				{
					node.JavaScript.Value = node.JavaScript.Value.Replace(ESpace.oldCurvyCornersCondition, ESpace.newCurvyCornersCondition);
				}
			}

			/// <summary>
			/// Matches the attribute name "style" in any case. A null attribute name yields false
			/// instead of throwing.
			/// </summary>
			internal static bool IsStyleProperty(ExtendedProperty e)
			{
				return e.AttributeName != null && e.AttributeName.EqualsIgnoreCase("style");
			}

			internal static void InvalidateQueryType(Nodes.AbstractQuery q)
			{
				q.InvalidateType();
			}

			/// <summary>
			/// Both synchronize helpers route to ScopeUtils.SyncronizeType. The widget interface in
			/// the signature picks the overload.
			/// </summary>
			internal static void SynchronizeRecordWidgetType(IRecordCompositeWidget w)
			{
				ScopeUtils.SyncronizeType(w);
			}

			internal static void SynchronizeRecordListWidgetType(IRecordListCompositeWidget w)
			{
				ScopeUtils.SyncronizeType(w);
			}

			/// <summary>
			/// True only when the attribute is set and has no parent attribute, so nested
			/// attributes are excluded.
			/// </summary>
			internal static bool IsTopLevelExcelAttribute(RecordListToExcelAttribute a)
			{
				return a.Attribute != null && a.AttributeParent == null;
			}

			/// <summary>
			/// Returns false for every input. As a Where filter it keeps nothing, and with Any it
			/// gives false.
			/// </summary>
			internal static bool NoPropertyMetadata(PropertyMetadata a)
			{
				return false;
			}

			/// <summary>
			/// Invalidates the top-level scope-entry caches of the data source's parent, not those
			/// of the data source itself.
			/// </summary>
			internal static void InvalidateParentScopeEntries(DataSource ds)
			{
				ds.Parent.InvalidateTopLevelScopeEntriesCaches();
			}

			/// <summary>
			/// Rebind runs first, with null. The verify cache is invalidated afterwards, because
			/// results cached before the rebind describe the old bindings.
			/// </summary>
			internal static void RebindExpression(ParsedExpression exp)
			{
				exp.Rebind(null);
				exp.InvalidateSelfVerifyCache();
			}

			/// <summary>
			/// Sets IsVisible to true unconditionally.
			/// </summary>
			internal static void MakeAttributeReferenceVisible(AttributeReference attrRef)
			{
				attrRef.IsVisible = true;
			}

			/// <summary>
			/// The three AddInvisibleReference helpers call the same generic ESpace method, typed
			/// for calculated, group-by and aggregate attributes.
			/// </summary>
			internal static void AddInvisibleReferenceToCalculatedAttribute(CalculatedAttribute ca)
			{
				ESpace.AddInvisibleAttributeReferenceIfNone<CalculatedAttribute>(ca);
			}

			internal static void AddInvisibleReferenceToGroupByAttribute(GroupByAttribute ga)
			{
				ESpace.AddInvisibleAttributeReferenceIfNone<GroupByAttribute>(ga);
			}

			internal static void AddInvisibleReferenceToAggregateAttribute(AggregateAttribute aa)
			{
				ESpace.AddInvisibleAttributeReferenceIfNone<AggregateAttribute>(aa);
			}

			internal static IEnumerable<JoinCondition> GetJoins(DataSetOperations.CombineSources combine)
			{
				return combine.Joins;
			}

			/// <summary>
			/// True only for JoinType.Full.
			/// </summary>
			internal static bool IsFullOuterJoin(JoinCondition jc)
			{
				return jc.JoinType == JoinType.Full;
			}

			internal static ObjectKey GetQueryKey(Nodes.SimpleQuery q)
			{
				return q.Key;
			}

			internal static bool IsInvalidQuery(Nodes.SimpleQuery q)
			{
				return !q.IsValid;
			}

			/// <summary>
			/// These QueryCondition predicates come in pairs, each the negation of the other, for
			/// the Inner and the Left join types.
			/// </summary>
			internal static bool IsInnerJoinCondition(QueryCondition qc)
			{
				return qc.JoinType == JoinType.Inner;
			}

			internal static bool IsNotInnerJoinCondition(QueryCondition qc)
			{
				return qc.JoinType != JoinType.Inner;
			}

			internal static bool IsLeftOuterJoinCondition(QueryCondition qc)
			{
				return qc.JoinType == JoinType.Left;
			}

			internal static bool IsNotLeftOuterJoinCondition(QueryCondition qc)
			{
				return qc.JoinType != JoinType.Left;
			}

			internal static bool IsSearchParameter(Variables.SimpleQueryParameter qp)
			{
				return qp.IsSearchParam;
			}

			/// <summary>
			/// Delegates to the parameter's IsUnused method.
			/// </summary>
			internal static bool IsUnusedParameter(Variables.SimpleQueryParameter qp)
			{
				return qp.IsUnused();
			}

			internal static string GetParameterName(Variables.SimpleQueryParameter qp)
			{
				return qp.Name;
			}

			internal static string GetDataSourceScopeName(DataSource ds)
			{
				return ds.NameForScope;
			}

			internal static string GetQueryParameterName(Variables.SimpleQueryParameter qparam)
			{
				return qparam.Name;
			}

			/// <summary>
			/// Returns the dictionary key, the parameter being replaced; the value of the pair is
			/// ignored.
			/// </summary>
			internal static Variables.SimpleQueryParameter GetReplacedParameter(KeyValuePair<Variables.SimpleQueryParameter, Variables.SimpleQueryParameter> kvp)
			{
				return kvp.Key;
			}

			/// <summary>
			/// True for any non-null instance.
			/// </summary>
			internal static bool IsReplacement(ParameterReplacement r)
			{
				return r != null;
			}

			internal static RegionReplacement CreateRegionReplacement(ParameterReplacement replacement, ServiceStudio.Presenter.TextSelection region)
			{
				return new RegionReplacement(replacement, region);
			}

			/// <summary>
			/// Start offset of the region, usable as a sort key: regions starting at 40 and at 12
			/// ordered ascending put 12 first.
			/// </summary>
			internal static int GetRegionStart(RegionReplacement a)
			{
				return a.Region.SelectionStart;
			}

			/// <summary>
			/// Drops the parameter and keeps only the region and the replacement text.
			/// </summary>
			internal static Pair<ServiceStudio.Presenter.TextSelection, string> ToRegionText(RegionReplacement a)
			{
				return Pair.Create<ServiceStudio.Presenter.TextSelection, string>(a.Region, a.Replacement.Replacement);
			}

			/// <summary>
			/// Returns its argument unchanged.
			/// </summary>
			internal static string Identity(string x)
			{
				return x;
			}

			/// <summary>
			/// Name of the entry's scope ancestor, not the name of the entry itself.
			/// </summary>
			internal static string GetScopeEntryAncestorName(ScopeEntry entry)
			{
				return entry.GetScopeEntryAncestor().Name;
			}

			/// <summary>
			/// Uses the DisplayValue of the call's reference as the function name.
			/// </summary>
			internal static string GetCalledFunctionName(CallFunction e)
			{
				return e.Reference.DisplayValue;
			}

			/// <summary>
			/// Runs the filter below over BuiltinFunctions.Functions on every call, then looks for
			/// the exact name. Default string equality is case-sensitive, so "Trim" and "trim"
			/// count as different names.
			/// </summary>
			internal static bool HasDifferentDatabaseSemantics(string fname)
			{
				return BuiltinFunctions.Functions.Where(IsServerQueryFunctionWithDifferentSemantics).Select(GetBuiltinFunctionName).Contains(fname);
			}

			/// <summary>
			/// True for a builtin that is visible in server queries and whose database and
			/// in-memory semantics are not equal.
			/// </summary>
			internal static bool IsServerQueryFunctionWithDifferentSemantics(global::ServiceStudio.Scope.BuiltinFunctions.BuiltinFunctionDescriptor builtIn)
			{
				return builtIn.IsVisibleInServerQueries && !builtIn.DBAndMemSemanticsAreEqual;
			}

			internal static string GetBuiltinFunctionName(global::ServiceStudio.Scope.BuiltinFunctions.BuiltinFunctionDescriptor builtIn)
			{
				return builtIn.Name;
			}

			/// <summary>
			/// True for any object that is not an Argument; subclasses of Argument also give false.
			/// </summary>
			internal static bool IsNotArgument(AbstractObject r)
			{
				return !(r is Argument);
			}

			/// <summary>
			/// True when the unary operator is Not.
			/// </summary>
			internal static bool IsNotOperation(UnaryOperation op)
			{
				return op.Operator == UnaryOperator.Not;
			}

			/// <summary>
			/// Needs Eq or NEq and at least one side of Text type, so a text compared with an
			/// integer still counts.
			/// </summary>
			internal static bool IsTextEqualityComparison(BinaryOperation binOp)
			{
				return binOp.Operator.IsOneOf(BinaryOperator.Eq, BinaryOperator.NEq) && (binOp.LeftSide.Type.Type.IsText() || binOp.RightSide.Type.Type.IsText());
			}

			/// <summary>
			/// Call GetQueryConditionExpression only where this holds: its as-cast gives null for
			/// any other parent, and reading Condition then throws.
			/// </summary>
			internal static bool IsInsideQueryCondition(AbstractObject referer)
			{
				return referer.GetParent() is QueryCondition;
			}

			internal static AbstractExpression GetQueryConditionExpression(AbstractObject referer)
			{
				return (referer.GetParent() as QueryCondition).Condition;
			}

			/// <summary>
			/// True only for the DontTranslate behavior.
			/// </summary>
			internal static bool IsNotTranslated(TextResource tr)
			{
				return tr.TranslationBehavior == TranslationBehavior.DontTranslate;
			}

			/// <summary>
			/// Converts the output parameter using the LocalVariable kind singleton.
			/// </summary>
			internal static void ConvertToLocalVariable(Variables.GenericOutputParameter op)
			{
				op.ConvertTo(Variables.AbstractScopedVariableWithDefaultValueKind<Variables.LocalVariable.Kind>.Instance);
			}

			/// <summary>
			/// Clears the property's reference to its widget value when that widget and the
			/// property's parent widget have different nearest AbstractWebContentNode ancestors.
			/// ReferenceEquals treats two null ancestors as the same, so the reference stays. A
			/// value or parent that is not a widget is left alone.
			/// </summary>
			internal static void ClearWidgetReferenceOutsideContent(CustomProperty prop)
			{
				IWidget valueWidget = prop.Value as IWidget;
				IWidget parentWidget = prop.Parent as IWidget;
				if (valueWidget != null && parentWidget != null)
				{
					Nodes.AbstractWebContentNode valueContent = valueWidget.AsAbstractObject.FindParent<Nodes.AbstractWebContentNode>();
					Nodes.AbstractWebContentNode parentContent = parentWidget.AsAbstractObject.FindParent<Nodes.AbstractWebContentNode>();
					if (!ReferenceEquals(valueContent, parentContent))
					{
						((IReferer)prop).ReplaceReferences(valueWidget.AsAbstractObject, null);
					}
				}
			}

			internal static bool IsRichWidgetsModuleReference(Reference r)
			{
				return r.ReferenceKey == Constants.RichWidgetsESpaceKey;
			}

			/// <summary>
			/// Both original-key checks compare with ESpace static keys using ==.
			/// </summary>
			internal static bool IsFeedbackMessageAction(ReferenceAction ra)
			{
				return ra.OriginalKey == ESpace.FeedbackMessageKey;
			}

			internal static bool IsEncodeInput(Variables.ReferenceGenericInputParameter i)
			{
				return i.OriginalKey == ESpace.EncodeInputKey;
			}

			/// <summary>
			/// Finds the message and encode arguments by parameter key; SingleOrDefault throws if
			/// more than one argument matches. When the encode value is the literal True, a message
			/// Msg becomes "EncodeHtml(Msg)". A False or non-literal value leaves the message as it
			/// is. The encode argument is deleted in every case.
			/// </summary>
			internal static void EncodeFeedbackMessageArgument(Nodes.AbstractExecuteAction executeAction)
			{
				Argument messageArgument = executeAction.Arguments.SingleOrDefault<Argument>(IsMessageArgument);
				Argument encodeArgument = executeAction.Arguments.SingleOrDefault<Argument>(IsEncodeArgument);
				if (encodeArgument.Value.AsBooleanLiteral().GetValueOrDefault())
				{
					messageArgument.SetValue("EncodeHtml(" + messageArgument.Value.DisplayName + ")");
				}
				encodeArgument.Delete();
			}

			/// <summary>
			/// An argument whose parameter is not a ReferenceGenericInputParameter gives false.
			/// </summary>
			internal static bool IsMessageArgument(Argument a)
			{
				Variables.ReferenceGenericInputParameter parameter = a.Parameter as Variables.ReferenceGenericInputParameter;
				return parameter != null && parameter.OriginalKey == ESpace.MessageInputKey;
			}

			internal static bool IsEncodeArgument(Argument a)
			{
				Variables.ReferenceGenericInputParameter parameter = a.Parameter as Variables.ReferenceGenericInputParameter;
				return parameter != null && parameter.OriginalKey == ESpace.EncodeInputKey;
			}

			/// <summary>
			/// The overloads from here to IsFromSystemStructure(AbstractMetadata) each read the
			/// FromSystemStructure flag of one element type. When one is passed as a method group,
			/// the compiler picks the overload that matches the delegate's parameter type.
			/// </summary>
			internal static bool IsFromSystemStructure(Flows.Process x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(Flows.WebFlow x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(NRFlows.WebFlow x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(Flows.SMSFlow x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(Flows.UserAction x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(Flows.ServiceAPIMethod x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(NRFlows.ClientActionFlow x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(Flows.AbstractSystemServerAction x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(NRFlows.AbstractSystemClientAction x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(WebService x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(WebReference x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(Entity x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(Structure x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(Variables.ClientVariable x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(Variables.SessionVariable x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(Variables.SiteProperty x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(Timer x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(Role x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(SystemRole x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(UserException x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(RoleException x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(Image x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(Locale x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(Resource x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(Script x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(Reference x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(AnonymousStructure x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(ListType x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(Flows.EntityDiagram x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(ScriptFlows.UserScriptAction x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(BuiltinScriptAction x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(MetaEntity x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(ScriptFlows.Tutorial x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(ScriptFlows.TutorialBlock x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(ScriptFlows.ContextualTutorial x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(Theme x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(NewRuntime.Theme x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(TestFlows.TestCase x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(TestCaseFolder x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(TestFlows.TestStub x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(CustomClient x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(CustomService x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(ScriptDependency x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(ModelFolder x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(AbstractReferenceableDatabaseView x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(InitialMetadata x)
			{
				return x.FromSystemStructure;
			}

			internal static bool IsFromSystemStructure(AbstractMetadata x)
			{
				return x.FromSystemStructure;
			}

			/// <summary>
			/// The helpers from here to the end each take an ESpace and read or write one of its
			/// properties, so they can serve as getter and setter delegates. SetName calls the
			/// ESpace SetName method instead of assigning to the property.
			/// </summary>
			internal static string GetName(ESpace obj)
			{
				return obj.Name;
			}

			internal static void SetName(ESpace obj, string val)
			{
				obj.SetName(val);
			}

			internal static string GetDescription(ESpace obj)
			{
				return obj.Description;
			}

			internal static void SetDescription(ESpace obj, string val)
			{
				obj.Description = val;
			}

			internal static DBMSType GetDBMS(ESpace obj)
			{
				return obj.DBMS;
			}

			internal static void SetDBMS(ESpace obj, DBMSType val)
			{
				obj.DBMS = val;
			}

			internal static bool GetIsUserProvider(ESpace obj)
			{
				return obj.IsUserProvider;
			}

			internal static void SetIsUserProvider(ESpace obj, bool val)
			{
				obj.IsUserProvider = val;
			}

			internal static string GetUserProviderESpaceName(ESpace obj)
			{
				return obj.UserProviderESpaceName;
			}

			internal static void SetUserProviderESpaceName(ESpace obj, string val)
			{
				obj.UserProviderESpaceName = val;
			}

			internal static ObjectKey GetUserProviderESpaceKey(ESpace obj)
			{
				return obj.UserProviderESpaceKey;
			}

			internal static void SetUserProviderESpaceKey(ESpace obj, ObjectKey val)
			{
				obj.UserProviderESpaceKey = val;
			}

			/// <summary>
			/// UsesLicensedCache has only a getter here.
			/// </summary>
			internal static bool GetUsesLicensedCache(ESpace obj)
			{
				return obj.UsesLicensedCache;
			}

			/// <summary>
			/// The image is handed over as the same byte array reference in both directions.
			/// </summary>
			internal static byte[] GetImage(ESpace obj)
			{
				return obj.Image;
			}

			internal static void SetImage(ESpace obj, byte[] val)
			{
				obj.Image = val;
			}

			internal static AbstractTheme GetDefaultTheme(ESpace obj)
			{
				return obj.DefaultTheme;
			}

			internal static void SetDefaultTheme(ESpace obj, AbstractTheme val)
			{
				obj.DefaultTheme = val;
			}

			/// <summary>
			/// PreviousValue accessors exist for DefaultTheme, DefaultThemeNewRuntime,
			/// DefaultScreen, SplashScreen and GlobalErrorHandler. Each is read and written
			/// separately from its main value.
			/// </summary>
			internal static PreviousValue GetPreviousDefaultThemeValue(ESpace obj)
			{
				return obj.PreviousDefaultThemeValue;
			}

			internal static void SetPreviousDefaultThemeValue(ESpace obj, PreviousValue val)
			{
				obj.PreviousDefaultThemeValue = val;
			}

			internal static NewRuntime.AbstractTheme GetDefaultThemeNewRuntime(ESpace obj)
			{
				return obj.DefaultThemeNewRuntime;
			}

			internal static void SetDefaultThemeNewRuntime(ESpace obj, NewRuntime.AbstractTheme val)
			{
				obj.DefaultThemeNewRuntime = val;
			}

			internal static PreviousValue GetPreviousDefaultThemeNewRuntimeValue(ESpace obj)
			{
				return obj.PreviousDefaultThemeNewRuntimeValue;
			}

			internal static void SetPreviousDefaultThemeNewRuntimeValue(ESpace obj, PreviousValue val)
			{
				obj.PreviousDefaultThemeNewRuntimeValue = val;
			}

			internal static JQueryVersion GetJQueryVersion(ESpace obj)
			{
				return obj.JQueryVersion;
			}

			internal static void SetJQueryVersion(ESpace obj, JQueryVersion val)
			{
				obj.JQueryVersion = val;
			}

			internal static IWebDestinationWithUrl GetDefaultScreen(ESpace obj)
			{
				return obj.DefaultScreen;
			}

			internal static void SetDefaultScreen(ESpace obj, IWebDestinationWithUrl val)
			{
				obj.DefaultScreen = val;
			}

			internal static PreviousValue GetPreviousDefaultScreenValue(ESpace obj)
			{
				return obj.PreviousDefaultScreenValue;
			}

			internal static void SetPreviousDefaultScreenValue(ESpace obj, PreviousValue val)
			{
				obj.PreviousDefaultScreenValue = val;
			}

			internal static IWebDestinationWithUrl GetSplashScreen(ESpace obj)
			{
				return obj.SplashScreen;
			}

			internal static void SetSplashScreen(ESpace obj, IWebDestinationWithUrl val)
			{
				obj.SplashScreen = val;
			}

			internal static PreviousValue GetPreviousSplashScreenValue(ESpace obj)
			{
				return obj.PreviousSplashScreenValue;
			}

			internal static void SetPreviousSplashScreenValue(ESpace obj, PreviousValue val)
			{
				obj.PreviousSplashScreenValue = val;
			}

			internal static IExceptionHandler GetGlobalErrorHandler(ESpace obj)
			{
				return obj.GlobalErrorHandler;
			}

			internal static void SetGlobalErrorHandler(ESpace obj, IExceptionHandler val)
			{
				obj.GlobalErrorHandler = val;
			}

			internal static PreviousValue GetPreviousGlobalErrorHandlerValue(ESpace obj)
			{
				return obj.PreviousGlobalErrorHandlerValue;
			}

			internal static void SetPreviousGlobalErrorHandlerValue(ESpace obj, PreviousValue val)
			{
				obj.PreviousGlobalErrorHandlerValue = val;
			}

			internal static bool GetUseThemeErrorHandler(ESpace obj)
			{
				return obj.UseThemeErrorHandler;
			}

			internal static void SetUseThemeErrorHandler(ESpace obj, bool val)
			{
				obj.UseThemeErrorHandler = val;
			}

			internal static TransitionType GetDefaultTransition(ESpace obj)
			{
				return obj.DefaultTransition;
			}

			internal static void SetDefaultTransition(ESpace obj, TransitionType val)
			{
				obj.DefaultTransition = val;
			}

			/// <summary>
			/// Timeout is nullable, and null passes through unchanged in both directions.
			/// </summary>
			internal static int? GetTimeout(ESpace obj)
			{
				return obj.Timeout;
			}

			internal static void SetTimeout(ESpace obj, int? val)
			{
				obj.Timeout = val;
			}

			/// <summary>
			/// Each validator message kind has a getter and setter pair, except TimeValidatorMsg,
			/// which has only a getter here.
			/// </summary>
			internal static string GetMandatoryValidatorMsg(ESpace obj)
			{
				return obj.MandatoryValidatorMsg;
			}

			internal static void SetMandatoryValidatorMsg(ESpace obj, string val)
			{
				obj.MandatoryValidatorMsg = val;
			}

			internal static string GetIntegerValidatorMsg(ESpace obj)
			{
				return obj.IntegerValidatorMsg;
			}

			internal static void SetIntegerValidatorMsg(ESpace obj, string val)
			{
				obj.IntegerValidatorMsg = val;
			}

			internal static string GetDecimalValidatorMsg(ESpace obj)
			{
				return obj.DecimalValidatorMsg;
			}

			internal static void SetDecimalValidatorMsg(ESpace obj, string val)
			{
				obj.DecimalValidatorMsg = val;
			}

			internal static string GetCurrencyValidatorMsg(ESpace obj)
			{
				return obj.CurrencyValidatorMsg;
			}

			internal static void SetCurrencyValidatorMsg(ESpace obj, string val)
			{
				obj.CurrencyValidatorMsg = val;
			}

			internal static string GetDateValidatorMsg(ESpace obj)
			{
				return obj.DateValidatorMsg;
			}

			internal static void SetDateValidatorMsg(ESpace obj, string val)
			{
				obj.DateValidatorMsg = val;
			}

			internal static string GetTimeValidatorMsg(ESpace obj)
			{
				return obj.TimeValidatorMsg;
			}
		}
	}
}
