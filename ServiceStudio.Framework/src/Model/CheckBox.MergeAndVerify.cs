/*
 * Adds merge, scope, refresh, verification and property-list behavior to the checkbox widget.
 * During a merge, MergeRegularProperties and MergeExpressionsAndSQLExpressions copy each property
 * from the matched foreign checkbox unless the match asks to skip it, and they record skipped
 * properties in the caller's set. CallEventsForMergedProperties then raises update events for the
 * properties the caller reports as set. InnerRefreshState reacts to changed properties by clearing
 * expression and layout caches and bumping preview generations. The property descriptor lists are
 * built lazily into static fields that every CheckBox instance shares.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Verify.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model;
using BridaNia.Model.UI;
using ServiceStudio.Model.API;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.PluginAPI.Model;
using System.Collections;
using ServiceStudio.DragDrop;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class CheckBox : AbstractTopLevelWidgetWithParentEditRecordAndValidation, BridaNia.Model.UI.Web.Widgets.ICheckBoxWidget, BridaNia.Model.UI.Web.Widgets.ICheckBoxWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ICheckBox, IWidgetWithParentEditRecordAndValidation, IObjectWithWritableName, ServiceStudio.PluginAPI.Model.UI.Legacy.ICheckBox
		{
			/// <summary>
			/// Built on the first read of SpecificPropertyCollection and then reused by every
			/// instance. PropertyCollection reads it while holding the type lock.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			/// <summary>
			/// Holds the two children-wrapper descriptors, OnChange and ExtendedProperties. It is
			/// created only inside the lock on typeof(CheckBox).
			/// </summary>
			private static List<IPropertyDescriptor> inheritedProperties;
			/// <summary>
			/// Holds the inherited descriptors followed by the specific ones, reordered once by
			/// CustomizePropertiesOrder and then cached.
			/// </summary>
			private static List<IPropertyDescriptor> propertyCollection;
			partial void AfterDeserialize();
			/// <summary>
			/// The wasSet predicate reports which properties the merge changed. The base class
			/// handles inherited properties first, then each of these seven checkbox properties
			/// gets its own OnPropertyUpdate. Variable is included here even though it is merged in
			/// the expression pass.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);

				if (wasSet(NamePropertyMetadata))
					OnPropertyUpdate(NamePropertyMetadata);
				if (wasSet(VariablePropertyMetadata))
					OnPropertyUpdate(VariablePropertyMetadata);
				if (wasSet(WidthPropertyMetadata))
					OnPropertyUpdate(WidthPropertyMetadata);
				if (wasSet(MarginLeftPropertyMetadata))
					OnPropertyUpdate(MarginLeftPropertyMetadata);
				if (wasSet(MarginTopPropertyMetadata))
					OnPropertyUpdate(MarginTopPropertyMetadata);
				if (wasSet(EffectiveWidthPropertyMetadata))
					OnPropertyUpdate(EffectiveWidthPropertyMetadata);
				if (wasSet(EffectiveMarginLeftPropertyMetadata))
					OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
			}

			/// <summary>
			/// The cast assumes the matched foreign object is a CheckBox and throws
			/// InvalidCastException otherwise. For example, if SkipProperty(WidthPropertyMetadata)
			/// is true, the local width is kept and Width is added to skippedProperties so the
			/// caller knows it was not taken.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);

				CheckBox match = (CheckBox)this.Match.ForeignObject;

				if (this.Match.SkipProperty(NamePropertyMetadata))
					skippedProperties.Add(NamePropertyMetadata);
				else
					this.SetName(match.Name, SetReason.Merge);
				if (this.Match.SkipProperty(WidthPropertyMetadata))
					skippedProperties.Add(WidthPropertyMetadata);
				else
					this.SetWidth(match.Width, SetReason.Merge);
				if (this.Match.SkipProperty(MarginLeftPropertyMetadata))
					skippedProperties.Add(MarginLeftPropertyMetadata);
				else
					this.SetMarginLeft(match.MarginLeft, SetReason.Merge);
				if (this.Match.SkipProperty(MarginTopPropertyMetadata))
					skippedProperties.Add(MarginTopPropertyMetadata);
				else
					this.SetMarginTop(match.MarginTop, SetReason.Merge);
				if (this.Match.SkipProperty(EffectiveWidthPropertyMetadata))
					skippedProperties.Add(EffectiveWidthPropertyMetadata);
				else
					this.SetEffectiveWidth(match.EffectiveWidth, SetReason.Merge);
				if (this.Match.SkipProperty(EffectiveMarginLeftPropertyMetadata))
					skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
				else
					this.SetEffectiveMarginLeft(match.EffectiveMarginLeft, SetReason.Merge);
			}

			/// <summary>
			/// Variable is the only property handled in this pass. SkipProperty also receives the
			/// foreign expression, read through a null-conditional access.
			/// </summary>
			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeExpressionsAndSQLExpressions(skippedProperties);

				CheckBox match = (CheckBox)this.Match.ForeignObject;

				if (this.Match.SkipProperty(VariablePropertyMetadata, match?.Variable))
				{
					skippedProperties.Add(VariablePropertyMetadata);
					// Returning here skips only the Variable copy, because nothing else follows in
					// this method.
					return;
				}
				// The lambda maps objects referenced by the foreign expression to their local
				// counterparts through MatchTree, so the copied expression points at local
				// objects.
				AbstractExpression.SetExpression(this, VariablePropertyDescriptor, match.Variable, obj => this.MatchTree.ForeignToLocal(obj));
				if (match.Variable != null)
				{
					// The new local expression takes over the foreign expression's Match, and that
					// Match's LocalObject is pointed back at it, so both sides stay paired for
					// later merge steps.
					this.Variable.Match = match.Variable.Match;
					this.Variable.Match.LocalObject = this.Variable;
				}
			}

			/// <summary>
			/// The Variable's text resources are visited only when the object kind reports
			/// translation resources for the "Variable" property.
			/// </summary>
			internal override void ApplyToTextResources(VisitTextResource action)
			{
				base.ApplyToTextResources(action);
				if (Variable != null && ((AbstractObject)this).AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Variable", Variable))
					Variable.ApplyToTextResources(action);
			}

			/// <summary>
			/// An unnamed checkbox is left out of scope whatever the context or the property being
			/// edited. This pairs with NameIsOptional being true.
			/// </summary>
			protected sealed override Boolean InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
			{
				return StringUtils.IsEmpty(this.Name);
			}

			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new CheckBoxScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new CheckBoxScopeCache(this);
			}

			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, Boolean> wasSet, Func<String, IImportAdditionalData> additionalDataGetter)
			{
				if (wasSet(VariablePropertyMetadata))
				{
					// When Variable changes, every other widget under the same owner that exposes
					// variables has its parsed expressions' self-verify caches cleared. Their
					// verification is then recomputed on the next request.
					foreach (IEnumerable<AbstractExpression> _d in ((ServiceStudio.Model.Interfaces.IObject)Owner).AsAbstractObject.GetAllChildrenOfType<IWidgetWithVariables>().Where(w => !ReferenceEquals(w, this)).Select(w => w.GetVariables()))
					{
						_d.Where(v => v is ParsedExpression).Apply(v =>
						{
							v.InvalidateSelfVerifyCache();
						});
					}
				}

				// Imported or merged checkboxes can arrive with any layout values, so all cached
				// layout properties are invalidated.
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					InvalidateLayoutCacheProperties();
				}
				if (reason == RefreshReason.UserProperty)
				{
					// A width change affects the grid layout, so both this widget's layout cache
					// and its siblings' layouts are invalidated.
					if (wasSet(WidthPropertyMetadata))
					{
						this.InvalidateLayoutCacheProperties();
						this.GridLayout.InvalidateSiblingsLayout();
					}
				
					if (wasSet(MarginLeftPropertyMetadata))
					{
						// EffectiveMarginLeft is recomputed from the grid layout rather than
						// copied from MarginLeft.
						this.EffectiveMarginLeft = this.GridLayout.ComputeEffectiveMarginLeft();
					}

				}

				base.InnerRefreshState(reason, wasSet, additionalDataGetter);

				// Any change to one of the five layout properties bumps the preview generation of
				// this widget and of its referers, so their previews are regenerated.
				if (wasSet(WidthPropertyMetadata) || wasSet(MarginLeftPropertyMetadata) || wasSet(MarginTopPropertyMetadata) || wasSet(EffectiveWidthPropertyMetadata) || wasSet(EffectiveMarginLeftPropertyMetadata))
				{
					IncreasePreviewGeneration(ContentObjectChangeType.Self);
					IncreaseReferersPreviewGeneration();
				}
			}

			Boolean IObjectWithWritableName.NameIsOptional =>
				true;

			PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

			/// <summary>
			/// Helper method to fetch the CheckBox specific properties
			/// </summary>
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					// This lazy initialization takes no lock of its own. PropertyCollection calls
					// it while already holding the type lock.
					if (specificProperties == null)
					{
						specificProperties = new List<IPropertyDescriptor>() {
						    NamePropertyDescriptor, VariablePropertyDescriptor, ParentEditRecordPropertyDescriptor, MarginLeftPropertyDescriptor, StylePropertyDescriptor, VisiblePropertyDescriptor, EnabledPropertyDescriptor, WidthPropertyDescriptor, MarginTopPropertyDescriptor, EffectiveWidthPropertyDescriptor, EffectiveMarginLeftPropertyDescriptor
						};
					}
					return specificProperties;
				}
			}
			/// <summary>
			/// Helper method to fetch the CheckBox specific properties combined with other properties
			/// </summary>
			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// Locking on the type object serializes the one-time construction of the
					// shared static lists across all instances and threads.
					lock (typeof(CheckBox))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<IPropertyDescriptor>() {
						    new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.OnChange, "OnChange"), new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties")
						};
						}
						if (propertyCollection == null)
						{
							propertyCollection = new List<IPropertyDescriptor>();
							// Inherited descriptors go first and specific ones second.
							// CustomizePropertiesOrder may then change that order.
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}

			public override PropertyDescriptor GetStyleProperty()
			{
				// Returns the style descriptor declared on
				// AbstractTopLevelWidgetWithParentEditRecord, the same one listed in
				// SpecificPropertyCollection.
				return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor;
			}

			protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
			{
				base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
				if (metadata == NamePropertyMetadata)
				{
					// AjaxRefresh nodes that target this widget cache verification results that
					// depend on its name, so a rename clears those caches.
					this.ReferersOfType<Nodes.AjaxRefresh>().Where(e => ReferenceEquals(e.WidgetOrWebBlock, this)).Apply(o => { o.InvalidateSelfVerifyCache(); });
				}
			}

			internal override void InnerVerify(Action<VerifyMessage> addMessage)
			{
				base.InnerVerify(addMessage);
				// Runs after the base checks and adds the check for a wrong variable in an
				// iterated input.
				this.VerifyInputIteratedWrongVariable(addMessage);
			}

			public override String GetHtmlAttributeValue(String attribute)
			{
				return WidgetExtensions.GetHtmlAttributeValue((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ICheckBox)this, attribute);
			}

			#region ICheckBox

			ServiceStudio.PluginAPI.Model.IExpression ServiceStudio.PluginAPI.Model.UI.Legacy.ICheckBox.Variable =>
				this.Variable;

			String ServiceStudio.PluginAPI.Model.UI.Legacy.ICheckBox.Style
			{
				get => this.Style;
				set => this.Style = value;
			}

			internal override Boolean PropertyIsUserVisible(PropertyDescriptor prop)
			{
				// Width and MarginTop are still in the descriptor lists and still merge and
				// refresh, but they are hidden from the user.
				if (prop == WidthPropertyDescriptor)
					return false;
				if (prop == MarginTopPropertyDescriptor)
					return false;

				return base.PropertyIsUserVisible(prop);
			}

			#endregion ICheckBox
		}
	}
}
