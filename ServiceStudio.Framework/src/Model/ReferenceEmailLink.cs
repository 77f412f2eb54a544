/*
 * Defines the part of the email link widget in the reference model that renders as an anchor tag
 * and takes its CSS classes from the Style string. It keeps Style in step through merge, refresh
 * and property-change events. During a file merge, MergeRegularProperties copies the foreign
 * object's Style. CallEventsForMergedProperties then raises the update event, and
 * InnerRefreshState bumps the preview generation of this widget and its referers. Property
 * descriptors are built lazily into static lists shared by every instance.
 */
#pragma warning disable 108,109

using System;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using System.ComponentModel;
using System.Collections.Generic;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Merge;
using ServiceStudio.Scope;
using System.Diagnostics;
using ServiceStudio.Model.HtmlModel;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.Model.UI;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using BridaNia.Model.Implementation.Enumerations;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;

namespace ServiceStudio.Model {
	public static partial class WebWidgets {
		
		public sealed partial class ReferenceEmailLink: AbstractReferenceTopLevelWidget, IWidgetSignature, IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, IEmailLink {
			/// <summary>
			/// Built on first read of SpecificPropertyCollection and then reused by every instance;
			/// holds wrappers for the ChildWidgets and ExtendedProperties collections.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			/// <summary>
			/// Left empty in the shown code; it is created inside the type lock only so
			/// PropertyCollection can put its entries first.
			/// </summary>
			private static List<IPropertyDescriptor> inheritedProperties;
			/// <summary>
			/// Combined list, built once per type under the type lock and returned as is on every
			/// later call.
			/// </summary>
			private static List<IPropertyDescriptor> propertyCollection;
			
			/// <summary>
			/// The cast makes the compiler pick the visitor's IEmailLink overload rather than a
			/// more general one.
			/// </summary>
			protected override VisitorResult CallOnEnterOfVisitor (RecursiveWidgetVisitor visitor) {
				return visitor.OnEnter((IEmailLink)this);
			}

			
			protected override void CallOnExitOfVisitor (RecursiveWidgetVisitor visitor) {
				visitor.OnExit((IEmailLink)this);
			}
			
			#region Style properties

			#region HtmlTag

			/// <summary>
			/// Fixed to the anchor tag, so the link always renders as an a element.
			/// </summary>
			[DebuggerNonUserCode]
			public string HtmlTag { [DebuggerNonUserCode] get { return "a"; } }

			#endregion

			/// <summary>
			/// Splits Style on single spaces, so a Style of "btn primary" gives two classes; a null
			/// Style or doubled spaces are handled by SafeSplit.
			/// </summary>
			[DebuggerNonUserCode]
			public string[] CssClasses { [DebuggerNonUserCode] get { return Style.SafeSplit(' '); } }

			
			/// <summary>
			/// Adds nothing, so the link contributes no CSS properties of its own to the
			/// dictionary.
			/// </summary>
			public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) {
								
			}


			
			/// <summary>
			/// Likewise adds nothing for inherited CSS properties.
			/// </summary>
			public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) {
								
			}

			#endregion
			
			/// <summary>
			/// Runs the base handling first, then raises the widget-collection notification only
			/// when the updated collection is ChildWidgets.
			/// </summary>
			protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection,UpdateReason reason) {
				base.InnerOnAfterCollectionUpdate(collection,reason);
				if (collection == ChildWidgetsCollectionMetadata) {
					this.OnWidgetCollectionUpdated(reason);
				}
			}

			
			#region MergableProperties

			/// <summary>
			/// Called after a merge with a predicate that tells which properties the merge set;
			/// raises the Style update event only if Style was one of them.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata,bool> wasSet) {
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(StylePropertyMetadata)){
					OnPropertyUpdate(StylePropertyMetadata);
				}
			}

			#endregion

			#region MergeAFile

			#region RegularObjects
			
			
			
			
			
			
			/// <summary>
			/// Copies Style from the matched foreign object with SetReason.Merge, or adds Style to
			/// skippedProperties when the match says to skip it, so the caller learns which
			/// properties were left alone. The cast assumes Match.ForeignObject is also a
			/// ReferenceEmailLink.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeRegularProperties(skippedProperties);
				var other = (ReferenceEmailLink)Match.ForeignObject;
				if (Match.SkipProperty(StylePropertyMetadata)){
					skippedProperties.Add(StylePropertyMetadata);
				}
				else{
					SetStyle(other.Style, SetReason.Merge);
				}
				
			}

			#endregion
			#region Children Objects

			#region Regular (direct) children objects

			

			#endregion
			#region Collections of Child Objects

			#region Regular (direct) children

			

			#endregion

			#endregion

			#endregion

			#endregion

			#region ScopeEntries

			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
				return new ReferenceEmailLinkScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache() {
				return new ReferenceEmailLinkScopeCache(this);
			}

			#endregion

			/// <summary>
			/// After the base refresh, a set Style bumps the preview generation of this widget and
			/// then of the objects that refer to it.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata,bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
				base.InnerRefreshState (reason,wasSet,additionalDataGetter);
				if (wasSet(StylePropertyMetadata)){
					IncreasePreviewGeneration(ContentObjectChangeType.Self);
					IncreaseReferersPreviewGeneration();
				}
			}

			#region Properties 

			
			protected override List<IPropertyDescriptor> SpecificPropertyCollection {
				get {
					// Built on first access and returned unchanged afterwards.
					if (specificProperties == null){
						specificProperties = new List<IPropertyDescriptor>(){new ChildrenWrapperPropertyDescriptor(CollectionIndex.ChildWidgets,nameof(this.ChildWidgets)),new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties,nameof(this.ExtendedProperties))};
					}
					return specificProperties;
				}
			}
			
			protected override List<IPropertyDescriptor> PropertyCollection {
				get {
					// Locks on the type object so the combined list is built once: inherited
					// entries first, then specific ones, after which CustomizePropertiesOrder
					// rearranges the result in place.
					lock (typeof(ReferenceEmailLink)){
						
						if (inheritedProperties == null){
							inheritedProperties = new List<IPropertyDescriptor>();
						}
						if (propertyCollection == null){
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
			/// Returns the shared Style descriptor rather than one per instance.
			/// </summary>
			public override PropertyDescriptor GetStyleProperty() {
				return StylePropertyDescriptor;
			} 
			#endregion

		}
	}
}
