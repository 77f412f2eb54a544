/*
 * Defines the model classes for a placeholder widget and its placeholder-content (argument) widget
 * inside NRWebWidgets. Each has a nested Kind that builds instances from an ObjectKey and accepts
 * a parent only when the base rules pass and the parent is the ReferenceWebBlockInstance kind.
 * ReferencePlaceholder also offers two static generic selectors. They map a requested type to the
 * shared CollectionMetadata entries to walk for that type. It also exposes a width-type property
 * and a Style expression property. The argument's Kind adds naming strings, a merge constructor
 * and software-unit settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using C5;
using SkiaSharp;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.Model {
	public static partial class NRWebWidgets {
		public sealed partial class ReferencePlaceholder : AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature, IPlaceholder, IClientPlaceholderWidget, IPlaceholderWidget, IArgumentParameter, IReferedByName, IObject, Undo.ITrackableObject, ISSSerializable, WeakReferences.IObjectWithIdentifier, IXmlSerializable, Commands.ICommandTarget, Import.IImportTarget, CopyPaste.IPasteTarget, DragDrop.IDropTarget, DragDrop.IDraggableObject, PluginAPI.DragDrop.IDraggableType, PluginAPI.Commands.ICustomCommandTarget, IHtmlElementWidget, IWidget, IContentObject, HtmlModel.IHtmlElement, IObjectWithExtendedProperties, IWidgetWithFormatting, IGridChildWidgetWithHeight, IGridChildWidget, IObjectWithSizeProperties, global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget, IAbstractNRWebWidget, IAbstractWebWidget, IUserVisibleReferenceElement, IReferenceElement, ISignatureVisibleReferenceElement, IObjectWithDescription, IObjectWithWritableName, IReferencePlaceholder {
			/// <summary>
			/// Backing field that Style returns; writes never assign it here but go through
			/// SetStyle with SetReason.PropertyChanged.
			/// </summary>
			private AbstractExpression _style;
			#region Definitions
			public partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind> {

				/// <summary>
				/// Builds an instance that carries only the given key; no other state is set on
				/// this path.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
					ReferencePlaceholder instance = new ReferencePlaceholder(key);
					return instance;
				}

				/// <summary>
				/// A placeholder may sit only under a web block instance, and the base rules must also
				/// allow the parent (the same rule as ReferencePlaceholderArgument.Kind below).
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
					// Both tests must pass, so a parent that the base rules accept but that is not
					// the web block instance kind is rejected.
					return (BaseIsAllowedInKind(parentKind) &&
							(parentKind == AbstractReferenceTopLevelWidgetKind<ReferenceWebBlockInstance.Kind>.Instance));
				}
				public override bool GenerateScriptingMetadata { get { return true; } }
			}
			#endregion
			/// <summary>
			/// These three static fields are shared by every instance; the selectors below read
			/// them lazily at enumeration time, so they yield whatever value is stored then, null
			/// included.
			/// </summary>
			public static CollectionMetadata ChildWidgetsCollectionMetadata;
			public static CollectionMetadata ExtendedPropertiesCollectionMetadata;
			public static CollectionMetadata StyleCollectionMetadata;

			/// <summary>
			/// Compares the type argument by exact equality, not assignability. Nothing runs until
			/// the result is enumerated. The if blocks are independent, so a matched type still
			/// falls through to the check at the end. For example, IWidget yields ChildWidgets,
			/// ExtendedProperties and Style, then reaches the check. IIntermediateObject yields
			/// only ExtendedProperties.
			/// </summary>
			public static IEnumerable<CollectionMetadata> ElementSelectorCollectionMetadata<Type>() {
				if (typeof(Type) == typeof(AbstractWidget)) {
					yield return ChildWidgetsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return StyleCollectionMetadata;
				}

				if (typeof(Type) == typeof(IClientPlaceholderWidget)) {
					yield return ChildWidgetsCollectionMetadata;
				}

				if (typeof(Type) == typeof(ICustomObject)) {
					yield return ChildWidgetsCollectionMetadata;
				}

				if (typeof(Type) == typeof(IHtmlElementWidget)) {
					yield return ChildWidgetsCollectionMetadata;
				}

				if (typeof(Type) == typeof(IIfWidget)) {
					yield return ChildWidgetsCollectionMetadata;
				}

				if (typeof(Type) == typeof(IIntermediateObject)) {
					yield return ExtendedPropertiesCollectionMetadata;
				}

				if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
					yield return ChildWidgetsCollectionMetadata;
				}

				if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
					yield return ChildWidgetsCollectionMetadata;
				}

				if (typeof(Type) == typeof(IObjectWithWritableName)) {
					yield return ChildWidgetsCollectionMetadata;
				}

				if (typeof(Type) == typeof(IPlaceholderWidget)) {
					yield return ChildWidgetsCollectionMetadata;
				}

				if (typeof(Type) == typeof(IReferedByName)) {
					yield return ChildWidgetsCollectionMetadata;
				}

				if (typeof(Type) == typeof(IReferenceElement)) {
					yield return ChildWidgetsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return StyleCollectionMetadata;
				}

				if (typeof(Type) == typeof(ISignatureVisibleReferenceElement)) {
					yield return ChildWidgetsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return StyleCollectionMetadata;
				}

				if (typeof(Type) == typeof(IUserVisibleReferenceElement)) {
					yield return ChildWidgetsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return StyleCollectionMetadata;
				}

				if (typeof(Type) == typeof(IWatchable)) {
					yield return ChildWidgetsCollectionMetadata;
				}

				if (typeof(Type) == typeof(IWebBlockInstanceWidget)) {
					yield return ChildWidgetsCollectionMetadata;
				}

				if (typeof(Type) == typeof(IWidget)) {
					yield return ChildWidgetsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return StyleCollectionMetadata;
				}

				if (typeof(Type) == typeof(ReferenceCustomWidget)) {
					yield return ChildWidgetsCollectionMetadata;
				}

				// Runs for every type argument, matched or not, but only when the caller
				// enumerates past the last yield; a caller that stops early never reaches it.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Uses an else-if chain, so at most one branch yields and the check runs only for
			/// unmatched types. It differs from ElementSelectorCollectionMetadata in two ways.
			/// AbstractWidget also yields the text resources entry. IObjectWithDefaultValue has no
			/// branch here, so it yields nothing and only triggers the check.
			/// </summary>
			public static IEnumerable<CollectionMetadata> ReferencedElementsListCollectionMetadata<Type>() {
				if (typeof(Type) == typeof(AbstractWidget)) {
					// Text resources come first and only for AbstractWidget; the interface
					// branches below never include them.
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return ChildWidgetsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return StyleCollectionMetadata;
				} else if (typeof(Type) == typeof(IClientPlaceholderWidget)) {
					yield return ChildWidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(ICustomObject)) {
					yield return ChildWidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IHtmlElementWidget)) {
					yield return ChildWidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IIfWidget)) {
					yield return ChildWidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IIntermediateObject)) {
					yield return ExtendedPropertiesCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
					yield return ChildWidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithWritableName)) {
					yield return ChildWidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IPlaceholderWidget)) {
					yield return ChildWidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IReferedByName)) {
					yield return ChildWidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IReferenceElement)) {
					yield return ChildWidgetsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return StyleCollectionMetadata;
				} else if (typeof(Type) == typeof(ISignatureVisibleReferenceElement)) {
					yield return ChildWidgetsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return StyleCollectionMetadata;
				} else if (typeof(Type) == typeof(IUserVisibleReferenceElement)) {
					yield return ChildWidgetsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return StyleCollectionMetadata;
				} else if (typeof(Type) == typeof(IWatchable)) {
					yield return ChildWidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IWebBlockInstanceWidget)) {
					yield return ChildWidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IWidget)) {
					yield return ChildWidgetsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return StyleCollectionMetadata;
				} else if (typeof(Type) == typeof(ReferenceCustomWidget)) {
					yield return ChildWidgetsCollectionMetadata;
				} else {
					// The fallback branch yields no entries. For example, IObjectWithDefaultValue
					// or any unlisted type ends here with an empty sequence.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}

			#region Properties
			/// <summary>
			/// Plain get and set on _effectiveWidth. Unlike Style, assignment skips any setter
			/// helper, so no set reason is passed along.
			/// </summary>
			public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthType {
				get {
					return _effectiveWidth;
				}
				set {
					_effectiveWidth = value;
				}
			}


			/// <summary>
			/// Reads return _style directly. Writes are routed through SetStyle with
			/// SetReason.PropertyChanged, so any handling tied to that reason runs on every
			/// assignment through this property.
			/// </summary>
			public ServiceStudio.Expressions.AbstractExpression Style {
				get {
					return _style;
				}
				set {
					SetStyle(value, SetReason.PropertyChanged);
				}
			}
			#endregion
		}
		public sealed partial class ReferencePlaceholderArgument : AbstractReferenceNRWebWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidgetSignature, IPlaceholderArgument, IClientPlaceholderArgumentWidget, IObjectThatCanBeUnused, IObject, Undo.ITrackableObject, ISSSerializable, WeakReferences.IObjectWithIdentifier, IXmlSerializable, Commands.ICommandTarget, Import.IImportTarget, CopyPaste.IPasteTarget, DragDrop.IDropTarget, DragDrop.IDraggableObject, PluginAPI.DragDrop.IDraggableType, PluginAPI.Commands.ICustomCommandTarget, IPlaceholderArgumentWidget, IHtmlElementWidget, IWidget, IContentObject, HtmlModel.IHtmlElement, ITopLevelWebWidgetParent, ITopLevelWidgetParent, IAbstractNRWebWidget, IAbstractWebWidget, IObjectWithPropertiesReferedByName, IReferer, PluginAPI.Model.IReferenceableObject, PluginAPI.Model.IModelObjectWithName, PluginAPI.Model.UI.IObjectWithWidgets {
			#region Definitions
			public sealed partial class Kind : AbstractReferenceNRWebWidgetKind<Kind> {
				/// <summary>
				/// The kind exposes three separate strings: the qualified tag name, the user-facing
				/// "Placeholder Content", and the shorter DocName "PlaceholderArgument". A rename
				/// may need to touch each of them.
				/// </summary>
				public override string TagName { get { return "NRWebWidgets.ReferencePlaceholderArgument"; } }
				public override string DisplayName { get { return "Placeholder Content"; } }
				public override int HelpId { get { return 17141; } }

				/// <summary>
				/// Loader path: builds an instance carrying only the key.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
					ReferencePlaceholderArgument instance = new ReferencePlaceholderArgument(key);
					return instance;
				}

				/// <summary>
				/// Merge path builds the same key-only instance as the loader path, so a change to
				/// construction should be kept in step in both overrides.
				/// </summary>
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
					return new ReferencePlaceholderArgument(key);
				}

				/// <summary>
				/// Same parent rule as ReferencePlaceholder.Kind: the base check must pass and the
				/// parent must equal the ReferenceWebBlockInstance kind instance under ==.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
					return (BaseIsAllowedInKind(parentKind) &&
							(parentKind ==
							 AbstractReferenceTopLevelWidgetKind<ReferenceWebBlockInstance.Kind>.Instance));
				}

				/// <summary>
				/// Marks this kind as a software unit. The matching SoftwareUnitClass below is
				/// PlaceholderContent. ReferencePlaceholder.Kind overrides neither member here.
				/// </summary>
				public override bool IsSoftwareUnit { get { return true; } }
				public override bool GenerateScriptingMetadata { get { return true; } }
				public override string DocName { get { return "PlaceholderArgument"; } }
				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.PlaceholderContent; } }
			}
			#endregion
		}
	}
}
