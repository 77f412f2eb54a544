/*
 * Describes the file-upload input widget to the model: its kind metadata, its scope cache and
 * scope entry, and two conversions to and from its reference counterpart. The nested Kind supplies
 * fixed identity values (tag, display name, icon, help ids) and the ordered property and
 * child-collection lists. It also creates new instances for loading, merging and insertion into a
 * parent. The scope entry extends the base children with runtime properties, and the owner's
 * exclusion checks decide, per context, which of them appear. The conversions pair
 * InputFilename.Kind and ReferenceInputFilename.Kind as source and target, one class for each
 * direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

using WebWidgetEvents = global::ServiceStudio.Model.WebWidgetEvents;
using WebWidgetNodes = global::ServiceStudio.Model.Nodes;

namespace ServiceStudio.Model {
	public static partial class WebWidgets {
		/// <summary>Named input to be used as part of a form. This input allows users to upload files.</summary>
		public sealed partial class InputFilename : AbstractTopLevelWidgetWithParentEditRecord, BridaNia.Model.UI.Web.Widgets.IInputFilenameWidget, BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature, IHtmlElementWidget, ISubmittableWidget, Interfaces.WebWidgetInterfaces.IInputFilename {
			public sealed partial class Kind : AbstractTopLevelWidgetWithParentEditRecordKind<Kind> {
				/// <summary>
				/// Shared by every Kind instance; assigned once in the static constructor, so Icon
				/// returns the same object each time.
				/// </summary>
				private static readonly Icon _icon;
				/// <summary>
				/// TagName is the internal identifier, while DisplayName is the separate label
				/// "Upload"; the two are set independently.
				/// </summary>
				public override string TagName { get { return "WebWidgets.InputFilename";} }
				public override string DisplayName { get { return "Upload";} }
				public override Icon Icon { get { return _icon;} }
				public override bool IsAdvanced { get { return true;} }
				static Kind() {
					// The static constructor runs before the first Kind instance exists, so any
					// Icon read already sees the loaded value.
					_icon=ModelExtensions.ToIcon("ServiceStudio.Framework/Images/InputFilename.ico");
				}
				/// <summary>
				/// Loader and merge paths both build the widget from the key alone; they differ
				/// only in which caller reaches them.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
					return new InputFilename(key);
				}
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
					return new InputFilename(key);
				}
				public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent) {
					// The cast on null selects the constructor overload that takes a string as its
					// second argument, rather than leaving the call ambiguous.
					return new InputFilename(parent, (string)null);
				}
				public override bool EnclosedInAjaxSpan {
					get {
						return true;
					}
				}
				public override int PropertyHelpId {
					get {
						return 4040;
					}
				}
				public override int HelpId {
					get {
						return 17091;
					}
				}
				public override bool IsSoftwareUnit {
					get {
						return true;
					}
				}
				public override string DocName {
					get {
						return "InputFilename";
					}
				}
				public override SoftwareUnitClass SoftwareUnitClass {
					get {
						return SoftwareUnitClass.WebWidget;
					}
				}
				/// <summary>
				/// An iterator that yields the same fixed sequence on each enumeration. It mixes
				/// descriptors inherited from AbstractWidget and
				/// AbstractTopLevelWidgetWithParentEditRecord (custom style, parent edit record,
				/// style, visible, enabled) with this widget's own Name, Width, margin and
				/// effective-size descriptors.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
					get {
						yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(InputFilename.NamePropertyDescriptor, InputFilename.NamePropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(InputFilename.WidthPropertyDescriptor, InputFilename.WidthPropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(InputFilename.MarginLeftPropertyDescriptor, InputFilename.MarginLeftPropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(InputFilename.MarginTopPropertyDescriptor, InputFilename.MarginTopPropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.StylePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(InputFilename.EffectiveWidthPropertyDescriptor, InputFilename.EffectiveWidthPropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(InputFilename.EffectiveMarginLeftPropertyDescriptor, InputFilename.EffectiveMarginLeftPropertyMetadata);
					}
				}
				/// <summary>
				/// Only the two inherited collections are listed, so this widget declares no child
				/// collection of its own.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children {
					get {
						yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
						yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
					}
				}
				/// <summary>
				/// Each triplet holds a property name, a flag and a type name. Id is the only entry
				/// with the flag set to true.
				/// </summary>
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
					get {
						yield return Triplet.Create("Content", false, "BinaryData");
						yield return Triplet.Create("Type", false, "Text");
						yield return Triplet.Create("Filename", false, "Text");
						yield return Triplet.Create("Id", true, "Text");
					}
				}
			}
			#region ScopeCache
			/// <summary>
			/// Adds no entries beyond the base class, since AddEntries only delegates to it.
			/// </summary>
			class InputFilenameScopeCache : AbstractTopLevelWidgetWithParentEditRecordScopeCache {
				private InputFilename Owner { get { return (InputFilename)owner; } }
				public InputFilenameScopeCache(InputFilename owner) : base(owner) { /* empty */ }
				
				protected override void AddEntries() {
					base.AddEntries();
				}
			}
			#endregion
			#region ScopeEntry
			partial class InputFilenameScopeEntry : AbstractTopLevelWidgetWithParentEditRecordScopeEntry {
				private InputFilename Owner { get { return (InputFilename)OwnerObject; } }
				public InputFilenameScopeEntry(ScopeEntry parent, AbstractObject context, InputFilename owner) : base(parent, context, owner) { /* empty */ }
			
				/// <summary>
				/// Concat keeps the base children first and appends the runtime properties after
				/// them. Both parts are produced lazily, only when a caller enumerates the result.
				/// </summary>
				protected override IEnumerable<ScopeEntry> GetChildren() {
					return base.GetChildren().Concat(GetRuntimeProperties());
				}
				/// <summary>
				/// Each property is checked against the owner's exclusion test for the current
				/// context, so any subset can be omitted, and the result is empty when all three
				/// are excluded. The names, false flags and type kinds match the first three
				/// triplets in Kind.RuntimeProperties. Id, the fourth triplet, is not produced
				/// here.
				/// </summary>
				private IEnumerable<ScopeEntry> GetRuntimeProperties() {
					if (!Owner.ExcludeContentFromScope(context)) {
						yield return new RuntimeProperty(this, context, "Content", false, BridaNia.RuntimeCommon.TypeKind.BinaryData);
					}
					if (!Owner.ExcludeTypeFromScope(context)) {
						yield return new RuntimeProperty(this, context, "Type", false, BridaNia.RuntimeCommon.TypeKind.Text);
					}
					if (!Owner.ExcludeFilenameFromScope(context)) {
						yield return new RuntimeProperty(this, context, "Filename", false, BridaNia.RuntimeCommon.TypeKind.Text);
					}
				}
			}
			#endregion
			#region WebWidgetsConversions
			/// <summary>
			/// Maps this widget's kind to ReferenceInputFilename's kind; the behaviour comes from
			/// the generic base, which is given this class as its type argument.
			/// </summary>
			public sealed class FromInputFilenameToReferenceInputFilenameConversion : FromReferenceableElementToReferenceElementConversion<FromInputFilenameToReferenceInputFilenameConversion> {
				public override AbstractObjectKind SourceKind { get { return InputFilename.Kind.Instance; } }
				public override AbstractObjectKind TargetKind { get { return ReferenceInputFilename.Kind.Instance; } }
			}
			/// <summary>
			/// The reverse mapping, from the reference kind back to InputFilename, built on
			/// AutoRegistryKindConversion instead of the referenceable-element base used above.
			/// </summary>
			public sealed class FromReferenceInputFilenameToInputFilenameConversion : AutoRegistryKindConversion<FromReferenceInputFilenameToInputFilenameConversion> {
				public override AbstractObjectKind SourceKind { get { return ReferenceInputFilename.Kind.Instance; } }
				public override AbstractObjectKind TargetKind { get { return InputFilename.Kind.Instance; } }
			}
			#endregion
		}
	}
}
