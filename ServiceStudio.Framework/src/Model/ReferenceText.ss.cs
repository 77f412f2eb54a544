/*
 * Declares widget classes nested in WebWidgets: a reference text widget, a reference web block
 * instance with its Kind descriptor and scope helpers, and the Kind of the ShowRecord widget. Each
 * Kind gives fixed metadata for its widget type: a tag name, a display name, flags, and factory
 * methods that build a new widget from an object key or inside a parent. Iterator properties list
 * the child collections of each widget in a fixed order. The static CurrentChildren of
 * ReferenceWebBlockInstance yields the text resources collection ahead of the two collections its
 * Kind's Children yields.
 */
namespace ServiceStudio.Model {

	public static partial class WebWidgets {

		#region Interface Implementation

		#region WebWidgets.ReferenceText

		public sealed partial class ReferenceText : AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.ITextWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IText {
			#region CollectionMetadata Objects

			/// <summary>
			///Enumerates the list of CollectionMetadata for Text.<br/>
			///It contains the list of all collections.
			/// </summary>
			internal static System.Collections.Generic.IEnumerable<CollectionMetadata> CurrentChildren {
				// Iterator runs again on each enumeration and always yields two items in this
				// order: text resources, then extended properties.
				get {
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return WebWidgets.ReferenceText.ExtendedPropertiesCollectionMetadata;
				}
			}

			#endregion

		} //class ReferenceText

		#endregion

		#region WebWidgets.ReferenceWebBlockInstance

		public sealed partial class ReferenceWebBlockInstance : AbstractReferenceWebBlockInstance, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebBlockInstanceWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IWebBlockInstance {
			#region Single public member

			public sealed partial class Kind : AbstractReferenceWebBlockInstanceKind<ReferenceWebBlockInstance.Kind> {
				#region AbstractObject Members

				public override string TagName {
					get {
						// Constant for the kind, so every ReferenceWebBlockInstance reports the
						// same tag.
						return "WebWidgets.ReferenceWebBlockInstance";
					}
				}

				public override string DisplayName {
					get {
						return "Web Block";
					}
				}

				/// <summary>
				/// Loading and merging (next method) both call the key constructor, so both paths
				/// yield the same kind of fresh instance.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
					return new WebWidgets.ReferenceWebBlockInstance(key);
				}

				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
					return new WebWidgets.ReferenceWebBlockInstance(key);
				}
				#endregion
				#region AbstractWidgetKind Members

				/// <summary>
				/// Uses the constructor that takes a parent rather than an object key, for widgets
				/// created inside an existing parent.
				/// </summary>
				public override AbstractReferenceTopLevelWidget CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget> parent) {
					return new WebWidgets.ReferenceWebBlockInstance(parent);
				}
				#endregion
				#region AbstractTopLevelWidgetKind Members

				/// <summary>
				/// Fixed true for the whole kind; no instance can change it.
				/// </summary>
				public override bool NotAllowedInEmail {
					get {
						return true;
					}
				}
				#endregion
				#region AbstractComplexTypeKind Members

				/// <summary>
				/// Together with SoftwareUnitClass below, marks this kind as a software unit of the
				/// placeholder container class.
				/// </summary>
				public override bool IsSoftwareUnit {
					get {
						return true;
					}
				}

				#endregion
				#region AbstractZipDocumentComponentKind Members

				public override string DocName {
					get {
						return "WebBlockWidget";
					}
				}

				#endregion
				#region AbstractEntity Members

				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
					get {
						return BridaNia.Model.Implementation.SoftwareUnitClass.PlaceHolderContainerClass;
					}
				}

				/// <summary>
				/// Yields exactly one pair. The cast makes Pair.Create infer PropertyDescriptor as
				/// its first type argument, so the pair fits the declared element type and not the
				/// descriptor's own derived type.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
					get {
						yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
					}
				}

				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
					get {
						// Callers get an empty sequence, never null, so they can enumerate it
						// without a check.
						return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
					}
				}

				public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
					get {
						// Yields arguments, then placeholder arguments; unlike CurrentChildren
						// below, it leaves out text resources.
						yield return AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
						yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					}
				}

				#endregion

			}
			#endregion

			#region Members

			/// <summary>
			/// Owner casts the base field to the concrete type; the constructor accepts only a
			/// ReferenceWebBlockInstance, so the cast matches what it was given.
			/// </summary>
			private class ReferenceWebBlockInstanceScopeCache : AbstractReferenceWebBlockInstanceScopeCache {
				private ReferenceWebBlockInstance Owner {
					get {
						return (ReferenceWebBlockInstance)this.owner;
					}
				}

				public ReferenceWebBlockInstanceScopeCache(ReferenceWebBlockInstance owner)
					: base(owner) {
				}

				protected override void AddEntries() {
					// Adds no entries of its own; the cache holds only what the base class adds.
					base.AddEntries();
				}

			} //class ReferenceWebBlockInstanceScopeCache

			private class ReferenceWebBlockInstanceScopeEntry : AbstractReferenceWebBlockInstanceScopeEntry {
				private ReferenceWebBlockInstance Owner {
					get {
						return (ReferenceWebBlockInstance)this.OwnerObject;
					}
				}

				/// <summary>
				/// Passes the parent entry, context object and owner straight to the base entry,
				/// which holds them.
				/// </summary>
				public ReferenceWebBlockInstanceScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ReferenceWebBlockInstance owner)
					: base(parent, context, owner) {
				}


			} //class ReferenceWebBlockInstanceScopeEntry
			#endregion

			#region CollectionMetadata Objects

			/// <summary>
			///Enumerates the list of CollectionMetadata for WebBlockInstance.<br/>
			///It contains the list of all collections.
			/// </summary>
			internal static System.Collections.Generic.IEnumerable<CollectionMetadata> CurrentChildren {
				// Yields three items in this order: text resources, arguments, placeholder
				// arguments.
				get {
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
				}
			}

			#endregion

		} //class ReferenceWebBlockInstance

		#endregion

		#endregion

		#region WebWidgets.ShowRecord

		public sealed partial class ShowRecord : AbstractSingleRecordTable, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IShowRecordWidget, BridaNia.Model.UI.Web.Widgets.IShowRecordWidgetSignature {
			#region Single public member

			public sealed partial class Kind : AbstractSingleRecordTableKind<ShowRecord.Kind> {
				private static readonly Icon _icon;
				#region AbstractObject Members

				public override string TagName {
					get {
						// Constant tag shared by every ShowRecord, as with the web block kind
						// above.
						return "WebWidgets.ShowRecord";
					}
				}

				public override string DisplayName {
					get {
						return "Show Record";
					}
				}

				public override ServiceStudio.Model.Icon Icon {
					get {
						// Returns the shared static field, so all ShowRecord widgets report the
						// same icon object.
						return _icon;
					}
				}
				#endregion
				#region AbstractWidgetKind Members

				public override bool IsAdvanced {
					get {
						// Fixed true for every ShowRecord.
						return true;
					}
				}

				#endregion
				#region AbstractEntity Members

				/// <summary>
				/// The only factory this kind overrides here; it builds the widget from the object
				/// key it is given.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
					return new WebWidgets.ShowRecord(key);
				}

				#endregion

			}

			#endregion
		}

		#endregion

	} //class WebWidgets
} //namespace ServiceStudio.Model
