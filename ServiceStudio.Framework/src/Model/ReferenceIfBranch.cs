/*
 * Models one branch of a ReferenceIf; it holds child widgets and is labelled "True" or "False"
 * from its Branch flag. It maps the widget signature interfaces onto its own text resources,
 * translations and child widgets. It also resolves its parent as a ReferenceIf and dispatches
 * visitors and parent-dependent actions with its concrete type. For type-based child discovery it
 * reports its single ChildWidgets collection for each supported widget or interface type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;

using BridaNia.Model.UI;

using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;

using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.Model
{
	public static partial class NRWebWidgets
	{
		public sealed partial class ReferenceIfBranch : AbstractReferenceNRWebWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidgetSignature, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IIfBranch
		{
			#region Implemented Interfaces

			#region JavaScript Signatures
			#endregion

			#region .NET Signatures
			/// <summary>
			/// Returns an empty sequence when TextResources is null, so callers of the interface
			/// never get null.
			/// </summary>
			System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => this.TextResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
			/// <summary>
			/// The interface's Culture value is converted to a CultureInfo before delegating to the
			/// instance translation method.
			/// </summary>
			void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
			void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);
			/// <summary>
			/// Only child widgets that implement IMobileWidgetSignature appear; OfType drops the
			/// others rather than failing.
			/// </summary>
			System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature> BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidgetSignature.Widgets => System.Linq.Enumerable.OfType<BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature>((System.Collections.IEnumerable) ChildWidgets);
			#endregion

			#endregion
			#region Factory Methods

			#endregion

			#region Constructors

			#endregion
			#region De-serialization

			#endregion

			#region Serialization

			#endregion

			#region De-serialization of Extended Properties

			#endregion

			#region Serialization of Extended Properties

			#endregion

			#region De-serialization of Children

			#endregion

			#region Serialization of Children

			#endregion

			#region AbstractReferenceNRWebWidget.IReferenceElement members

			public sealed override AbstractReferenceNRWebWidgetKind AbstractReferenceNRWebWidgetKind => ServiceStudio.Model.AbstractReferenceNRWebWidgetKind<Kind>.Instance;
			public sealed override string DisplayName
			{
				get
				{
					// A false Branch flag gives "False" and a true one gives "True";
					// ReferenceIf.TrueBranch and FalseBranch decide which position in the parent's
					// list each branch occupies.
					if (!Branch)
					{
						return "False";
					}

					return "True";
				}
			}

			/// <summary>
			/// The result of GetParent is cast directly, so the cast throws InvalidCastException if
			/// the parent is not a ReferenceIf.
			/// </summary>
			public ReferenceIf Parent => ((ReferenceIf) GetParent());
			public sealed override void Execute(ParentDependentAction action)
			{
				// The action receives both the owning ReferenceIf and this branch, typed as
				// ReferenceIfBranch.
				action.Execute<ReferenceIfBranch>(this.Parent, this);
        	}
			#endregion

			#region Visitor pattern

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}


			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}


			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}
			#endregion

			#region IParent children discovery

			/// <summary>
			/// Type here is the method's generic type parameter, so typeof(Type) is the requested
			/// child type, not System.Type. Every recognized type yields the same
			/// ChildWidgetsCollectionMetadata, while an unrecognized type yields nothing and is
			/// passed to CheckIfTypeIsInTypesForESpaceElementSelector. Because the method is an
			/// iterator, none of this runs until the result is enumerated. For example, asking for
			/// IWidget yields one collection.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientPlaceholderWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ReferenceCustomWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			#endregion
		}
	}
}
