/*
 * Declares how a custom placeholder widget and a reference to one convert into each other, plus
 * the scope cache and scope entry types for the widget. Each conversion class only names its
 * source and target kinds through the Kind.Instance singletons; the conversion behaviour comes
 * from its generic base class. The two scoping classes narrow the web widget scoping base types to
 * this widget with a typed owner accessor and add nothing else.
 */
using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.MetaModel;
using ServiceStudio.Properties;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using global::C5;

using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using ServiceStudio.ServerCommunications;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class CustomPlaceholderWidget : AbstractNRWebWidget, ICustomPlaceholderWidget
        {
            #region FromCustomPlaceholderWidgetToReferenceCustomPlaceholderWidgetConversion
            /// <summary>
            /// Converts from a Custom Placeholder Widget to a reference to a Custom Placeholder Widget.
            /// </summary>
            public sealed class FromCustomPlaceholderWidgetToReferenceCustomPlaceholderWidgetConversion : FromReferenceableElementToReferenceElementConversion<FromCustomPlaceholderWidgetToReferenceCustomPlaceholderWidgetConversion>
            {
                /// <summary>
                /// The source is the widget's own kind, so this conversion matches custom
                /// placeholder widgets; the class below declares the same two kinds with the roles
                /// swapped.
                /// </summary>
                public override AbstractObjectKind SourceKind
                {
                    get
                    {
                        return CustomPlaceholderWidget.Kind.Instance;
                    }
                }

                /// <summary>
                /// The target is the reference kind, turning a widget into a reference that points
                /// at it.
                /// </summary>
                public override AbstractObjectKind TargetKind
                {
                    get
                    {
                        return ReferenceCustomPlaceholderWidget.Kind.Instance;
                    }
                }
            }
            #endregion
            
            
            #region FromReferenceCustomPlaceholderWidgetToCustomPlaceholderWidgetConversion
            /// <summary>
            /// Converts from a reference to a Custom Placeholder Widget to a Custom Placeholder Widget.
            /// </summary>
            public sealed class FromReferenceCustomPlaceholderWidgetToCustomPlaceholderWidgetConversion : AutoRegistryKindConversion<FromReferenceCustomPlaceholderWidgetToCustomPlaceholderWidgetConversion>
            {
                /// <summary>
                /// The mirror case: a reference kind is the source and is resolved back to the
                /// widget kind.
                /// </summary>
                public override AbstractObjectKind SourceKind
                {
                    get
                    {
                        return ReferenceCustomPlaceholderWidget.Kind.Instance;
                    }
                }

                public override AbstractObjectKind TargetKind
                {
                    get
                    {
                        return CustomPlaceholderWidget.Kind.Instance;
                    }
                }
            }
            #endregion

            #region Scoping

            /// <summary>
            /// Scope cache tied to one widget; the constructor hands the owner to the base cache
            /// unchanged.
            /// </summary>
            private class CustomPlaceholderWidgetScopeCache : AbstractNRWebWidgetScopeCache
            {
                private new CustomPlaceholderWidget Owner
                {
                    get
                    {
                        // Casts the base class's stored owner; the constructor only accepts a
                        // CustomPlaceholderWidget, so the cast holds for caches built here.
                        return (CustomPlaceholderWidget)owner;
                    }
                }

                public CustomPlaceholderWidgetScopeCache(CustomPlaceholderWidget owner) : base(owner) { }

                /// <summary>
                /// Only calls the base, so this cache holds exactly the entries the general web
                /// widget cache adds.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class CustomPlaceholderWidgetScopeEntry : AbstractNRWebWidgetScopeEntry
            {
                private new CustomPlaceholderWidget Owner
                {
                    get
                    {
                        // Casts the base entry's OwnerObject, which the constructor below supplies
                        // as a CustomPlaceholderWidget.
                        return (CustomPlaceholderWidget) OwnerObject;
                    }
                }

                /// <summary>
                /// Passes parent, context and owner straight to the base entry without checks.
                /// </summary>
                public CustomPlaceholderWidgetScopeEntry(ScopeEntry parent, AbstractObject context, CustomPlaceholderWidget owner)
                    : base(parent, context, owner) { }
            }

            #endregion
        }
    }
}
