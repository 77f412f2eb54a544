/*
 * Saves, loads, merges and maintains a send-email node that points at an email screen, holds
 * From/To/CC/BCC expressions, and carries argument and metadata child collections. Each expression
 * is stored either as an XML attribute or as a child element, so SavePropertyAttributes,
 * SaveChildren and InnerLoadChildren have to agree on that choice. The node's Name is calculated:
 * when CustomNameIsSuffix is set it is the screen-derived prefix plus CustomName, otherwise just
 * CustomName. InnerRefreshState keeps Name, CustomName and CustomNameIsSuffix consistent,
 * resynchronizes arguments when the screen changes, and on import or merge tries to rebind a
 * screen known only by its previous name. The flags refreshingName, settingName and
 * settingNameCacheProperties stop the name and its cached parts from updating each other in an
 * endless loop.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Scope;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Merge;
using ServiceStudio.Import;
using ServiceStudio.Telemetry;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Expressions;
using ServiceStudio.Properties;
using ServiceStudio.ServerCommunications;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public sealed partial class SendEmail : AbstractNode, ISendEmailNode, IInputParametersConsumer
		{
			private bool refreshingName; // set while the name is being refreshed
			private bool settingNameCacheProperties; // set while the name-dependent cached properties are refreshed
			private bool settingName; // set while the name is being set
			/// <summary>
			/// Shared by every SendEmail instance and built on the first read of
			/// SpecificPropertyCollection.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			/// <summary>
			/// Writes the scalar properties as attributes. Name is written only for doc savers,
			/// because it can be recalculated from CustomName and the screen.
			/// </summary>
			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if (saver.IsDocSaver)
				{
					saver.AddAttribute(NamePropertyMetadata, Name);
				}
				if (saver.ShouldSave(this, StoreContentPropertyMetadata))
				{
					saver.AddAttribute(StoreContentPropertyMetadata, _storeContent);
				}
				if (saver.ShouldSave(this, EmailScreenPropertyMetadata))
				{
					// The screen is saved as a reference, and SaveReference also receives the
					// previous-value metadata that belongs to that reference.
					saver.SaveReference(this, EmailScreenPropertyMetadata, PreviousEmailScreenValuePropertyMetadata, _emailScreen == null ? null : _emailScreen);
				}
				if (saver.ShouldSave(this, PreviousEmailScreenValuePropertyMetadata))
				{
					// The previous screen value is written only while no screen is bound. A
					// resolved reference therefore never carries a stale name into the file.
					if (_previousEmailScreenValue != null && _emailScreen == null)
					{
						saver.AddAttribute(PreviousEmailScreenValuePropertyMetadata, _previousEmailScreenValue);
					}
				}
				if (saver.ShouldSave(this, CustomNamePropertyMetadata))
				{
					saver.AddAttribute(CustomNamePropertyMetadata, _customName);
				}
				if (saver.ShouldSave(this, CustomNameIsSuffixPropertyMetadata))
				{
					saver.AddAttribute(CustomNameIsSuffixPropertyMetadata, _customNameIsSuffix);
				}
				// Each of From, To, CC and BCC is written here as an attribute only when the saver
				// does not store it as an element. In the element case SaveChildren writes it, and
				// InnerLoadChildren has to read it back from the same place.
				if (!saver.SaveExpressionOrSQLExpressionAsElement(FromPropertyMetadata) && saver.ShouldSave(this, FromPropertyMetadata))
				{
					saver.AddAttribute(FromPropertyMetadata, _from);
				}
				if (!saver.SaveExpressionOrSQLExpressionAsElement(ToPropertyMetadata) && saver.ShouldSave(this, ToPropertyMetadata))
				{
					saver.AddAttribute(ToPropertyMetadata, _to);
				}
				if (!saver.SaveExpressionOrSQLExpressionAsElement(CCPropertyMetadata) && saver.ShouldSave(this, CCPropertyMetadata))
				{
					saver.AddAttribute(CCPropertyMetadata, _cc);
				}
				if (!saver.SaveExpressionOrSQLExpressionAsElement(BCCPropertyMetadata) && saver.ShouldSave(this, BCCPropertyMetadata))
				{
					saver.AddAttribute(BCCPropertyMetadata, _bcc);
				}
			}

			/// <summary>
			/// Mirrors SaveChildren. It loads each expression as a child only when the loader
			/// reports that the expression was stored as an element, then loads the Arguments and
			/// Metadata collections.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				if (loader.LoadExpressionOrSQLExpressionAsElement(FromPropertyMetadata))
				{
					loader.LoadChildren(this, FromPropertyDescriptor.CollectionIndex);
				}
				if (loader.LoadExpressionOrSQLExpressionAsElement(ToPropertyMetadata))
				{
					loader.LoadChildren(this, ToPropertyDescriptor.CollectionIndex);
				}
				if (loader.LoadExpressionOrSQLExpressionAsElement(CCPropertyMetadata))
				{
					loader.LoadChildren(this, CCPropertyDescriptor.CollectionIndex);
				}
				if (loader.LoadExpressionOrSQLExpressionAsElement(BCCPropertyMetadata))
				{
					loader.LoadChildren(this, BCCPropertyDescriptor.CollectionIndex);
				}
				if (loader.ShouldLoad(ArgumentsCollectionMetadata))
				{
					loader.LoadChildren(this, CollectionIndex.Arguments);
				}
				if (loader.ShouldLoad(MetadataCollectionMetadata))
				{
					loader.LoadChildren(this, CollectionIndex.Metadata);
				}
			}

			/// <summary>
			/// Writes the expressions that are stored as elements, followed by the Arguments and
			/// Metadata collections.
			/// </summary>
			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				if (saver.SaveExpressionOrSQLExpressionAsElement(FromPropertyMetadata))
				{
					if (saver.ShouldSave(this, FromPropertyMetadata))
					{
						saver.SaveChild(FromPropertyMetadata, FromPropertyDescriptor.CollectionIndex, From);
					}
				}
				if (saver.SaveExpressionOrSQLExpressionAsElement(ToPropertyMetadata))
				{
					if (saver.ShouldSave(this, ToPropertyMetadata))
					{
						saver.SaveChild(ToPropertyMetadata, ToPropertyDescriptor.CollectionIndex, To);
					}
				}
				if (saver.SaveExpressionOrSQLExpressionAsElement(CCPropertyMetadata))
				{
					if (saver.ShouldSave(this, CCPropertyMetadata))
					{
						saver.SaveChild(CCPropertyMetadata, CCPropertyDescriptor.CollectionIndex, CC);
					}
				}
				if (saver.SaveExpressionOrSQLExpressionAsElement(BCCPropertyMetadata))
				{
					if (saver.ShouldSave(this, BCCPropertyMetadata))
					{
						saver.SaveChild(BCCPropertyMetadata, BCCPropertyDescriptor.CollectionIndex, BCC);
					}
				}
				if (saver.ShouldSave(this, ArgumentsCollectionMetadata))
				{
					// Arguments are sorted by Key, so the saved order is the same whatever their
					// order in memory.
					saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy((o) => o.Key), Arguments.Count);
				}
				if (saver.ShouldSave(this, MetadataCollectionMetadata))
				{
					saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
				}
			}

			/// <summary>
			/// Reacts only when the replaced object is the bound screen. If newObject is not an
			/// EmailScreen, the `as` cast yields null and the screen is cleared through
			/// SetEmailScreen.
			/// </summary>
			public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
			{
				base.ReplaceReferences(previousObject,newObject);
				if (_emailScreen != null)
				{
					if (Object.ReferenceEquals(previousObject, _emailScreen))
					{
						ServiceStudio.Model.Nodes.EmailScreen screen = newObject as ServiceStudio.Model.Nodes.EmailScreen;
						SetEmailScreen(screen, ServiceStudio.Model.SetReason.ReferenceReplaced);
					}
				}
			}

			/// <summary>
			/// Requires change tracking to be off, then clears the field directly instead of
			/// calling SetEmailScreen, so no setter logic runs.
			/// </summary>
			public override void CleanupReferences(AbstractObject previousObject)
			{
				base.CleanupReferences(previousObject);
				this.OwnerESpace.TrackChanges.MustBeFalse();
				if (_emailScreen != null)
				{
					if (Object.ReferenceEquals(previousObject, _emailScreen))
					{
						_emailScreen = null;
					}
				}
			}

			/// <summary>
			/// Yields the base class's referenced objects first, then the bound screen if there is
			/// one.
			/// </summary>
			public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects
			{
				get
				{
					foreach (AbstractObject r in base.ReferedObjects)
					{
						yield return r;
					}
					if (_emailScreen != null)
					{
						yield return _emailScreen;
					}
				}
			}

			#region IArgumentParametersConsumer Members

			/// <summary>
			/// No state is captured before arguments are synchronized, and the after-callback below
			/// does nothing with the null it receives.
			/// </summary>
			object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments()
			{
				return null;
			}

			void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization)
			{}

			/// <summary>
			/// Exposes the node's own Arguments collection through the generic consumer interface.
			/// </summary>
			IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments
			{
				get
				{
					return Arguments.Cast<IArgument<IInputParameter>>();
				}
			}

			/// <summary>
			/// The bound email screen supplies the parameters that the arguments are synchronized
			/// against. With no screen the provider is null.
			/// </summary>
			IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider
			{
				get
				{
					return EmailScreen;
				}
			}

			ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor
			{
				get
				{
					return EmailScreenPropertyDescriptor;
				}
			}

			PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue
			{
				get
				{
					return PreviousEmailScreenValue;
				}
			}

			/// <summary>
			/// New arguments created during synchronization are owned by this node.
			/// </summary>
			IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument()
			{
				return new Argument(this);
			}

			#endregion

			#region IInputParametersConsumer Members

			IInputParametersProvider IInputParametersConsumer.ParametersProvider
			{
				get
				{
					return EmailScreen;
				}
			}

			#endregion

			#region IObjectWithPropertiesReferedByName Members

			/// <summary>
			/// Returns true when the renamed object does not match the stored previous screen name,
			/// because nothing needs rebinding, and also when rebinding succeeds. It returns false
			/// when the names match but the object is not an EmailScreen, or when the name used in
			/// the reference differs, or when a validity check fails. Both comparisons ignore case,
			/// so a previous name "Welcome" matches a Name of "welcome".
			/// </summary>
			bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
			{
				bool result = true;
				string nameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference((AbstractObject)this);
				string refOldName = renamedObj.AsAbstractObject.Name;
				if (PreviousEmailScreenValue != null && refOldName.EqualsIgnoreCase(PreviousEmailScreenValue.PreviousName))
				{
					ServiceStudio.Model.Nodes.EmailScreen value = renamedObj as ServiceStudio.Model.Nodes.EmailScreen;
					if (value == null)
					{
						result = false;
					}
					else
					{
						if (nameUsedInReference.EqualsIgnoreCase(PreviousEmailScreenValue.PreviousNameUsedInReference) && EmailScreenPropertyDescriptor.IsValid(this, renamedObj) && this.IsValidValueForPropertyRebind(EmailScreenPropertyDescriptor, renamedObj))
						{
							// Binding the screen and clearing the previous value together marks
							// the reference as resolved.
							EmailScreen = value;
							PreviousEmailScreenValue = null;
						}
						else
						{
							result = false;
						}
					}
				}
				return result;
			}

			/// <summary>
			/// Yields at most one name: the remembered screen name, and only while that reference
			/// is unbound.
			/// </summary>
			IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
			{
				get
				{
					if (PreviousEmailScreenValue != null)
					{
						yield return PreviousEmailScreenValue.PreviousName;
					}
				}
			}

			/// <summary>
			/// After a merge, raises a property update for each of this node's properties that the
			/// merge set.
			/// </summary>
			protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet.Invoke(NamePropertyMetadata))
				{
					OnPropertyUpdate(NamePropertyMetadata);
				}
				if (wasSet.Invoke(FromPropertyMetadata))
				{
					OnPropertyUpdate(FromPropertyMetadata);
				}
				if (wasSet.Invoke(ToPropertyMetadata))
				{
					OnPropertyUpdate(ToPropertyMetadata);
				}
				if (wasSet.Invoke(CCPropertyMetadata))
				{
					OnPropertyUpdate(CCPropertyMetadata);
				}
				if (wasSet.Invoke(BCCPropertyMetadata))
				{
					OnPropertyUpdate(BCCPropertyMetadata);
				}
				if (wasSet.Invoke(StoreContentPropertyMetadata))
				{
					OnPropertyUpdate(StoreContentPropertyMetadata);
				}
				if (wasSet.Invoke(EmailScreenPropertyMetadata))
				{
					OnPropertyUpdate(EmailScreenPropertyMetadata);
				}
				if (wasSet.Invoke(PreviousEmailScreenValuePropertyMetadata))
				{
					OnPropertyUpdate(PreviousEmailScreenValuePropertyMetadata);
				}
				if (wasSet.Invoke(CustomNamePropertyMetadata))
				{
					OnPropertyUpdate(CustomNamePropertyMetadata);
				}
				if (wasSet.Invoke(CustomNameIsSuffixPropertyMetadata))
				{
					OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
				}
			}

			/// <summary>
			/// Copies each regular property from the matched foreign node unless the match says to
			/// skip it. Skipped properties are collected for the caller. The previous screen value
			/// is copied first, so the screen block below can overwrite it.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				var matchObject = (ServiceStudio.Model.Nodes.SendEmail)this.Match.ForeignObject;
				if (Match.SkipProperty(PreviousEmailScreenValuePropertyMetadata))
				{
					skippedProperties.Add(PreviousEmailScreenValuePropertyMetadata);
				}
				else
				{
					SetPreviousEmailScreenValue(matchObject.PreviousEmailScreenValue, ServiceStudio.Model.SetReason.Merge);
				}
				if (Match.SkipProperty(NamePropertyMetadata))
				{
					skippedProperties.Add(NamePropertyMetadata);
				}
				else
				{
					SetName(matchObject.Name, ServiceStudio.Model.SetReason.Merge);
				}
				if (Match.SkipProperty(StoreContentPropertyMetadata))
				{
					skippedProperties.Add(StoreContentPropertyMetadata);
				}
				else
				{
					SetStoreContent(matchObject.StoreContent, ServiceStudio.Model.SetReason.Merge);
				}
				if (Match.SkipProperty(EmailScreenPropertyMetadata))
				{
					skippedProperties.Add(EmailScreenPropertyMetadata);
				}
				else
				{
					var screen = matchObject.EmailScreen;
					// The foreign screen is mapped to its local counterpart. A counterpart that is
					// a zombie is treated as missing.
					var otherScreen = (screen == null ? null : (ServiceStudio.Model.Nodes.EmailScreen)this.MatchTree.ForeignToLocal(screen));
					if (otherScreen != null)
					{
						if (otherScreen.IsZombie)
						{
							otherScreen = null;
						}
					}
					// When the foreign node had a screen that has no live local counterpart, its
					// name is kept as the previous value so it can be rebound later. The screen
					// itself is then set to null.
					if (otherScreen == null)
					{
						if (screen != null)
						{
							IReferedByName reference = screen;
							PreviousEmailScreenValue = new PreviousValue(this, reference);
						}
					}
					SetEmailScreen(otherScreen, ServiceStudio.Model.SetReason.Merge);
				}
				if (Match.SkipProperty(CustomNamePropertyMetadata))
				{
					skippedProperties.Add(CustomNamePropertyMetadata);
				}
				else
				{
					SetCustomName(matchObject.CustomName, ServiceStudio.Model.SetReason.Merge);
				}
				if (Match.SkipProperty(CustomNameIsSuffixPropertyMetadata))
				{
					skippedProperties.Add(CustomNameIsSuffixPropertyMetadata);
				}
				else
				{
					SetCustomNameIsSuffix(matchObject.CustomNameIsSuffix, ServiceStudio.Model.SetReason.Merge);
				}
			}

			/// <summary>
			/// Copies each expression from the matched foreign node unless skipped. SetExpression
			/// maps the foreign references to local ones. The copied expression then takes over the
			/// foreign expression's match record, which is pointed back at the local copy.
			/// </summary>
			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeExpressionsAndSQLExpressions(skippedProperties);
				var matchObject = (ServiceStudio.Model.Nodes.SendEmail)this.Match.ForeignObject;
				if (Match.SkipProperty(FromPropertyMetadata, matchObject?.From))
				{
					skippedProperties.Add(FromPropertyMetadata);
				}
				else
				{
					AbstractExpression.SetExpression(this, FromPropertyDescriptor, matchObject.From, this.MatchTree.ForeignToLocal);
					if (matchObject.From != null)
					{
						From.Match = matchObject.From.Match;
						From.Match.LocalObject = From;
					}
				}
				if (Match.SkipProperty(ToPropertyMetadata, matchObject?.To))
				{
					skippedProperties.Add(ToPropertyMetadata);
				}
				else
				{
					AbstractExpression.SetExpression(this, ToPropertyDescriptor, matchObject.To, this.MatchTree.ForeignToLocal);
					if (matchObject.To != null)
					{
						To.Match = matchObject.To.Match;
						To.Match.LocalObject = To;
					}
				}
				if (Match.SkipProperty(CCPropertyMetadata, matchObject?.CC))
				{
					skippedProperties.Add(CCPropertyMetadata);
				}
				else
				{
					AbstractExpression.SetExpression(this, CCPropertyDescriptor, matchObject.CC, this.MatchTree.ForeignToLocal);
					if (matchObject.CC != null)
					{
						CC.Match = matchObject.CC.Match;
						CC.Match.LocalObject = CC;
					}
				}
				if (Match.SkipProperty(BCCPropertyMetadata, matchObject?.BCC))
				{
					skippedProperties.Add(BCCPropertyMetadata);
				}
				else
				{
					AbstractExpression.SetExpression(this, BCCPropertyDescriptor, matchObject.BCC, this.MatchTree.ForeignToLocal);
					if (matchObject.BCC != null)
					{
						BCC.Match = matchObject.BCC.Match;
						BCC.Match.LocalObject = BCC;
					}
				}
			}
			#endregion

			#region Apply text resources methods
			/// <summary>
			/// Visits the text resources of an expression only when it exists and the object kind
			/// reports translation resources for that property name.
			/// </summary>
			internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action)
			{
				base.ApplyToTextResources(action);
				if (From != null)
				{
					if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "From", From))
					{
						From.ApplyToTextResources(action);
					}
				}
				if (To != null)
				{
					if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "To", To))
					{
						To.ApplyToTextResources(action);
					}
				}
				if (CC != null)
				{
					if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "CC", CC))
					{
						CC.ApplyToTextResources(action);
					}
				}
				if (BCC != null)
				{
					if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "BCC", BCC))
					{
						BCC.ApplyToTextResources(action);
					}
				}
			}
			#endregion

			#region Scope + IReferer Members

			/// <summary>
			/// A send-email node is never excluded from scope.
			/// </summary>
			protected sealed override bool InnerExcludeFromScope(AbstractObject context, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition)
			{
				return false;
			}

			public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
			{
				return new SendEmailScopeEntry(parent, context, this);
			}

			protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new SendEmailScopeCache(this);
			}
			#endregion

			#region Name calculation

			/// <summary>
			/// Recalculates the name from its custom parts after loading and writes the field
			/// directly, so none of the setter logic runs.
			/// </summary>
			internal override void OnAfterLoad()
			{
				base.OnAfterLoad();
				_name = CalculateName();
			}

			/// <summary>
			/// Rebuilds Name from the current CustomName and CustomNameIsSuffix.
			/// </summary>
			internal void RefreshName()
			{
				RefreshName(CustomName, CustomNameIsSuffix);
			}

			/// <summary>
			/// Does nothing while the name is being set or refreshed. This stops SetName, which
			/// leads back into refresh logic, from recursing. Example: with prefix "Welcome",
			/// customName "Copy" and the suffix flag set, the name becomes "WelcomeCopy".
			/// </summary>
			private void RefreshName( string customName, bool customNameIsSuffix )
			{
				if (!this.settingName && !this.refreshingName)
				{
					this.refreshingName = true;
					try
					{
						if (customNameIsSuffix)
						{
							this.SetName(this.GetNamePrefix() + customName);
						}
						else
						{
							this.SetName(customName);
						}
					}
					finally
					{
						this.refreshingName = false;
					}
				}
			}

			/// <summary>
			/// Applies the same rule as RefreshName but only returns the result. It is null when
			/// CustomName is null and the suffix flag is off.
			/// </summary>
			private string CalculateName()
			{
				return CustomNameIsSuffix ? this.GetNamePrefix() + CustomName : CustomName;
			}

			/// <summary>
			/// Assigns the calculated name only during module loading, with the feature flag on and
			/// no name operation in progress. It reports whether the result is non-null.
			/// </summary>
			private bool TryCalculateNameWhileLoading()
			{
				if (!settingName && !refreshingName && OwnerESpace.IsLoading && ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.FixNestedRecordsMarkingModuleAsModifiedOnLoad)
				{
					_name = CalculateName();
					return _name != null;
				}
				return false;
			}

			/// <summary>
			/// Works in the opposite direction from RefreshName and splits Name into CustomName and
			/// the suffix flag. settingName is raised so that setting CustomName does not rebuild
			/// Name. Example: prefix "Welcome" and name "WelcomeCopy" give suffix true and
			/// CustomName "Copy". The match is case-sensitive.
			/// </summary>
			private void RefreshNameCacheProperties()
			{
				if (!this.settingName && !this.settingNameCacheProperties)
				{
					this.settingName = true;
					try
					{
						string prefix = this.GetNamePrefix();
						if (!StringUtils.IsEmpty(prefix) && !StringUtils.IsEmpty(_name) && _name.StartsWith(prefix))
						{
							CustomNameIsSuffix = true;
							CustomName = _name.Substring(prefix.Length);
						}
						else
						{
							CustomNameIsSuffix = false;
							CustomName = _name;
							// When the name has no prefix but equals a default name and a screen
							// is bound, the name is reset to the screen's base name.
							if (this.EmailScreen != null && !StringUtils.IsEmpty(CustomName) && IsDefaultName(CustomName))
							{
								this.SetName(this.EmailScreen.GetBaseNameForCalculatedName(this));
							}
						}
					}
					finally
					{
						this.settingName = false;
					}
				}
			}

			string IObjectWithCalculatedName.NamePrefix
			{
				get
				{
					return GetNamePrefix();
				}
			}

			/// <summary>
			/// Uses the bound screen if there is one, otherwise the remembered previous screen
			/// value.
			/// </summary>
			private string GetNamePrefix()
			{
				return GetNamePrefix(this.EmailScreen, PreviousEmailScreenValue, this.AbstractObjectKind);
			}

			/// <summary>
			/// The prefix comes from the provider's base name for calculated names. With no
			/// provider it is the previous value's name used in the reference, and it is null when
			/// neither exists. A non-empty prefix is fixed to the kind's naming rules and length
			/// limit, then trimmed. An empty or null prefix is returned unchanged.
			/// </summary>
			private static string GetNamePrefix(global::ServiceStudio.Model.Interfaces.IObject nameProvider, PreviousValue previousValue, AbstractObjectKind kind)
			{
				string prefix;
				if (nameProvider == null)
				{
					prefix = (previousValue != null ? previousValue.PreviousNameUsedInReference : null);
				}
				else
				{
					prefix = nameProvider.GetBaseNameForCalculatedName(kind);
				}
				if (!StringUtils.IsEmpty(prefix))
				{
					prefix = StringUtils.FixName(prefix, kind.HasExtendedName, kind.NameLimit).Trim();
				}
				return prefix;
			}

			/// <summary>
			/// When the bound screen is renamed after loading, the name is recomputed so that its
			/// prefix follows the new screen name.
			/// </summary>
			internal override void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject)
			{
				base.OnReferedObjectNameChangeWhenLoaded(referedObject);
				if (referedObject == this.EmailScreen)
				{
					this.RefreshName();
				}
			}


			#endregion

			/// <summary>
			/// The order matters. Name reconciliation runs first, then the base refresh, then
			/// argument synchronization after a screen change, and finally resolution of an unbound
			/// screen on import or merge.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				#region Connect Name, CustomName and CustomNameIsSuffix

				if (reason == RefreshReason.ImportedObject)
				{
					this.RefreshName();
				}
				// A change to the custom parts rebuilds Name. settingNameCacheProperties is raised
				// so the resulting Name change does not split Name back into the custom parts. The
				// flag is restored to its earlier value rather than to false.
				if (wasSet.Invoke(CustomNamePropertyMetadata) || wasSet.Invoke(CustomNameIsSuffixPropertyMetadata))
				{
					bool oldSettingNameCacheProperties = this.settingNameCacheProperties;
					this.settingNameCacheProperties = true;
					this.RefreshName();
					this.settingNameCacheProperties = oldSettingNameCacheProperties;
				}
				if (wasSet.Invoke(EmailScreenPropertyMetadata))
				{
					// When the screen is removed, the current name is frozen as a plain custom
					// name with no suffix, so the visible name does not change.
					if (EmailScreen == null)
					{
						if (!this.settingName)
						{
							this.settingName = true;
							try
							{
								CustomNameIsSuffix = false;
								CustomName = Name;
							}
							finally
							{
								this.settingName = false;
							}
						}
					}
					else
					{
						// When a screen is set and the custom name is empty or a default name with
						// no suffix, the screen's base name is adopted. Otherwise the name is
						// rebuilt as prefix plus custom part.
						if (!this.CustomNameIsSuffix && (StringUtils.IsEmpty(this.CustomName) || IsDefaultName(CustomName)))
						{
							this.SetName(this.EmailScreen.GetBaseNameForCalculatedName(this));
						}
						else
						{
							this.RefreshName();
						}
					}
				}
				// When Name itself was set, CustomName and the suffix flag are derived from it.
				if (wasSet.Invoke(NamePropertyMetadata))
				{
					this.RefreshNameCacheProperties();
				}
				#endregion

				base.InnerRefreshState(reason, wasSet, additionalDataGetter);

				// Arguments are synchronized against the parameters of the newly set screen.
				if (wasSet.Invoke(EmailScreenPropertyMetadata))
				{
					ArgumentUtils.SynchronizeArguments(this);
				}

				#region Fix unbound screen reference

				// On import or merge a pending previous value is resolved. With no screen, a
				// lookup by previous value is tried, and if that fails the reference is registered
				// as a named reference so Rebind can bind it later. A bound screen that is valid
				// makes the previous value obsolete, while an invalid one is replaced by the same
				// lookup.
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					if (PreviousEmailScreenValue != null && !IsZombie)
					{
						if (this.EmailScreen == null)
						{
							EmailScreen = EmailScreenPropertyDescriptor.GetValueByPreviousValue(this, PreviousEmailScreenValue);
							if (EmailScreen == null)
							{
								this.OwnerESpace.RegisterNamedReference(this, PreviousEmailScreenValue);
							}
							else
							{
								PreviousEmailScreenValue = null;
							}
						}
						else
						{
							if (EmailScreenPropertyDescriptor.IsValid(this, this.EmailScreen))
							{
								PreviousEmailScreenValue = null;
							}
							else
							{
								this.EmailScreen = EmailScreenPropertyDescriptor.GetValueByPreviousValue(this, PreviousEmailScreenValue);
								if (this.EmailScreen == null)
								{
									this.OwnerESpace.RegisterNamedReference(this, PreviousEmailScreenValue);
								}
								else
								{
									PreviousEmailScreenValue = null;
								}
							}
						}
					}
				}

				// After import or merge, the screen value is coerced while its previous value is
				// kept.
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					EmailScreenPropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
				#endregion

			}

			#region IObjectWithWritableName

			/// <summary>
			/// A send-email node always needs a name.
			/// </summary>
			bool ServiceStudio.Model.Interfaces.IObjectWithWritableName.NameIsOptional
			{
				get { return false; }
			}

			ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor ServiceStudio.Model.Interfaces.IObjectWithWritableName.NamePropertyDescriptor
			{
				get { return NamePropertyDescriptor; }
			}
			#endregion


			/// <summary>
			/// Lists the descriptors of this node's own properties, including child-collection
			/// wrappers for Arguments and Metadata.
			/// </summary>
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
					{
						specificProperties = new List<IPropertyDescriptor>() { NamePropertyDescriptor,
																							FromPropertyDescriptor,
																							ToPropertyDescriptor,
																							CCPropertyDescriptor,
																							BCCPropertyDescriptor,
																							StoreContentPropertyDescriptor,
																							EmailScreenPropertyDescriptor,
																							new ChildrenWrapperPropertyDescriptor(CollectionIndex.Arguments, "Arguments"),	CustomNamePropertyDescriptor,
																							CustomNameIsSuffixPropertyDescriptor,																						new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata") };
					}

					return specificProperties;
				}
			}
			}
		}
	}
