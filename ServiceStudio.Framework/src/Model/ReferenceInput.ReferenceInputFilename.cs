/*
 * Declares partial pieces of two web widget model classes, ReferenceInput and
 * ReferenceInputFilename, nested in the static partial WebWidgets class. For each class it lists
 * the collection metadata that its instances carry or persist, and which collections a generic
 * type filter should walk. For ReferenceInputFilename it also defines the Kind descriptor: the tag
 * name, the "Upload" display name, the icon, the factory methods and the property and child lists.
 * It further declares static slots for the property descriptors, metadata and accessors of five
 * properties, plus scope cache and entry subclasses that keep the base scoping unchanged. Most
 * members are static and are shared by every instance of their class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using static ServiceStudio.Model.Collections;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;


using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
	public static partial class WebWidgets {
	}
}

namespace ServiceStudio.Model {
	public static partial class WebWidgets {
		public sealed partial class ReferenceInput : AbstractReferenceInput, IInput {
			#region Attributes
			#endregion
		}
	}
}
namespace ServiceStudio.Model {
	public static partial class WebWidgets {
		#region WebWidgets.ReferenceInput
		public sealed partial class ReferenceInput : AbstractReferenceInput, IInput {
		}
		#endregion

	}
}

namespace ServiceStudio.Model {
	public static partial class WebWidgets {

		#region Members_Mapping
		public sealed partial class ReferenceInput : AbstractReferenceInput, IInput {

			#region Properties

			#region Generic Properties

			#endregion

			#endregion

			/// <summary>
			/// Lists every collection attached to a ReferenceInput, in this order: text resources,
			/// extended properties, prompt, mandatory, visible. Each is taken from the base class
			/// that declares it, and only PromptCollectionMetadata belongs to ReferenceInput
			/// itself.
			/// </summary>
			internal static IEnumerable<CollectionMetadata> _kindSpecificCollections() {
				yield return AbstractObject.TextResourcesCollectionMetadata;
				yield return WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
				yield return WebWidgets.ReferenceInput.PromptCollectionMetadata;
				yield return WebWidgets.AbstractReferenceInput.MandatoryCollectionMetadata;
				yield return WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord.VisibleCollectionMetadata;
			}
			/// <summary>
			/// Lists only the prompt, mandatory and visible collections. This is a subset of
			/// _kindSpecificCollections that leaves out text resources and extended properties, so
			/// those two are not in the persistable set.
			/// </summary>
			internal static IEnumerable<CollectionMetadata> _kindSpecificPersistableCollections() {
				yield return WebWidgets.ReferenceInput.PromptCollectionMetadata;
				yield return WebWidgets.AbstractReferenceInput.MandatoryCollectionMetadata;
				yield return WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord.VisibleCollectionMetadata;
			}
		}
		#endregion
		#region Members_AllChildren_UnitaryFamily_Mapping
		public sealed partial class ReferenceInput : AbstractReferenceInput, IInput {

		}
		#endregion
		#region Members_I

		#region Members_I_ESpaceElemSel
		public sealed partial class ReferenceInput : AbstractReferenceInput, IInput {
		}
		#endregion
		#endregion

		#region Members_In
		public sealed partial class ReferenceInput : AbstractReferenceInput, IInput {
		}
		#endregion
	}
}

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class ReferenceInputFilename : AbstractReferenceTopLevelWidgetWithParentEditRecord, IInputFilename
		{
			#region Attributes
			#endregion
		}

		#region Members_I

		#region Members_I_ESpaceElemSel
		public sealed partial class ReferenceInputFilename : AbstractReferenceTopLevelWidgetWithParentEditRecord, IInputFilename
		{
			/// <summary>
			/// Filters by the generic argument: both IIntermediateObject and IReferenceElement
			/// yield just the extended properties collection and stop. For any other type nothing
			/// is yielded, and the type is handed to CheckIfTypeIsInTypesForESpaceElementSelector
			/// instead. Because this is an iterator, that check runs only when a caller enumerates
			/// the result, not when the method is called.
			/// </summary>
			internal static IEnumerable<CollectionMetadata> _eSpaceElemSelCollections<Type>() {
				if (typeof(Type) == typeof(IIntermediateObject)) {
					yield return WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferenceElement)) {
					yield return WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
		}
		#endregion
		#endregion
	}
}
namespace ServiceStudio.Model {
	public static partial class WebWidgets {
		#region WebWidgets.ReferenceInputFilename.Kind
		public sealed partial class ReferenceInputFilename : AbstractReferenceTopLevelWidgetWithParentEditRecord, IInputFilename {
			public sealed partial class Kind : AbstractReferenceTopLevelWidgetWithParentEditRecordKind<Kind>
			{
				/// <summary>
				/// Loaded once, in the static initializer, and shared by all lookups of Icon, so
				/// the resource is not converted again on each access.
				/// </summary>
				private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/InputFilename.ico");

				/// <summary>
				/// Identifies this kind by name, and the name matches the fully qualified widget
				/// class within WebWidgets.
				/// </summary>
				public override string TagName => "WebWidgets.ReferenceInputFilename";

				/// <summary>
				/// Shown to users as "Upload", although the class and DocName use the InputFilename
				/// naming.
				/// </summary>
				public override string DisplayName => "Upload";

				public override Icon Icon => _icon;

				/// <summary>
				/// Used when an object is built from loaded data. The key-based constructor is the
				/// same one CreateInstanceOnMerge uses.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
					return new ReferenceInputFilename(key);
				}

				/// <summary>
				/// Produces the same kind of instance from a key as the loader path, so merged and
				/// loaded widgets start out alike.
				/// </summary>
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
					return new ReferenceInputFilename(key);
				}

				/// <summary>
				/// Builds a new widget attached to the given parent rather than from a key, through
				/// the parent-taking constructor.
				/// </summary>
				public override AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent) {
					return new ReferenceInputFilename(parent);
				}

				/// <summary>
				/// Reports that this kind is wrapped in an Ajax span.
				/// </summary>
				public override bool EnclosedInAjaxSpan => true;

				public override int PropertyHelpId => 4040;

				public override int HelpId => 17091;

				/// <summary>
				/// Marks this kind as a software unit, and SoftwareUnitClass below gives its
				/// specific class.
				/// </summary>
				public override bool IsSoftwareUnit => true;

				public override string DocName => "InputFilename";

				public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.WebWidgets_InputFilename;

				/// <summary>
				/// Yields six descriptor and metadata pairs in a fixed order. The custom style pair
				/// comes from AbstractWidget, and the other five are this class's own static width,
				/// margin and effective-value descriptors declared further down.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
					get {
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceInputFilename.WidthPropertyDescriptor, ReferenceInputFilename.WidthPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceInputFilename.MarginLeftPropertyDescriptor, ReferenceInputFilename.MarginLeftPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceInputFilename.MarginTopPropertyDescriptor, ReferenceInputFilename.MarginTopPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceInputFilename.EffectiveWidthPropertyDescriptor, ReferenceInputFilename.EffectiveWidthPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceInputFilename.EffectiveMarginLeftPropertyDescriptor, ReferenceInputFilename.EffectiveMarginLeftPropertyMetadata);
					}
				}

				/// <summary>
				/// This kind exposes no runtime properties, so enumerating it yields nothing.
				/// </summary>
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

				/// <summary>
				/// The only child collection exposed is extended properties. The visible and text
				/// resource collections from _kindSpecificCollections do not appear here.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children {
					get {
						yield return WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
					}
				}
			}
		}
		#endregion
	}
}
namespace ServiceStudio.Model {
	public static partial class WebWidgets {

		#region Members_Mapping
		public sealed partial class ReferenceInputFilename : AbstractReferenceTopLevelWidgetWithParentEditRecord, IInputFilename
		{

			#region Properties

			#region Generic Properties

			#region ServiceStudio.Model.WebWidgets.ReferenceInputFilename.Width
			/// <summary>
			/// Has a private setter, so only code inside ReferenceInputFilename can assign it,
			/// while the getter is public for the Properties list.
			/// </summary>
			public static WidthPropertyDescriptor<ReferenceInputFilename> WidthPropertyDescriptor
			{
				get; private set;
			}

			/// <summary>
			/// Backing field for WidthPropertyMetadata. It is read through the internal property,
			/// which is paired with the descriptor in Kind.Properties.
			/// </summary>
			private static PropertyMetadata _widthPropertyMetadata;
			internal static PropertyMetadata WidthPropertyMetadata => _widthPropertyMetadata;

			private delegate string WidthGetter(ReferenceInputFilename obj);
			private delegate void WidthSetter(ReferenceInputFilename obj, string val);
			/// <summary>
			/// Static getter and setter delegates for the width string. They are shared by all
			/// instances and take the target object as an argument.
			/// </summary>
			private static Func<ReferenceInputFilename, string> _widthGetter;
			private static Action<ReferenceInputFilename, string> _widthSetter;
			#endregion

			#region ServiceStudio.Model.WebWidgets.ReferenceInputFilename.MarginLeft
			/// <summary>
			/// Typed as a horizontal-margin descriptor, while MarginTop below uses the vertical
			/// variant.
			/// </summary>
			public static HorizontalMarginPropertyDescriptor<ReferenceInputFilename> MarginLeftPropertyDescriptor
			{
				get; private set;
			}

			private static PropertyMetadata _marginLeftPropertyMetadata;
			internal static PropertyMetadata MarginLeftPropertyMetadata => _marginLeftPropertyMetadata;

			private delegate string MarginLeftGetter(ReferenceInputFilename obj);
			private delegate void MarginLeftSetter(ReferenceInputFilename obj, string val);
			private static Func<ReferenceInputFilename, string> _marginLeftGetter;
			private static Action<ReferenceInputFilename, string> _marginLeftSetter;
			#endregion

			#region ServiceStudio.Model.WebWidgets.ReferenceInputFilename.MarginTop
			public static VerticalMarginPropertyDescriptor<ReferenceInputFilename> MarginTopPropertyDescriptor
			{
				get; private set;
			}

			private static PropertyMetadata _marginTopPropertyMetadata;
			internal static PropertyMetadata MarginTopPropertyMetadata => _marginTopPropertyMetadata;

			private delegate string MarginTopGetter(ReferenceInputFilename obj);
			private delegate void MarginTopSetter(ReferenceInputFilename obj, string val);
			private static Func<ReferenceInputFilename, string> _marginTopGetter;
			private static Action<ReferenceInputFilename, string> _marginTopSetter;
			#endregion

			#region ServiceStudio.Model.WebWidgets.ReferenceInputFilename.EffectiveWidth
			/// <summary>
			/// Typed as a plain PropertyDescriptor, unlike the specialised width and margin
			/// descriptors, and its accessors work with EffectiveWidthType rather than string.
			/// </summary>
			public static PropertyDescriptor EffectiveWidthPropertyDescriptor
			{
				get; private set;
			}

			private static PropertyMetadata _effectiveWidthPropertyMetadata;
			internal static PropertyMetadata EffectiveWidthPropertyMetadata => _effectiveWidthPropertyMetadata;

			private delegate EffectiveWidthType EffectiveWidthGetter(ReferenceInputFilename obj);
			private delegate void EffectiveWidthSetter(ReferenceInputFilename obj, EffectiveWidthType val);
			private static Func<ReferenceInputFilename, EffectiveWidthType> _effectiveWidthGetter;
			private static Action<ReferenceInputFilename, EffectiveWidthType> _effectiveWidthSetter;
			#endregion

			#region ServiceStudio.Model.WebWidgets.ReferenceInputFilename.EffectiveMarginLeft
			/// <summary>
			/// Also a plain descriptor, and its accessors use EffectiveMarginLeftType instead of a
			/// string.
			/// </summary>
			public static PropertyDescriptor EffectiveMarginLeftPropertyDescriptor
			{
				get; private set;
			}

			private static PropertyMetadata _effectiveMarginLeftPropertyMetadata;
			internal static PropertyMetadata EffectiveMarginLeftPropertyMetadata => _effectiveMarginLeftPropertyMetadata;

			private delegate EffectiveMarginLeftType EffectiveMarginLeftGetter(ReferenceInputFilename obj);
			private delegate void EffectiveMarginLeftSetter(ReferenceInputFilename obj, EffectiveMarginLeftType val);
			private static Func<ReferenceInputFilename, EffectiveMarginLeftType> _effectiveMarginLeftGetter;
			private static Action<ReferenceInputFilename, EffectiveMarginLeftType> _effectiveMarginLeftSetter;
			#endregion

			#endregion


			#region ReferenceInputFilenameScopeEntry
			 /// <summary>
			 /// AddEntries only calls the base implementation, so this cache adds no entries beyond
			 /// those of AbstractReferenceTopLevelWidgetWithParentEditRecordScopeCache.
			 /// </summary>
			 private class ReferenceInputFilenameScopeCache : AbstractReferenceTopLevelWidgetWithParentEditRecordScopeCache
            {
                /// <summary>
                /// Casts the base owner field to this class. It would throw if the cache were built
                /// for some other type, but the constructor only accepts a ReferenceInputFilename.
                /// </summary>
                private ReferenceInputFilename Owner => (ReferenceInputFilename)owner;

                public ReferenceInputFilenameScopeCache(ReferenceInputFilename owner) : base(owner) { }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Adds nothing to the base scope entry except a typed Owner view over OwnerObject. The
            /// constructor forwards parent, context and owner unchanged.
            /// </summary>
            private class ReferenceInputFilenameScopeEntry : AbstractReferenceTopLevelWidgetWithParentEditRecordScopeEntry
            {
                private ReferenceInputFilename Owner => (ReferenceInputFilename)OwnerObject;

                public ReferenceInputFilenameScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceInputFilename owner) : base(parent, context, owner)
				{
                }

			}
			#endregion
			#endregion

			/// <summary>
			/// Lists text resources, extended properties and visible. Unlike ReferenceInput, there
			/// is no prompt or mandatory collection for this widget.
			/// </summary>
			internal static IEnumerable<CollectionMetadata> _kindSpecificCollections() {
				yield return AbstractObject.TextResourcesCollectionMetadata;
				yield return WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
				yield return WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord.VisibleCollectionMetadata;
			}
		}
		#endregion
	}
}
namespace ServiceStudio.Model {
	public static partial class WebWidgets {

		#region Members_Mapping
		public sealed partial class ReferenceInputFilename : AbstractReferenceTopLevelWidgetWithParentEditRecord, IInputFilename
		{
		}
		#endregion

		#region Members_AllChildren_UnitaryFamily_Mapping
		public sealed partial class ReferenceInputFilename : AbstractReferenceTopLevelWidgetWithParentEditRecord, IInputFilename
		{
			/// <summary>
			/// Has the same filtering as _eSpaceElemSelCollections: both accepted interfaces yield
			/// only extended properties, and any other type yields nothing and goes to the selector
			/// type check once enumeration starts.
			/// </summary>
			internal static IEnumerable<CollectionMetadata> _allChildrenUnitaryFamilyCollections<Type>() {
				if (typeof(Type) == typeof(IIntermediateObject)) {
					yield return WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferenceElement)) {
					yield return WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
		}
		#endregion
	}
}
