/*
 * Describes the tutorial Image widget to the model framework through its nested Kind, and gives it
 * a scope cache and a scope entry that add nothing beyond the top-level widget defaults. Kind
 * supplies the tag name, display name and icon. It also supplies the factories that build an Image
 * from a loaded key, a merged key or a parent, plus the property list and child collections the
 * framework reads. ImageScopeCache and ImageScopeEntry both reach the widget by casting their base
 * owner back to Image.
 */
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;
using static BridaNia.Model.Service;
using BridaNia.Model.UI;
using BridaNia.Model.Implementation;


using System.Linq;
using System.Collections.Generic;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using System.Reactive.Linq;

namespace ServiceStudio.Model {
	public static partial class TutorialWidgets {
		///<summary>The Image widget to display an image.</summary>
		public sealed partial class Image : AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IImageWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer{
		#region Nested types
			#region Kind
			///<summary>The Kind associated to the Image. Provides extra information and helper methods.</summary>
			public sealed partial class Kind : TutorialWidgets.AbstractTopLevelWidgetKind<Image.Kind>{
				/// <summary>
				/// Assigned once by the static constructor below, so every Icon read returns the
				/// same instance.
				/// </summary>
				private static readonly Model.Icon _icon;
				/// <summary>
				/// Qualified with the TutorialWidgets prefix, while DisplayName is the bare
				/// "Image".
				/// </summary>
				public override string TagName {
					get { return "TutorialWidgets.Image"; }
				}
				
				public override string DisplayName {
					get { return "Image"; }
				}
				
				public override ServiceStudio.Model.Icon Icon {
					get { return _icon; } 
				}
				
				public override bool ExcludeFromAutoDoc {
					get { return true; }
				}
				
				/// <summary>
				/// The loader and merge paths both call the key constructor, so they differ only in
				/// which base hook invokes them; CreateInstanceInParent uses the parent-taking
				/// constructor instead.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
					return new Image(key);
				}
				
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
					return new Image(key);
				}
				
				public override TutorialWidgets.AbstractTopLevelWidget CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget> parent) {
					return new Image(parent);
				}
				
				///<summary>Auto open on create by drop.</summary>
				public override bool AutoOpenOnCreateByDrop {
					get { return true; }
				}
				
				///<summary>Defines the default property for the Image.</summary>
				public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind {
					// Same descriptor as NavigationProperty below; keep both in step if the image
					// property is replaced.
					get { return Image.ActualImagePropertyDescriptor; }
				}
				
				///<summary>The Image's navigation property.</summary>
				public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor NavigationProperty {
					get { return Image.ActualImagePropertyDescriptor; }
				}
				
				public override SoftwareUnitClass SoftwareUnitClass {
					get { return SoftwareUnitClass.TutorialWidgets_Image; }
				}
				
				/// <summary>
				/// Properties associated with ServiceStudio.Model.TutorialWidgets.Image
				/// </summary>		
				public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties{
					// Yields four pairs in a fixed order: the shared custom style from
					// AbstractWidget, then the image, width and height, each descriptor paired
					// with its own metadata. Being an iterator, the sequence is rebuilt on every
					// enumeration.
					get {
						yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
						yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Image.ActualImagePropertyDescriptor, Image.ActualImagePropertyMetadata);
						yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Image.WidthPropertyDescriptor, Image.WidthPropertyMetadata);
						yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Image.HeightPropertyDescriptor, Image.HeightPropertyMetadata);
					}
				}
				
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
					get {
						// An empty sequence rather than null, so callers can iterate it without a
						// check.
						return Enumerable.Empty<Triplet<string, bool, string>>();
					}
				}
				
				///<summary>The collection of metadata associated to TutorialWidgets.Image instances</summary>
				public override IEnumerable<CollectionMetadata> Children {
					// A single child collection: the metadata collection defined on
					// AbstractNonReferenceWidget.
					get {
						yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					}
				}
				
				static Kind() {
					// Runs once before Kind is first used, so _icon is set before any Icon read.
					_icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Image.ico");
				}
			}
			#endregion
		#endregion
		#region Nested types
			/// <summary>
			/// Scope cache for an Image that only forwards to the top-level widget base.
			/// </summary>
			private class ImageScopeCache : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeCache {
				private Image Owner {
					// Casts the base owner back to Image; an owner of any other type would throw
					// InvalidCastException.
					get { return (Image)owner; }
				}
				
				public ImageScopeCache(Image owner) : base (owner) { }
				
				/// <summary>
				/// Adds no entries of its own, so the Image's scope holds exactly what the base
				/// class supplies.
				/// </summary>
				protected override void AddEntries() {
					base.AddEntries();
			}
			}
			private class ImageScopeEntry : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeEntry {
				private Image Owner {
					// Same cast as in ImageScopeCache, applied to OwnerObject; a non-Image owner
					// would throw InvalidCastException.
					get { return (Image)OwnerObject; }
				}
				
				/// <summary>
				/// Passes parent, context and owner to the base unchanged.
				/// </summary>
				public ImageScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Image owner) : base(parent, context, owner) { }
			}
		#endregion
		}
	}
}
