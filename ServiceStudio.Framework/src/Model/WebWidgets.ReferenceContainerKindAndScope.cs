/*
 * Describes the container widget kind to the model and supplies the scope cache and scope entry
 * types for container instances. The Kind nested class gives fixed identifiers (tag, display and
 * serialization names, software unit class), builds new ReferenceContainer objects when loading,
 * merging or adding under a parent, and lists the editable properties and child collections in a
 * fixed order. The scope cache and scope entry classes add no behaviour of their own: their
 * constructors hand everything to the abstract container base types, and each exposes its owner
 * cast back to ReferenceContainer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Internal.Db;
using BridaNia.Model.UI;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class ReferenceComboBox : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, IComboBox {

            #region Constructors

            #endregion
        }

        public sealed partial class ReferenceContainer : AbstractReferenceContainer {
            #region Kind

            public sealed partial class Kind : AbstractReferenceContainerKind<ReferenceContainer.Kind> {

                /// <summary>
                /// Constant identifier for this kind; it differs from DocName, which is the shorter
                /// name used in serialized XML.
                /// </summary>
                public override string TagName {
                    get {
                        return "WebWidgets.ReferenceContainer";
                    }
                }

                public override string DisplayName {
                    get {
                        return "Container";
                    }
                }

#region Instance
		/// <summary>
		/// Loading and merging both build the widget from an existing ObjectKey, so both factories
		/// produce the same object; only CreateInstanceInParent builds from a parent instead of a
		/// key.
		/// </summary>
		protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
			return new ReferenceContainer(key);
		}

		protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
			return new ReferenceContainer(key);
		}

		public override AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent) {
			return new ReferenceContainer(parent);
		}
                    #endregion

                /// <summary>
                /// Reports true unconditionally, so no container instance gets a different answer.
                /// </summary>
                public override bool NotAllowedInEmail { get { return true; } }

                // This is the ItemKind when serializing the Container element XML
                public override string DocName {
                    get {
                        return "Container";
                    }
                }

                /// <summary>
                /// Ties the kind to the WebWidgets_Container unit class regardless of instance
                /// state.
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass {
                    get {
                        return SoftwareUnitClass.WebWidgets_Container;
                    }
                }

#region Instance properties
           /// <summary>
           /// Lazily yields seven descriptor and metadata pairs in a fixed order; consumers that
           /// walk properties in sequence see CustomStyle first, then Width, MarginLeft and
           /// MarginTop, then the effective Width and MarginLeft values, and Height last.
           /// </summary>
           public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
				get {
                
				//CustomStyle first, because other properties may be interested it
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);

                // Dimension
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceContainer.WidthPropertyDescriptor, AbstractReferenceContainer.WidthPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceContainer.MarginLeftPropertyDescriptor, AbstractReferenceContainer.MarginLeftPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceContainer.MarginTopPropertyDescriptor, AbstractReferenceContainer.MarginTopPropertyMetadata);
                
                // Only width and left margin have effective counterparts in this list; MarginTop
                // and Height are listed once.
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceContainer.EffectiveWidthPropertyDescriptor, AbstractReferenceContainer.EffectiveWidthPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceContainer.EffectiveMarginLeftPropertyDescriptor, AbstractReferenceContainer.EffectiveMarginLeftPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceContainer.HeightPropertyDescriptor, AbstractReferenceContainer.HeightPropertyMetadata);
            }
		}
		
        /// <summary>
        /// Returns an empty sequence rather than null, so callers can enumerate it without a null
        /// check.
        /// </summary>
        public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { 
            get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
        }
	        
        /// <summary>
        /// The Kind children enumeration.
        /// </summary>
		public override IEnumerable<CollectionMetadata> Children {
			// Yields exactly two collections, child widgets before extended properties; the order
			// is the enumeration order callers see.
			get {
				yield return AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
				yield return AbstractReferenceContainer.ExtendedPropertiesCollectionMetadata;
		        }
             }
		#endregion
	}
            #endregion

            #region Constructors

            #endregion

            #region Scope

            #region ScopeCache

            /// <summary>
            /// Scope cache for a container; it is built only from a ReferenceContainer, so the
            /// Owner cast below matches what the constructor accepts.
            /// </summary>
            private class ReferenceContainerScopeCache : AbstractReferenceContainerScopeCache {

                #region Properties

                /// <summary>
                /// Casts the base owner field on every access; an owner of another type would throw
                /// InvalidCastException.
                /// </summary>
                private ReferenceContainer Owner {
                    get {
                        return (ReferenceContainer)owner;
                    }
                }

                #endregion

                #region Constructors

                public ReferenceContainerScopeCache(ReferenceContainer owner)
                    : base(owner) {
                }

                #endregion

                #region Methods

                /// <summary>
                /// Adds no entries of its own, so the cache contents are exactly those the base
                /// class adds.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }

                #endregion
            }
            #endregion

            #region ScopeEntry

            /// <summary>
            /// Scope entry for a container, linking a parent entry, a context object and the owning
            /// container.
            /// </summary>
            private class ReferenceContainerScopeEntry : AbstractReferenceContainerScopeEntry {

                #region Properties

                /// <summary>
                /// Casts OwnerObject to ReferenceContainer, which holds because the constructor
                /// only takes a ReferenceContainer owner.
                /// </summary>
                private ReferenceContainer Owner {
                    get {
                        return (ReferenceContainer)this.OwnerObject;
                    }
                }

                #endregion

                #region Constructors

                /// <summary>
                /// Passes parent, context and owner to the base unchanged; no extra state is kept
                /// here.
                /// </summary>
                public ReferenceContainerScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceContainer owner)
                    : base(parent, context, owner) {
                }

                #endregion
            }
            #endregion

            #endregion
        }
    }
}
