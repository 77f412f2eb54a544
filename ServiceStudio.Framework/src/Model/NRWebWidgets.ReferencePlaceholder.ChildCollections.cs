using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Serialization;
using BridaNia.MetaModel;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Plugins;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile.Widgets;
using System;
using ServiceStudio.Expressions;
using ServiceStudio;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	public static partial class NRWebWidgets
	{
		#region ReferencePlaceholder
		public sealed partial class ReferencePlaceholder : AbstractReferenceTopLevelWidget, IWidgetSignature, IPlaceholderWidgetSignature, IReferencePlaceholder, IParent<AbstractReferenceTopLevelWidget>, IParent<ReferenceExtendedProperty>
		{
		#region Children
		void IParent<AbstractReferenceTopLevelWidget>.OnChildUpdate(AbstractReferenceTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) // interface version: IParent<AbstractReferenceTopLevelWidget>
		{
			// An update inside a child widget is reported as a change to the ChildWidgets
			// collection, passing on the metadata and owner of the original change so tracking can
			// point back to it.
			this.OnCollectionUpdate(ReferencePlaceholder.ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}
		CollectionMetadata IParent<AbstractReferenceTopLevelWidget>.GetChildCollectionMetadata(AbstractReferenceTopLevelWidget child) // interface version: IParent<AbstractReferenceTopLevelWidget>
			{
			return ReferencePlaceholder.ChildWidgetsCollectionMetadata;
		}
		ISSCollection<AbstractReferenceTopLevelWidget> IParent<AbstractReferenceTopLevelWidget>.GetChildCollection(AbstractReferenceTopLevelWidget child) // interface version: IParent<AbstractReferenceTopLevelWidget>
		{
			return this.ChildWidgets;
		}
		void IParent<ReferenceExtendedProperty>.AddChild(ReferenceExtendedProperty child, bool isLazyLoading) // interface version: IParent<ReferenceExtendedProperty>
		{
			// Adding through DoModelChangeAffectingScopeCaches keeps cached scopes in step with
			// the new child; isLazyLoading is passed through so loading a stored model is told
			// apart from an edit.
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				// The collection is created on first use, so ExtendedProperties can be null until
				// the first child is added.
				ExtendedProperties = Collections.Initialize(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata);
				// AndCheckResult turns a rejected add, such as a duplicate, into a failure instead
				// of silently ignoring it.
				ExtendedProperties.Add(child).AndCheckResult();
			});
			// Notifications run only after the add has finished, so listeners see the child
			// already in the collection.
			this.OnAfterChildAdded(child);
			this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
		}
		void IParent<ReferenceExtendedProperty>.RemoveChild(ReferenceExtendedProperty child) // interface version: IParent<ReferenceExtendedProperty>
		{
			// The index is taken before the removal because OnAfterChildRemoved needs the position
			// the child held; AndCheckResult makes a child that is not in the collection fail here
			// rather than remove something else.
			var indexInParent = ExtendedProperties.IndexOf(child).AndCheckResult();
			// Removal never runs as lazy loading, so the scope-cache handling always treats it as
			// a real model change.
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => ExtendedProperties.RemoveAt(indexInParent));
			// Here the collection update is reported before OnAfterChildRemoved, the reverse of
			// the order used when adding.
			this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
			this.OnAfterChildRemoved(child, indexInParent);
		}
		void IParent<ReferenceExtendedProperty>.OnChildUpdate(ReferenceExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) // interface version: IParent<ReferenceExtendedProperty>
		{
			// Changes inside an extended property are reported as an update of the
			// ExtendedProperties collection, with the same change metadata passed along.
			this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}
		CollectionMetadata IParent<ReferenceExtendedProperty>.GetChildCollectionMetadata(ReferenceExtendedProperty child) // interface version: IParent<ReferenceExtendedProperty>
			{
			return ExtendedPropertiesCollectionMetadata;
		}
		ISSCollection<ReferenceExtendedProperty> IParent<ReferenceExtendedProperty>.GetChildCollection(ReferenceExtendedProperty child) // interface version: IParent<ReferenceExtendedProperty>
		{
			return ExtendedProperties;
		}
		/// <summary>
		/// Returns child collection metadata for a given kind of child.
		/// </summary>
		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
		{
			// Any kind derived from the widget kind maps to ChildWidgets, while extended
			// properties must match the single kind instance exactly; other kinds fall through to
			// the base class.
			if (kind is AbstractReferenceTopLevelWidgetKind)
			{
				return ReferencePlaceholder.ChildWidgetsCollectionMetadata;
			}
			else if (kind == AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance)
			{
				return ExtendedPropertiesCollectionMetadata;
			}
			return base.GetChildCollectionMetadataForKind(kind);
		}
		#endregion
		#region Expressions
		/// <summary>
		/// This API is meant to be used by plugins. It is equivalent to call: this.Style.SetExpression(...). There is no need to subscribe the Select event for this expression.
		/// </summary>
		public void SetStyle(string value) { AbstractExpression.SetExpression(this, StylePropertyDescriptor, value); }
		/// <summary>
		/// Returns an enumeration with the collection metadatas that represent all nested expressions that this ReferencePlaceholder has.
		/// </summary>
		public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> Expressions
		{
			get
			{
				// Style is the only expression this placeholder declares; expressions of base
				// classes are reached through the base lookups below.
				yield return StyleCollectionMetadata;
			}
		}
		/// <summary>
		/// Returns the child expression associated by the expression index provided.
		/// </summary>
		public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
		{
			// Indexes other than Style's are left to the base class.
			if (expressionIndex == StylePropertyDescriptor.CollectionIndex)
			{
				return Style;
			}
			return base.GetExpression(expressionIndex);
		}
		/// <summary>
		/// This is used to add a child expression of this ReferencePlaceholder
		/// </summary>
		protected sealed override void AddExpression(AbstractExpression child)
		{
			if (child.AssociatedProperty.AsPropertyDescriptor == StylePropertyDescriptor)
			{
				// A second Style expression cannot be added while one is already set; the existing
				// one must be removed first.
				Style.MustNotBeSet();
				SetStyle(child, SetReason.PropertyChanged);
				// OnAfterChildAdded runs only after SetStyle, so Style already holds the new
				// expression when listeners react.
				OnAfterChildAdded(child);
				return;
			}
			base.AddExpression(child);
		}
		/// <summary>
		/// This is used to remove a child expression of this ReferencePlaceholder
		/// </summary>
		protected sealed override void RemoveExpression(AbstractExpression child)
		{
			if (child.AssociatedProperty.AsPropertyDescriptor == StylePropertyDescriptor)
			{
				// Removing requires a Style to be set; setting it to null restores the unset state
				// that the Style property reports as null.
				Style.MustBeSet();
				SetStyle(null, SetReason.PropertyChanged);
				return;
			}
			base.RemoveExpression(child);
		}
		/// <summary>
		/// Returns the collection metadata associated with a given child expression of this ReferencePlaceholder
		/// </summary>
		protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
		{
			if (child.AssociatedProperty.AsPropertyDescriptor == StylePropertyDescriptor)
			{
				return StyleCollectionMetadata;
			}
			return base.GetExpressionCollectionId(child);
		}
		/// <summary>
		/// Returns the required return type for the expression to be used in the ReferencePlaceholder.
		/// </summary>
		public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
		{
			if (exprProperty.AsPropertyDescriptor == StylePropertyDescriptor)
			{
				// Style accepts an expression of any type.
				return RequiredTypes.Any;
			}
			return base.GetRequiredExpressionTypes(exprProperty);
		}
		#endregion
		#region DefaultValues
		/// <summary>
		/// Returns the model default value of the Align property.
		/// </summary>
		public global::BridaNia.Model.Implementation.Enumerations.Align AlignDefaultValue { get { return BridaNia.Model.Implementation.Enumerations.Align.Inherit; } }
		/// <summary>
		/// Returns the model default value of the EffectiveWidth property.
		/// </summary>
		public global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthDefaultValue { get { return BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Stretches; } }
		/// <summary>
		/// Returns the model default value of the EffectiveMarginLeft property.
		/// </summary>
		public global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftDefaultValue { get { return BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.NoMargin; } }
		#endregion
		}
		#endregion
	}
}
