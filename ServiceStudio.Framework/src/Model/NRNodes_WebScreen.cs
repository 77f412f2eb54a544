/*
 * Holds the serialization, merge, event, verification and property-update logic for a screen node.
 * Plain properties are saved as attributes, the image as a binary element, and the title
 * expression and permissions as child elements. Merging copies each property from the matched
 * foreign screen unless the match skips it. Property updates keep PageName and URLStructure
 * consistent with CustomURL, and keep Title and TitleExpression in step depending on whether
 * dynamic titles can be loaded. Changes to names, permissions, splash-screen status or the
 * compilation interface hash invalidate the verification caches or hashes of related nodes.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Framework.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	public static partial class NRNodes
	{
		public sealed partial class WebScreen : AbstractWebInteractiveContentNode, global::BridaNia.Model.IFlowNode, global::BridaNia.Model.IShareable<global::BridaNia.Model.UI.IScreen, global::BridaNia.Model.UI.IScreenSignature>, global::BridaNia.Model.IShareable<global::BridaNia.Model.UI.Mobile.IMobileScreen, global::BridaNia.Model.UI.Mobile.IMobileScreenSignature>, Interfaces.IClientSideDestination, Interfaces.IInputParametersProvider, Interfaces.INodeWithFlowInNameUsedInReference, Interfaces.IWebScreenWithCustomURL, Interfaces.IObjectWithDescription, Interfaces.IObjectWithCustomizableIcon, Interfaces.IObjectWithCustomCreateForProperty, Interfaces.IObjectWithUnusedParametersWarning {
			/// <summary>
			/// Shared by every WebScreen instance and filled lazily on first use of
			/// SpecificPropertyCollection.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			/// <summary>
			/// Holds only the inherited Name descriptor; it is combined with the specific list into
			/// propertyCollection.
			/// </summary>
			private static List<IPropertyDescriptor> inheritedProperties;
			/// <summary>
			/// Inherited descriptors followed by specific ones, then reordered by
			/// CustomizePropertiesOrder; built once and then returned as the same list.
			/// </summary>
			private static List<IPropertyDescriptor> propertyCollection;

			/// <summary>
			/// Each attribute is written only when saver.ShouldSave accepts it for this object, so
			/// values the saver chooses to omit stay out of the attribute list.
			/// </summary>
			public override void SavePropertyAttributes(IXmlSerializer saver) {
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, DescriptionPropertyMetadata))
					saver.AddAttribute(DescriptionPropertyMetadata, _description);

				if (saver.ShouldSave(this, TitlePropertyMetadata))
					saver.AddAttribute(TitlePropertyMetadata, _title);

				if (saver.ShouldSave(this, CustomURLPropertyMetadata))
					saver.AddAttribute(CustomURLPropertyMetadata, _customURL);

				if (saver.ShouldSave(this, PageNamePropertyMetadata))
					saver.AddAttribute(PageNamePropertyMetadata, _pageName);

				if (saver.ShouldSave(this, URLStructurePropertyMetadata))
					saver.AddAttribute(URLStructurePropertyMetadata, _urlStructure);

				if (saver.ShouldSave(this, PublicPropertyMetadata))
					saver.AddAttribute(PublicPropertyMetadata, _public);

				// TitleExpression is written as an attribute only when the saver does not store
				// expressions as elements. SaveChildren uses the opposite test, so the expression
				// is written in exactly one of the two places.
				if (!saver.SaveExpressionOrSQLExpressionAsElement(TitleExpressionPropertyMetadata)) {
					if (saver.ShouldSave(this, TitleExpressionPropertyMetadata))
						saver.AddAttribute(TitleExpressionPropertyMetadata, _titleExpression);
				}
			}

			public override void LoadPropertyElements(IObjectAttributeReader loader) {
				base.LoadPropertyElements(loader);
				// The image is read as a binary element rather than an attribute, matching
				// SavePropertyElements below.
				_image = loader.GetElementBinary(ImagePropertyMetadata);
			}

			public override void SavePropertyElements(IXmlSerializer saver) {
				base.SavePropertyElements(saver);

				if (saver.ShouldSave(this, ImagePropertyMetadata))
					saver.AddElement(ImagePropertyMetadata, _image);
			}

			protected override void InnerLoadChildren(IXmlDeserializer loader) {
				base.InnerLoadChildren(loader);

				// Mirrors SaveChildren: the title expression is read as a child element only when
				// the loader treats expressions as elements.
				if (loader.LoadExpressionOrSQLExpressionAsElement(TitleExpressionPropertyMetadata))
					loader.LoadChildren(this, TitleExpressionPropertyDescriptor.CollectionIndex);
				
				if (loader.ShouldLoad(NRNodes.WebScreen.PermissionsCollectionMetadata))
					loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Permissions);
			}

			public override void SaveChildren(IXmlSerializer saver) {
				base.SaveChildren(saver);

				if (saver.SaveExpressionOrSQLExpressionAsElement(TitleExpressionPropertyMetadata))
				{
					if (saver.ShouldSave(this, TitleExpressionPropertyMetadata))
						saver.SaveChild(TitleExpressionPropertyMetadata, TitleExpressionPropertyDescriptor.CollectionIndex, TitleExpression);
				}
				
				if (saver.ShouldSave(this, NRNodes.WebScreen.PermissionsCollectionMetadata))
					saver.SaveChildren<Permission>(this, NRNodes.WebScreen.PermissionsCollectionMetadata, Permissions.OrderBy(o => o.Key), Permissions.Count);
			}

			#region Visitor

			public bool HiddenWhenIndirectlyReferenced { get { return false; } }

			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
				return visitor.OnEnter(this);
			}

			protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
				visitor.OnExit(this);
			}
			#endregion Visitor

			#region Events

			/// <summary>
			/// After a merge, an update event fires for each of this screen's properties that
			/// wasSet reports, after the base class has raised its own.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(DescriptionPropertyMetadata))
					OnPropertyUpdate(DescriptionPropertyMetadata);

				if (wasSet(TitlePropertyMetadata))
					OnPropertyUpdate(TitlePropertyMetadata);

				if (wasSet(TitleExpressionPropertyMetadata))
					OnPropertyUpdate(TitleExpressionPropertyMetadata);

				if (wasSet(ImagePropertyMetadata))
					OnPropertyUpdate(ImagePropertyMetadata);

				if (wasSet(CustomURLPropertyMetadata))
					OnPropertyUpdate(CustomURLPropertyMetadata);

				if (wasSet(PageNamePropertyMetadata))
					OnPropertyUpdate(PageNamePropertyMetadata);

				if (wasSet(URLStructurePropertyMetadata))
					OnPropertyUpdate(URLStructurePropertyMetadata);

				if (wasSet(PublicPropertyMetadata))
					OnPropertyUpdate(PublicPropertyMetadata);
			}

			#endregion

			#region Merges

			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeRegularProperties(skippedProperties);
				// The cast assumes the match pairs this screen with another WebScreen; any other
				// foreign type throws an InvalidCastException.
				var foreignScreen = (NRNodes.WebScreen) Match.ForeignObject;
				// For each property the match either marks it skipped, collecting it in
				// skippedProperties for the caller, or copies the foreign value with
				// SetReason.Merge.
				if (Match.SkipProperty(DescriptionPropertyMetadata)) {
					skippedProperties.Add(DescriptionPropertyMetadata);
				} else {
					SetDescription(foreignScreen.Description, SetReason.Merge);
				}
				if (Match.SkipProperty(TitlePropertyMetadata)) {
					skippedProperties.Add(TitlePropertyMetadata);
				} else {
					SetTitle(foreignScreen.Title, SetReason.Merge);
				}
				if (Match.SkipProperty(ImagePropertyMetadata)) {
					skippedProperties.Add(ImagePropertyMetadata);
				} else {
					SetImage(foreignScreen.Image, SetReason.Merge);
				}
				if (Match.SkipProperty(CustomURLPropertyMetadata)) {
					skippedProperties.Add(CustomURLPropertyMetadata);
				} else {
					SetCustomURL(foreignScreen.CustomURL, SetReason.Merge);
				}
				if (Match.SkipProperty(PageNamePropertyMetadata)) {
					skippedProperties.Add(PageNamePropertyMetadata);
				} else {
					SetPageName(foreignScreen.PageName, SetReason.Merge);
				}
				if (Match.SkipProperty(URLStructurePropertyMetadata)) {
					skippedProperties.Add(URLStructurePropertyMetadata);
				} else {
					SetURLStructure(foreignScreen.URLStructure, SetReason.Merge);
				}
				if (Match.SkipProperty(PublicPropertyMetadata)) {
					skippedProperties.Add(PublicPropertyMetadata);
				} else {
					SetPublic(foreignScreen.Public, SetReason.Merge);
				}
			}
			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeExpressionsAndSQLExpressions(skippedProperties);
				var foreignScreen = (NRNodes.WebScreen) Match.ForeignObject;

				// A skipped title expression is recorded and nothing else is merged here.
				if (Match.SkipProperty(TitleExpressionPropertyMetadata, foreignScreen?.TitleExpression)) {
					skippedProperties.Add(TitleExpressionPropertyMetadata);
					return;
				}
				// Objects inside the foreign expression are mapped to their local counterparts
				// through MatchTree.ForeignToLocal while the expression is set on this screen.
				AbstractExpression.SetExpression(this, TitleExpressionPropertyDescriptor,
												foreignScreen.TitleExpression,
												obj => MatchTree.ForeignToLocal(obj));
				// The local expression takes over the foreign expression's match, and the match is
				// pointed back at the local copy, so later merge steps resolve to the expression
				// now owned by this screen.
				if (foreignScreen.TitleExpression != null) {
					TitleExpression.Match = foreignScreen.TitleExpression.Match;
					TitleExpression.Match.LocalObject = TitleExpression;
				}
			}
			#endregion Merges

			internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action) {
				base.ApplyToTextResources(action);
				// The literal Title is reported under the name "Title" only when it has
				// translation resources; the title expression instead reports its own resources.
				if (AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "Title", Title)) {
					action("Title", BridaNia.Model.Implementation.TextResourceType.Property, Title);
				}
				if (TitleExpression != null && AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "TitleExpression", TitleExpression)) {
					TitleExpression.ApplyToTextResources(action);
				}
			}

			#region Others

			/// <summary>
			/// Scope lookups for this screen go through a WebScreenScopeEntry wrapping the parent
			/// entry, the context and this node.
			/// </summary>
			public sealed override Scope.ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
				return new NRNodes.WebScreen.WebScreenScopeEntry(parent, context, this);
			}
			protected override ScopeCache CreateTopLevelScopeEntriesCache() {
				return new WebScreenScopeCache(this);
			} 
			#endregion Others

			#region IObjectWithDescription

			PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata {
				get { return NRNodes.WebScreen.DescriptionPropertyMetadata; }
			}
			string IObjectWithDescription.CompleteDescription {
				get { return Description; }
			}
			#endregion IObjectWithDescription

			protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
			{
				base.OnAfterCollectionUpdate(collection, reason);
				// Only creating or deleting a permission reacts here. Error handler nodes linking
				// into this screen then have their self-verification caches cleared so they are
				// verified again.
				if (ReferenceEquals(collection, NRNodes.WebScreen.PermissionsCollectionMetadata) && (reason == UpdateReason.ChildCreated || reason == UpdateReason.ChildDeleted))
				{
					var errorHandlers = InLinks.Select(link => link.SourceNode).OfType<Nodes.ErrorHandler>();
					errorHandlers.Apply(errorHandler => { errorHandler.InvalidateSelfVerifyCache(); });
				}
			}

			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
					{
						// The order of this list is the order used before CustomizePropertiesOrder
						// reorders the combined collection.
						specificProperties = new List<IPropertyDescriptor> {
							DescriptionPropertyDescriptor, 
							TitlePropertyDescriptor, 
							TitleExpressionPropertyDescriptor, 
							ImagePropertyDescriptor, 
							PublicPropertyDescriptor, 
							new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Permissions, "Permissions"), 
							new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.OnInitialize, "OnInitialize"), 
							new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.OnReady, "OnReady"), 
							new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.OnRender, "OnRender"), 
							new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.OnDestroy, "OnDestroy"), 
							new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.StyleSheet, "StyleSheet"), 
							CustomURLPropertyDescriptor, 
							PageNamePropertyDescriptor, 
							URLStructurePropertyDescriptor, 
							new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ScriptDependencies, "ScriptDependencies")
						};
					}
					return specificProperties;
				}
			}
			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// Locking on the type keeps concurrent callers from building the shared lists
					// twice; SpecificPropertyCollection is also first read inside this lock.
					lock (typeof (NRNodes.WebScreen))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<IPropertyDescriptor> { NRNodes.AbstractContentNode.NamePropertyDescriptor };
						}
						if (propertyCollection == null)
						{
							propertyCollection = new List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}
			/// <summary>
			/// When this screen's compilation interface changes, custom event handlers whose
			/// Handler is this screen must verify again. Navigation nodes whose destination is this
			/// screen get their compilation interface hashes invalidated, so dependents of those
			/// nodes are refreshed in turn.
			/// </summary>
			protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated() {
				base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
				this.ReferersOfType<CustomEventHandler>().Where(e => e.Handler == this).Apply(o => {
					o.InvalidateSelfVerifyCache();
				});
				this.ReferersOfType<Nodes.AbstractGoToDestinationNode>().Where(e => e.GetDestination() == this).Apply(o => {
					o.InvalidateHashes(HashType.CompilationInterface);
				});
			}

			/// <summary>
			/// Each SEO property whose value would be saved in the OML records a use of the
			/// SEOReactive feature. The Public flag records PublicNRScreens instead.
			/// </summary>
			protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
			{
				base.InnerAddModelFeaturesUsages(addUsage);
				if (BaseXmlSerializer.ValueIsSavedInOml(_customURL))
					addUsage(ModelFeatures.ModelFeatures.SEOReactive, CustomURLPropertyDescriptor);
				if (BaseXmlSerializer.ValueIsSavedInOml(_pageName))
					addUsage(ModelFeatures.ModelFeatures.SEOReactive, PageNamePropertyDescriptor);
				if (BaseXmlSerializer.ValueIsSavedInOml(_urlStructure))
					addUsage(ModelFeatures.ModelFeatures.SEOReactive, URLStructurePropertyDescriptor);
				if (BaseXmlSerializer.ValueIsSavedInOml(_public))
					addUsage(ModelFeatures.ModelFeatures.PublicNRScreens, PublicPropertyDescriptor);
			}
			#region Interfaces

			#region IDestination
			public bool IsFrequentDestination { get { return true; } }
			#endregion IDestination

			#region IObjectWithCustomizableIcon

			/// <summary>
			/// The icon is resolved through the node kind for this object.
			/// </summary>
			public override Icon Icon { [Profiling.PerfCheckpoint("IO.Model.WebScreen~Icon")] get { return AbstractNodeKind.GetIconForObject(this); } }

			#endregion IObjectWithCustomizableIcon

			#region IInputParametersProvider

			public override bool AllowsLinks { get { return false; } }

			#endregion IInputParametersProvider

			#region IWebScreen

			/// <summary>
			/// The explicit interface exposes only the image file name of the computed icon.
			/// </summary>
			string PluginAPI.Model.UI.IWebScreen.Icon { get { return Icon.ImageFile; } }
			#endregion

			#endregion Interfaces



			internal override void OnAfterRefererRemoved(IReferer referer) {
				base.OnAfterRefererRemoved(referer);
				// we want to invalidate model errors when screen is no longer the splashscreen
				if (referer == OwnerESpace && OwnerESpace.SplashScreen != this) {
					this.RecursiveInvalidateVerifyCache();
				}
			}

			internal override void OnAfterRefererAdded(IReferer referer) {
				base.OnAfterRefererAdded(referer);

				// we want to invalidate model errors when becomes the splashscreen
				if (referer == OwnerESpace && OwnerESpace.SplashScreen == this) {
					this.RecursiveInvalidateVerifyCache();
				}
			}

			/// <summary>
			/// All checks run only while CustomURL is on. Of the three page-name format checks,
			/// only the first that fails is reported: invalid characters, then start/end pattern,
			/// then a double slash. Reserved-name and duplicate checks still run for any non-empty
			/// page name.
			/// </summary>
			protected override void InnerVerifyNode(Action<VerifyMessage> addMessage) {
				base.InnerVerifyNode(addMessage);
				if (CustomURL) {
					if (!(PageName.IsNullOrEmpty())) {
						if (!PageNameValidCharactersRegex.IsMatch(PageName)) {
							addMessage(new VerifyMessage(this, PageNamePropertyDescriptor,
														 VerifyMessageId.SEOInvalidPageNameChars, PageName, Name));
						} else if (!PageNameValidStartAndEndRegex.IsMatch(PageName)) {
							addMessage(new VerifyMessage(this, PageNamePropertyDescriptor,
														 VerifyMessageId.SEOInvalidPageNamePattern));
						} else if (PageName.Contains("//")) {
							addMessage(new VerifyMessage(this, PageNamePropertyDescriptor,
														 VerifyMessageId.SEOInvalidPageNameDoubleSlash));
						}
						CheckReservedNames(addMessage);
						CheckDuplicatedPageNameValues(addMessage);
					} else {
						// An empty page name is reported as a required value only when the
						// SEOReactive feature can be used in the owning module.
						if (ModelFeatures.ModelFeatures.CanBeUsedInServiceStudio(ModelFeatures.ModelFeatures.SEOReactive,
																				OwnerESpace)) {
							addMessage(new VerifyMessage(this, PageNamePropertyDescriptor,
														VerifyMessageId.RequiredPropertyValue_PropertyIn,
														PageNamePropertyDescriptor.DisplayName,
														ModelExtensions.DisplayNameWithKind(this)));
						}
					}
						if (URLStructure == BridaNia.Model.Implementation.Enumerations.URLStructure.Path) {
						// In Path structure, mandatory inputs must come before optional ones. For
						// inputs [mandatory, optional, mandatory], lastmandatory is 2 and
						// firstoptional is 1, so the message is added. [mandatory, mandatory,
						// optional] gives 1 and 2, so no message. With no optional input,
						// firstoptional is -1 and nothing is reported.
						int lastmandatory = InputParameters.FindLastIndex(input => input.IsMandatory);
						int firstoptional = InputParameters.FindIndex(input => !input.IsMandatory);
						if (firstoptional != -1 && lastmandatory > firstoptional) {
							addMessage(new VerifyMessage(this, VerifyMessageId.SEOInvalidParamsOrder));
						}
					}
					// The module's default screen with CustomURL on always gets this message,
					// whatever its page name.
					if (this == OwnerESpace.DefaultScreen) {
						addMessage(new VerifyMessage(this, CustomURLPropertyDescriptor, VerifyMessageId.SEODefaultScreenPageRule));
					}
				}
			}


			protected override void InnerOnPropertyUpdate(PropertyMetadata metadata) {
				// when the CustomURL is turned off, PageName is nulled and URLStructure is set to URLStructureDefaultValue
				// when the CustomURL is turned on, PageName is the name of the Screen if the PageName is null
				if (metadata == CustomURLPropertyMetadata && CustomURL == false) {
					PageName = null;
					URLStructure = URLStructureDefaultValue;
				} else if (metadata == CustomURLPropertyMetadata && CustomURL && string.IsNullOrEmpty(PageName)) {
					PageName = Name;
				}

				// Renaming a screen or changing its page name can change the verification results
				// of other screens, so theirs are invalidated.
				if (metadata == NRNodes.AbstractContentNode.NamePropertyMetadata ||
					metadata == PageNamePropertyMetadata) {
					InvalidateScreensByPropertyMetadata(metadata);
				}
				

				// Without dynamic titles, TitleExpression is rebuilt as a text literal of Title,
				// and a null Title clears it.
				if (metadata == TitlePropertyMetadata && !ModelFeatures.ModelFeatures.CanBeLoaded(ModelFeatures.ModelFeatures.DynamicTitles)) {
					SetTitleExpression(Title == null ? null : ExpressionsBuilder.Instance.Literal(Title));
				} else if (metadata == TitleExpressionPropertyMetadata && ModelFeatures.ModelFeatures.CanBeLoaded(ModelFeatures.ModelFeatures.DynamicTitles)) {
					if (TitleExpression.IsTextLiteral()) {
						SetTitle(TitleExpression.AsTextLiteral(), SetReason.PropertyChanged);
					} else {
						SetTitle(null, SetReason.PropertyChanged);
					}

				}
				// The base handler runs only after the URL and title fields have been adjusted, so
				// it sees the final values.
				base.InnerOnPropertyUpdate(metadata);
			}

			private void InvalidateScreensByPropertyMetadata(PropertyMetadata metadata) {
				if (metadata == NRNodes.AbstractContentNode.NamePropertyMetadata || metadata == PageNamePropertyMetadata) {
					var allScreens = OwnerESpace.GetAllChildrenOfType<NRNodes.WebScreen>();

					foreach (var screen in allScreens) {
						// Screens are compared by key to skip this screen; only the other screens
						// in the module are invalidated.
						if (screen.Key != Key ) {
							screen.InvalidateSelfVerifyCache();
						}
					}
				}
			}

			/// <summary>
			/// Matches a reserved name against whole path segments of the lower-cased page name.
			/// For a reserved name Foo, the page names foo, foo/list, shop/foo and shop/foo/list
			/// match, but shop/food does not.
			/// </summary>
			private void CheckReservedNames(Action<VerifyMessage> addMessage) {
				// Returns with no messages unless CustomURL is on and PageName is non-empty, so it
				// can be called without the caller's guards.
				if (!CustomURL || PageName.IsNullOrEmpty()) {
					return;
				}

				foreach (string reservedName in ReservedNames) {
					//PageName is exactly the same as the reservedName OR startswith the reservedName OR ends with the reservedName OR contains the reservedName
					if (PageName.ToLower().EqualsIgnoreCase(reservedName) ||
						PageName.ToLower().StartsWith(reservedName.ToLower() + "/") ||
						PageName.ToLower().EndsWith("/" + reservedName.ToLower()) ||
						PageName.ToLower().Contains("/" + reservedName.ToLower() + "/")) {

						addMessage(new VerifyMessage(this, PageNamePropertyDescriptor,
													 VerifyMessageId.SEOReservedNamePageRule, Name, reservedName));
						// Only the first matching reserved name is reported, even if later ones
						// would also match.
						break;
					}
				}
			}
		}
	}
}
