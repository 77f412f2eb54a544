/*
 * Defines two flow-node kinds: a node that holds JavaScript source with typed input and output
 * parameters, and an e-mail node whose address expressions are set through locked, undo-recorded
 * setters. For the JavaScript node, the source text drives several things: verification (missing
 * source, syntax errors, size warning, async use inside functions), async detection through
 * $resolve/$reject, and lightweight-expression matching of $parameters and $actions references.
 * The property-descriptor lists are static, built lazily and shared by every instance. A change to
 * the source clears the parameters' verification caches and the async flag, and async changes
 * reach an async-capable parent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System;
using ServiceStudio.Verify;
using ServiceStudio.Undo;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using BridaNia.Model.Implementation;
using ServiceStudio.Import;
using ServiceStudio.ExpressionParser;
using ServiceStudio.LightweightExpressions;
using ServiceStudio.Expressions;
using ServiceStudio.JavascriptExpressions;
using ServiceStudio.Properties;
using ServiceStudio.Model.API;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using BridaNia.MetaModel;
using BridaNia.Model;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.ModelFeatures;
using BridaNia.Model.UI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI;
using static BridaNia.Model.Enumerations.CultureExtensions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;


namespace ServiceStudio.Model {
	public static partial class NRNodes
	{
		#region JavascriptNode

		public sealed partial class JavascriptNode : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IJavaScriptNode, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript, ServiceStudio.Model.Interfaces.IObjectWithSyntaxValidation, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IWatchable, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IParent<ServiceStudio.JavascriptExpressions.JavascriptExpression>, ServiceStudio.Model.Interfaces.IObjectWithLightweightExpressions
		{
			/// <summary>
			/// Shared by all JavascriptNode instances and filled on the first read of
			/// SpecificPropertyCollection.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			/// <summary>
			/// Created empty inside PropertyCollection; whatever it holds is placed ahead of the
			/// specific descriptors in the merged list.
			/// </summary>
			private static List<IPropertyDescriptor> inheritedProperties;
			/// <summary>
			/// Merged descriptor list, built once under the type lock in PropertyCollection and
			/// then returned as the same instance to every caller.
			/// </summary>
			private static List<IPropertyDescriptor> propertyCollection;
			#region Refresh

			/// <summary>
			/// Only imported or merged objects clear every cached property, and they do so before
			/// the base refresh runs. Any other refresh reason keeps the caches as they are.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
					InvalidateAllCacheProperties();
				}
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
			}

			#endregion

			#region Interface implementation

			bool ServiceStudio.Model.Interfaces.IObjectWithWritableName.NameIsOptional { get { return false; } }

			ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor ServiceStudio.Model.Interfaces.IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }

			PropertyMetadata ServiceStudio.Model.Interfaces.IObjectWithDescription.DescriptionPropertyMetadata { get { return DescriptionPropertyMetadata; } }
			string ServiceStudio.Model.Interfaces.IObjectWithDescription.CompleteDescription { get { return Description; } }
			
			#endregion //Interface implementation

			#region Properties

			/// <summary>
			/// Specific node properties (doesn't consider the inherited ones)
			/// </summary>
			protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
				get {
					// No lock is taken here, but the first build normally comes through
					// PropertyCollection, which calls this getter while holding the type lock.
					if(specificProperties == null) {
						specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>() {
						NamePropertyDescriptor, 
						DescriptionPropertyDescriptor,
						JavascriptSourcePropertyDescriptor,
						new ChildrenWrapperPropertyDescriptor(CollectionIndex.Arguments, "Arguments"),
						JsSourcePropertyDescriptor,
						HasSyntaxErrorsPropertyDescriptor,
                        IsAsyncJSPropertyDescriptor,
						CreatedByPropertyDescriptor, 
						LastModifiedByPropertyDescriptor, 
						LastModifiedDatePropertyDescriptor, 
						LastMergedByPropertyDescriptor, 
						LastMergedDatePropertyDescriptor,
						new ChildrenWrapperPropertyDescriptor(CollectionIndex.JSInputParameters, "JSInputParameters"),
						new ChildrenWrapperPropertyDescriptor(CollectionIndex.JSOutputParameters, "JSOutputParameters"),
						new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
						};
					}
					return specificProperties;
				}
			}


			/// <summary>
			/// Properties of this class, including the inherited ones
			/// </summary>
			protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
				get {
					// Locking on the type object serialises the first build across threads, so two
					// callers cannot each build and publish a different merged list.
					lock(typeof(JavascriptNode)) {
						if(inheritedProperties == null) {
							inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
						}
						if(propertyCollection == null) {
							propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
							// Order matters: inherited descriptors come first, then the specific
							// ones, and CustomizePropertiesOrder then rearranges this list in
							// place.
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);

							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}


			#endregion //Properties

			#region Invalidate

			/// <summary>
			/// Base invalidation runs first. Then, only when the JavaScript source property
			/// changed, every direct JS input and output parameter child drops its cached
			/// self-verification result.
			/// </summary>
			protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata) {
				base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
				if (metadata == JavascriptSourcePropertyMetadata) {
					this.GetDirectChildrenOfType<Variables.JSInputParameter>().Apply((o) => o.InvalidateSelfVerifyCache());
					this.GetDirectChildrenOfType<Variables.JSOutputParameter>().Apply((o) => o.InvalidateSelfVerifyCache());
				}
			}

			#endregion

			#region Get Usages

			protected override void InnerAddModelFeaturesUsages(Action<global::BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage) {
				base.InnerAddModelFeaturesUsages(addUsage);

				// The usage is reported once if at least one metadata child has a kind whose model
				// feature is null or is not ElementsMetadata. For example, a single metadata child
				// with a null feature adds it, while a node with no metadata adds nothing.
				if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
					addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
			}

			#endregion

			public override IEnumerable<AbstractObject> CustomViewChildren(bool groupByOwner, string folderName, ServiceStudio.Presenter.MergeContext context) {
				// Screen actions are listed only outside a merge; during a merge this folder falls
				// through to the base listing.
				if (folderName == "Screen Actions" && !context.IsMerge())
					return GetAvailableActions().OfType<global::ServiceStudio.Model.NRFlows.ClientScreenActionFlow>();
				// Non-screen actions are listed, but each ReferenceClientAction is replaced by its
				// parent reference. Distinct then collapses several actions from the same
				// reference into one entry.
				if (folderName == "Client Actions") //For reference client actions put the "target" as parent instead of the reference
					return this.GetAvailableActions().Where(a => !(a is global::ServiceStudio.Model.NRFlows.ClientScreenActionFlow)).Select(a => a.AsAbstractObject).Select(a => (a is ReferenceClientAction) ? ((ReferenceClientAction)a).ParentReference.AsAbstractObject() : a.AsAbstractObject()).Distinct();
				// Every other folder defers to the base, always with MergeContext.None whatever
				// context was passed in.
				return base.CustomViewChildren(groupByOwner, folderName, ServiceStudio.Presenter.MergeContext.None);
			}

			/// <summary>
			/// Builds the scope name by prefixing, e.g. role "Admin" gives "$roles.Admin" and
			/// action "Save" gives "$actions.Save".
			/// </summary>
			public static string GetScopeObjectRefNameForRole(string roleName) { return "$roles." + roleName; }
			public static string GetScopeObjectRefNameForAction(string actionName) { return "$actions." + actionName; }

			#region Parameters
			public ISSSequence<Variables.JSInputParameter> InputParameters
			{
				get { return JSInputParameters; }
			}

			public ISSSequence<Variables.JSOutputParameter> OutputParameters
			{
				get { return JSOutputParameters; }
			}

			/// <summary>
			/// Inputs are searched before outputs, so an input wins when both share a name.
			/// Matching ignores case and skips zombie parameters, and null comes back when nothing
			/// matches.
			/// </summary>
			public ServiceStudio.Model.Interfaces.IInputOrOutputParameter GetParameter(string name) {
				ServiceStudio.Model.Interfaces.IInputOrOutputParameter ret = JSInputParameters.FirstOrDefault(param => !param.IsZombie && StringUtils.EqualsIgnoreCase(param.Name, name));
				if (ret == null)
					ret = JSOutputParameters.FirstOrDefault(param => !param.IsZombie && StringUtils.EqualsIgnoreCase(param.Name, name));
				return ret;
			}


			/// <summary>
			/// Delegates to the JavascriptExpression helper, which creates or updates the
			/// expression held in the JavascriptSource property.
			/// </summary>
			public void SetJavascriptSource(string value) {
				JavascriptExpression.SetJavascriptExpression(this, JavascriptSourcePropertyDescriptor, value);
			}
			#endregion

			#region Verify

			// The line count from which the size warning is raised (the average-length limit beside it is 500).
			// chosen: the tree holds no value for this
			private const int LineCountForWarning = 500;

			/// <summary>
			/// A null source yields only the EmptyJs error and skips every later check. When syntax
			/// errors exist, the size check is skipped, but the async-function check and
			/// VerifyJavaScript still run.
			/// </summary>
			protected override void InnerVerifyNode(Action<VerifyMessage> addMessage) {
				base.InnerVerifyNode(addMessage);

				if (JavascriptSource == null) {
					addMessage(new VerifyMessage(this, JavascriptSourcePropertyDescriptor, VerifyMessageId.JavascriptNode_EmptyJs, Name));
				}
				else {
					//Raise error for having javascript syntax errors
					if (HasSyntaxErrors) {
						addMessage(new VerifyMessage(this, VerifyMessageId.JavascriptNode_SyntaxErrors, Name));
					}
					else {
						//Raise a warning if:
						//  1. Number of lines of the javascript source is at least the Maximum Number Lines For Warning.
						//  2. Average number of characters of the lines with more than 5 characters is at least 500.
						var lines = JavascriptSourceText.SafeSplit('\n');
						// Each line is trimmed, and only lines longer than 5 characters count
						// toward the average. For example, trimmed lengths 3, 400 and 700 give
						// eligible lengths 400 and 700, an average of 550, which raises the
						// warning.
						var eligableLineLengths = lines.Select(line => line.Trim().Length).Where(length => length > 5);
						// Guards against Average on an empty sequence, which throws; a source
						// whose lines are all short averages 0.
						double averageLength = (eligableLineLengths.IsEmpty()) ? 0 : eligableLineLengths.Average();
						// The count uses every line, including empty and short ones, so 500 blank
						// lines alone trigger the warning.
						if (lines.Count() >= LineCountForWarning || averageLength >= 500) {
							addMessage(new VerifyMessage(this, JavascriptSourcePropertyDescriptor, VerifyMessageId.JSNodeTooLarge, Name));
						}
					}
					
					//Async js nodes are not supported inside functions, so adding an error for that scenario
					var clientActionFlow = this.Parent as global::ServiceStudio.Model.NRFlows.ClientActionFlow;
					// Fires only when the parent is a client action flow that is both async and a
					// function; nodes under other parents skip this check.
					if (clientActionFlow != null && clientActionFlow.IsAsync && clientActionFlow.IsFunction)
						addMessage(new VerifyMessage(this, VerifyMessageId.InvalidFunction_UnsupportedAsyncJSNode, clientActionFlow.Name, Name));

					// Runs for any non-null source, whether or not syntax errors were found above.
					this.VerifyJavaScript(addMessage);
				}
			}

			PropertyDescriptor ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript.PropertyThatMayContainJavaScript {
				get { return JavascriptSourcePropertyDescriptor; }
			}

			/// <summary>
			/// A null context never excludes the node. Otherwise the node is kept out of scope
			/// exactly when it has no output parameters.
			/// </summary>
			public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
				if (context == null) return false;
				return OutputParameters.IsEmpty();
			}

			#endregion //Verify

			#region Helpers

			public string JavascriptSourceText {
				// Empty string when no source expression exists, so callers can split or measure
				// it without a null check.
				get { return JavascriptSource != null ? JavascriptSource.GetText() : string.Empty; }
			}

			public bool ActionIsAllowedInsideJavascriptNode(ServiceStudio.Model.Interfaces.IExecuteActionClientSideTarget action) {
				// Enumerates the full action list on every call, since GetAvailableActions is not
				// cached.
				return this.GetAvailableActions().Contains(action as ServiceStudio.Model.Interfaces.IAction);
			}

			/// <summary>
			/// Returns all available actions for javascript nodes,
			/// which means:
			///  - Screen actions (if applicable)
			///  - Client Actions
			///  - Reference Client Actions
			/// </summary>
			public IEnumerable<ServiceStudio.Model.Interfaces.IAction> GetAvailableActions() {
				// The result is built lazily by concatenation in this order: screen actions,
				// client action flows of the eSpace, then reference client actions. The eSpace is
				// scanned again each time the result is enumerated.
				var result = Enumerable.Empty<ServiceStudio.Model.Interfaces.IAction>();

				//Add screen actions for screens
				var screen = this.FindParent<ServiceStudio.Model.Interfaces.INodeWithScreenActions>();
				// Without an enclosing node that has screen actions, only the eSpace-wide actions
				// are returned.
				if (screen != null)
					result = result.Concat(screen.ScreenActions.OfType<global::ServiceStudio.Model.NRFlows.ClientScreenActionFlow>().Cast<ServiceStudio.Model.Interfaces.IAction>());

				result = result.Concat(this.OwnerESpace.GetAllChildrenOfType<global::ServiceStudio.Model.NRFlows.AbstractClientActionFlow>().Cast<ServiceStudio.Model.Interfaces.IAction>());
				result = result.Concat(this.OwnerESpace.GetAllChildrenOfType<ReferenceClientAction>().Cast<ServiceStudio.Model.Interfaces.IAction>());

				return result;
			}

			#region JS Lightweight Expression

			/// <summary>
			/// Every regex match is recorded with its index and length, even when no object
			/// resolves and obj stays null. A match whose parameter group succeeded is treated as
			/// $parameters; any other match is treated as $actions.
			/// </summary>
			private IEnumerable<IExpressionMatch> GetMatchesInJsSourceLightweightExpression(string value) {
				var foundSegments = new List<IExpressionMatch>();

				//Run regular expression in the source to search for Action's and Element's LwE
				foreach (Match segmentMatch in ScopeReferenceRegex.Matches(value)) {
					string matchedValue;
					string suffix;
					AbstractObject obj;

					//Look for parameters
					if (segmentMatch.Groups[ParameterGroup].Success) {
						suffix = "$parameters.";

						matchedValue = segmentMatch.Groups[ParameterGroup].Value;
						// GetParameter returns null for an unknown name, and obj then stays
						// null.
						obj = GetParameter(matchedValue)?.AsAbstractObject;
					}
					//Look for actions
					else {
						suffix = "$actions.";

						matchedValue = segmentMatch.Groups[ActionGroup].Value;
						// Case-insensitive lookup by name. GetAvailableActions is re-enumerated
						// for each match, and the first hit in its order wins.
						obj = GetAvailableActions().Select(a => a.AsAbstractObject).FirstOrDefault(act => act.Name.EqualsIgnoreCase(matchedValue));
					}

					foundSegments.Add(new ExpressionMatch(segmentMatch.Index, segmentMatch.Length, matchedValue, suffix, obj));
				}

				return foundSegments;
			}

			private bool IsValidObjectForRebindInJsSourceLightweightExpression(AbstractObject obj) {
				// An object can be rebound only if its kind appears among the keys of
				// KindsToPrefixes.
				return KindsToPrefixes.ContainsKey(obj.AbstractObjectKind);
			}

			#endregion

			#region IsAsync

			/// <summary>
			/// Returns false when there is no source. The parent's async caches are invalidated in
			/// either case, so an async-capable parent recomputes after every recalculation.
			/// </summary>
			private bool CalculateIsAsyncJS() {
				bool asyncJS = false;
				if (JavascriptSource != null) {
					asyncJS = IsJSNodeAsync();
				}

				InvalidateDependentCaches();

				return asyncJS;
			}

			private bool IsJSNodeAsync() {
				// A null text is treated as empty, so the regex below never sees null.
				string jsText = JavascriptSource.GetText() ?? string.Empty;

				//removing textual content in JS code (does not include interpolation) to avoid detecting use
				//of resolve/reject keywords in literal strings
				jsText = jsText.ReplaceStringLiterals(match => "'dummy'");
				
				//then remove comments
				jsText = StripJavascriptComments(jsText);

				// Either name is enough to mark the node async; the trailing \s*\(? is optional,
				// so "$resolve(x)", "$reject (e)" and a bare "$reject" all match.
				return Regex.IsMatch(jsText, "({0}\\s*\\(?)|({1}\\s*\\(?)".F(Regex.Escape("$resolve"), Regex.Escape("$reject")));
			}

            private string StripJavascriptComments(string value)
            {
                return value.WithoutBlockComments().WithoutLineComments();
            }

            #endregion IsAsync

            protected override void InnerOnPropertyUpdate(PropertyMetadata metadata) {
				if (metadata == JavascriptSourcePropertyMetadata) {
					// A source edit clears the cached async flag before the base update notifies
					// others, so readers recompute it from the new text.
					InvalidateIsAsyncJS();
				}
				base.InnerOnPropertyUpdate(metadata);
			}

			#endregion	//Helpers
			
			#region Parent / Child Relationship (IParent<JavascriptExpression>)

			string ServiceStudio.Model.Interfaces.IObjectWithLightweightExpressions.DisplayName { get { return this.Name; } }

			/// <summary>
			/// Requires that no source is set yet, installs the child as the source property and
			/// then raises the child-added hook. isLazyLoading is not used.
			/// </summary>
			void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.JavascriptExpressions.JavascriptExpression>.AddChild(ServiceStudio.JavascriptExpressions.JavascriptExpression child, bool isLazyLoading) {
				this.JavascriptSource.MustNotBeSet();
				SetJavascriptSource(child, SetReason.PropertyChanged);
				OnAfterChildAdded(child);
			}

			/// <summary>
			/// Requires that a source is set, then clears the property to null; the passed child is
			/// not compared with the current source.
			/// </summary>
			void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.JavascriptExpressions.JavascriptExpression>.RemoveChild(ServiceStudio.JavascriptExpressions.JavascriptExpression child) {
				this.JavascriptSource.MustBeSet();
				SetJavascriptSource(null, SetReason.PropertyChanged);
			}

			/// <summary>
			/// A change inside the expression is re-raised as a property update on this node, using
			/// the child's metadata. That metadata must be a PropertyMetadata, or the cast throws.
			/// </summary>
			void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.JavascriptExpressions.JavascriptExpression>.OnChildUpdate(ServiceStudio.JavascriptExpressions.JavascriptExpression child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
				this.JavascriptSource.MustBeSet();
				originalChangeMetadataOwner.MustBe(child); //The owner must be the "javascript expression" I added myself as the parent for, otherwise the owner class has a bug
				OnPropertyUpdate((PropertyMetadata)originalChangeMetadata);
			}

			CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ServiceStudio.JavascriptExpressions.JavascriptExpression>.GetChildCollectionMetadata(ServiceStudio.JavascriptExpressions.JavascriptExpression child) {
				// Every child maps to the same source collection metadata, since the node holds at
				// most one expression.
				return JavascriptSourceCollectionMetadata;
			}

			// The javascript expression stands in a property, not in a collection (as expressions do in AbstractObject).
			ISSCollection<ServiceStudio.JavascriptExpressions.JavascriptExpression> ServiceStudio.Model.Interfaces.IParent<ServiceStudio.JavascriptExpressions.JavascriptExpression>.GetChildCollection(ServiceStudio.JavascriptExpressions.JavascriptExpression child) {
				throw new InvalidOperationException();
			}

			#endregion


			/// <summary>
			/// Runs the base steps first, then makes an async parent recompute, because this node
			/// may have been what made it async.
			/// </summary>
			protected override void OnStartingToDelete() {
				base.OnStartingToDelete();
				this.InvalidateDependentCaches();
			}

			/// <summary>
			/// Only a parent implementing IAsyncAction is notified, and it propagates the
			/// invalidation recursively.
			/// </summary>
			private void InvalidateDependentCaches() {
				if (this.Parent is ServiceStudio.Model.Interfaces.IAsyncAction asyncActionParent)
					asyncActionParent.RecursivelyInvalidateIsAsync();
			}

            void ServiceStudio.Model.Interfaces.IObjectWithSyntaxValidation.SetHasSyntaxErrors(bool value) {
				// Written by the syntax validator; InnerVerifyNode reads this flag to choose
				// between the syntax-error message and the size check.
				HasSyntaxErrors = value;
            }

			public void ReplaceExtraReferences(AbstractObject previousObject, AbstractObject newObject, Action<AbstractObject, AbstractObject> replacement) {
			}

            public void ReplaceSuffixes(LightweightReferenceElement element, AbstractObject newObject) {
                // Nothing to do here. Watchables can only point to javascript segments ($parameters, $actions) and not tie any specific variables, so 
                // it doesn't make sense to keep track of the tied parameters or actions in the form tied$<object_id> (e.g. tiedVariable$123, tiedScreenVariable$82)
            }

			#region ServiceStudio.Model.Interfaces.IWatchable implementation

			/// <summary>
			/// Always true for this node kind.
			/// </summary>
			public bool IsIndeedWatchable { get { return true; } }

			#endregion

			private IEnumerable<AbstractMetadata> MetadataSource() {
				// Returns the live Metadata sequence itself, not a snapshot.
				return this.Metadata;
			}

			private IEnumerable<Variables.JSInputParameter> JSInputParametersSource() {
				return JSInputParameters;
			}

			private IEnumerable<Variables.JSOutputParameter> JSOutputParametersSource() {
				return JSOutputParameters;
			}

			private AbstractObject ForeignToLocal(AbstractObject obj) {
				// Maps an object from a foreign tree to its local counterpart through MatchTree.
				return MatchTree.ForeignToLocal(obj);
			}

			private AbstractObject ForeignToLocalObject(AbstractObject obj) {
				// Same mapping as ForeignToLocal, through the same MatchTree call.
				return MatchTree.ForeignToLocal(obj);
			}
		}
		#endregion

		#region SendEmail
		public sealed partial class SendEmail : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IWatchable, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithCalculatedName, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer {
			/// <summary>
			/// Backing fields for the CC and BCC address expressions; in this code they are written
			/// only by SetCC and SetBCC.
			/// </summary>
			private AbstractExpression _cc;
			private AbstractExpression _bcc;

			#region Metadata

			/// <summary>
			/// A new wrapper is created on each read, and its lambda reads this.Metadata lazily, so
			/// it always reflects the current children with an identity mapping.
			/// </summary>
			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata { get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c); } }

			/// <summary>
			/// A missing TextResources container yields an empty sequence instead of null.
			/// </summary>
			IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources { get { return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); } }

			T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy) {
				// Created with this node as parent, a null second argument, and managedBy as the
				// only extra constructor argument.
				return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
			}

			void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
				// Converts the culture enumeration to a CultureInfo before delegating to the
				// instance method.
				CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			}

			void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
				CreateOrUpdateTranslationBehavior(id, behavior);
			}

			#endregion

			#region Abstract Node Kind

			/// <summary>
			/// Returns the single shared kind instance for this node's Kind type.
			/// </summary>
			public override sealed AbstractNodeKind AbstractNodeKind { get { return AbstractNodeKind<Kind>.Instance; } }

			#endregion

			#region Get Properties

			/// <summary>
			/// The value is first normalised, and only at creation is it made unique against
			/// clashing names. If the normalised value equals the current name, no undo entry or
			/// notification is made, but the name caches are still refreshed.
			/// </summary>
			private void SetName(string value, SetReason reason) {
				value = value.FixEmptyStringAndRemoveNewLines();
				if (reason == SetReason.Creation)
					value = NameClash(this, value);
				if (_name != value) {
					this.EnterWriteLock();

					try {
						// The before-change callback sees the old Name and the new value before
						// the field is written, unless the eSpace has switched it off.
						if (!this.OwnerESpace.SkipOnBeforeNameChange)
							this.CallOnBeforeNameChange(Name, value, reason);

						// The undo entry is recorded while the field still holds the old value,
						// which lets undo restore it.
						Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
						_name = value;
						RefreshNameCacheProperties();
						OnPropertyUpdate(NamePropertyMetadata);
					}
					finally {
						// The write lock is released even if the callback or notification throws.
						ExitWriteLock();
					}
				}
				else {
					RefreshNameCacheProperties();
				}
			}

			/// <summary>
			/// Compares by reference, so only a different expression instance triggers an undo
			/// entry. When SkipPropertyUpdate returns true, the field and undo entry still change,
			/// but no update is raised.
			/// </summary>
			private void SetFrom(ServiceStudio.Expressions.AbstractExpression value, SetReason reason) {
				if (_from != value) {
					EnterWriteLock();
					try {
						Undo.Operations.CreateChangeField(this, _fromGetter, _fromSetter, FromPropertyDescriptor.PropertyCSharpType);
						_from = value;
						if (!SkipPropertyUpdate(value))
							OnPropertyUpdate(FromPropertyMetadata);
					}
					finally {
						ExitWriteLock();
					}
				}
			}
			/// <summary>
			/// Same steps as SetFrom, applied to the To expression and its metadata.
			/// </summary>
			private void SetTo(ServiceStudio.Expressions.AbstractExpression value, SetReason reason) {
				if (_to != value) {
					EnterWriteLock();
					try {
						Undo.Operations.CreateChangeField(this, _toGetter, _toSetter, ToPropertyDescriptor.PropertyCSharpType);
						_to = value;
						if (!SkipPropertyUpdate(value))
							OnPropertyUpdate(ToPropertyMetadata);
					}
					finally {
						ExitWriteLock();
					}
				}
			}
			/// <summary>
			/// Same steps as SetFrom, writing _cc and raising CCPropertyMetadata unless the update
			/// is skipped.
			/// </summary>
			private void SetCC(ServiceStudio.Expressions.AbstractExpression value, SetReason reason) {
				if (_cc != value) {
					EnterWriteLock();
					try {
						Undo.Operations.CreateChangeField(this, _ccGetter, _ccSetter, CCPropertyDescriptor.PropertyCSharpType);
						_cc = value;
						if (!SkipPropertyUpdate(value))
							OnPropertyUpdate(CCPropertyMetadata);
					}
					finally {
						ExitWriteLock();
					}
				}
			}
			/// <summary>
			/// Same steps as SetFrom, writing _bcc and raising BCCPropertyMetadata unless the
			/// update is skipped.
			/// </summary>
			private void SetBCC(ServiceStudio.Expressions.AbstractExpression value, SetReason reason) {
				if (_bcc != value) {
					EnterWriteLock();
					try {
						Undo.Operations.CreateChangeField(this, _bccGetter, _bccSetter, BCCPropertyDescriptor.PropertyCSharpType);
						_bcc = value;
						if (!SkipPropertyUpdate(value))
							OnPropertyUpdate(BCCPropertyMetadata);
					}
					finally {
						ExitWriteLock();
					}
				}
			}

			#endregion
		}
		#endregion

	}
}
