using System;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        
        /// <summary>
        /// Base of every cell kind. Its icon is sealed, so all cell subclasses show the cell icon.
        /// </summary>
        public abstract class AbstractCellKind : AbstractServerWebWidgetKind
        {
            /// <summary>
            /// The icon in a Service Studio-readable format.
            /// </summary>
            private static Icon _icon = "ServiceStudio.Framework/Images/Cell.ico".ToIcon();

            /// <summary>
            /// The kind icon.
            /// </summary>
            public sealed override Icon Icon
            {
                get => _icon;
            }

            /// <summary>
            /// Cells cannot be imported when they are the root of an import, and the reference cell
            /// and row kinds share this rule.
            /// </summary>
            protected override bool DisallowImportFromIfRoot
            {
                get => true;
            }

            /// <summary>
            /// Kind help id.
            /// </summary>
            public override int HelpId
            {
                // Every cell kind, normal or reference, shares help id 4016.
                get => 4016;
            }

            /// <summary>
            /// Instances of this kind must be included when their parent is copied.
            /// </summary>
            public override bool MustBeIncludedWhenCopyingParent
            {
                // Copying a row or table always brings its cells along. Setting this to false
                // would let a copy leave a row without its cells.
                get => true;
            }

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractCellKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractCellKind<ConcreteKindType> : AbstractCellKind
            where ConcreteKindType : AbstractCellKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractCellKind() : base()
            {
            }
        }

        
        /// <summary>
        /// This adds nothing to its column-span base apart from the type itself. Kinds tell the two
        /// apart through this type.
        /// </summary>
        public abstract class AbstractCellWithColumnAndRowSpanKind : AbstractCellWithColumnSpanKind
        {
            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractCellWithColumnAndRowSpanKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractCellWithColumnAndRowSpanKind<ConcreteKindType> : AbstractCellWithColumnAndRowSpanKind
            where ConcreteKindType : AbstractCellWithColumnAndRowSpanKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractCellWithColumnAndRowSpanKind() : base()
            {
            }
        }

        
        public abstract class AbstractCellWithColumnSpanKind : AbstractCellKind
        {
            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractCellWithColumnSpanKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractCellWithColumnSpanKind<ConcreteKindType> : AbstractCellWithColumnSpanKind
            where ConcreteKindType : AbstractCellWithColumnSpanKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractCellWithColumnSpanKind() : base()
            {
            }
        }

        
        /// <summary>
        /// Base of all container kinds. It is also the only kind here that is built-in and accepts
        /// a Link parent.
        /// </summary>
        public abstract class AbstractContainerKind : AbstractTopLevelWidgetKind, IBuiltinWidgetKind
        {
            /// <summary>
            /// This widens the top-level rule, which refuses a Link parent, so containers can be
            /// placed inside a Link. Other hosts still go through the base check.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) =>
                base.IsAllowedInKind(parentKind) || parentKind == AbstractSubmitWidgetKind<Link.Kind>.Instance;

            /// <summary>
            /// The icon in a Service Studio-readable format.
            /// </summary>
            private static Icon _icon = "ServiceStudio.Framework/Images/Container.ico".ToIcon();

            /// <summary>
            /// The kind icon.
            /// </summary>
            public sealed override Icon Icon
            {
                get => _icon;
            }

            /// <summary>
            /// Property help id.
            /// </summary>
            public override int PropertyHelpId
            {
                // Containers and reference containers share help ids 4047 and 17086.
                get => 4047;
            }

            /// <summary>
            /// Kind help id.
            /// </summary>
            public override int HelpId
            {
                get => 17086;
            }

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractContainerKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractContainerKind<ConcreteKindType> : AbstractContainerKind
            where ConcreteKindType : AbstractContainerKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractContainerKind() : base()
            {
            }
        }

        /// <summary>
        /// Input kinds gain edit-record and validation context through their base.
        /// </summary>
        public abstract class AbstractInputKind : AbstractTopLevelWidgetWithParentEditRecordAndValidationKind
        {
            /// <summary>
            /// Inputs are wrapped in an Ajax span. This matches the submit widget kinds.
            /// </summary>
            public override bool EnclosedInAjaxSpan => true;

            /// <summary>
            /// This is sealed, so every input kind's default property is the bound variable
            /// descriptor and no subclass can change it.
            /// </summary>
            public sealed override PropertyDescriptor DefaultPropertyForKind => AbstractInput.VariablePropertyDescriptor;

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractInputKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractInputKind<ConcreteKindType> : AbstractInputKind
            where ConcreteKindType : AbstractInputKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractInputKind() : base()
            {
            }
        }

        
        /// <summary>
        /// This is the reference cell base. It repeats the icon, import, copy and help settings of
        /// AbstractCellKind.
        /// </summary>
        public abstract class AbstractReferenceCellKind : AbstractReferenceServerWebWidgetKind
        {
            /// <summary>
            /// The icon in a Service Studio-readable format.
            /// </summary>
            private static Icon _icon = "ServiceStudio.Framework/Images/Cell.ico".ToIcon();

            /// <summary>
            /// The kind icon.
            /// </summary>
            public sealed override Icon Icon
            {
                get => _icon;
            }

            protected override bool DisallowImportFromIfRoot
            {
                get => true;
            }

            /// <summary>
            /// Kind help id.
            /// </summary>
            public override int HelpId
            {
                get => 4016;
            }

            /// <summary>
            /// Instances of this kind must be included when their parent is copied.
            /// </summary>
            public override bool MustBeIncludedWhenCopyingParent
            {
                get => true;
            }

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceCellKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractReferenceCellKind<ConcreteKindType> : AbstractReferenceCellKind
            where ConcreteKindType : AbstractReferenceCellKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceCellKind() : base()
            {
            }
        }

        
        public abstract class AbstractReferenceCellWithColumnAndRowSpanKind : AbstractReferenceCellWithColumnSpanKind
        {
            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceCellWithColumnAndRowSpanKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractReferenceCellWithColumnAndRowSpanKind<ConcreteKindType> : AbstractReferenceCellWithColumnAndRowSpanKind
            where ConcreteKindType : AbstractReferenceCellWithColumnAndRowSpanKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceCellWithColumnAndRowSpanKind() : base()
            {
            }
        }

        
        public abstract class AbstractReferenceCellWithColumnSpanKind : AbstractReferenceCellKind
        {
            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceCellWithColumnSpanKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractReferenceCellWithColumnSpanKind<ConcreteKindType> : AbstractReferenceCellWithColumnSpanKind
            where ConcreteKindType : AbstractReferenceCellWithColumnSpanKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceCellWithColumnSpanKind() : base()
            {
            }
        }

        
        /// <summary>
        /// This is the reference container base.
        /// </summary>
        public abstract class AbstractReferenceContainerKind : AbstractReferenceTopLevelWidgetKind
        {
            /// <summary>
            /// This is the reference form of the container rule: a reference container may sit
            /// inside a ReferenceLink, which the reference top-level rule refuses.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) =>
                base.IsAllowedInKind(parentKind) || parentKind == AbstractReferenceSubmitWidgetKind<ReferenceLink.Kind>.Instance;

            /// <summary>
            /// The icon in a Service Studio-readable format.
            /// </summary>
            private static Icon _icon = "ServiceStudio.Framework/Images/Container.ico".ToIcon();

            /// <summary>
            /// The kind icon.
            /// </summary>
            public sealed override Icon Icon
            {
                get => _icon;
            }

            /// <summary>
            /// Property help id.
            /// </summary>
            public override int PropertyHelpId
            {
                get => 4047;
            }

            /// <summary>
            /// Kind help id.
            /// </summary>
            public override int HelpId
            {
                get => 17086;
            }

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceContainerKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractReferenceContainerKind<ConcreteKindType> : AbstractReferenceContainerKind
            where ConcreteKindType : AbstractReferenceContainerKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceContainerKind() : base()
            {
            }
        }

        /// <summary>
        /// Unlike AbstractInputKind, this does not set a default property.
        /// </summary>
        public abstract class AbstractReferenceInputKind : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind
        {
            public override bool EnclosedInAjaxSpan => true;

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceInputKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractReferenceInputKind<ConcreteKindType> : AbstractReferenceInputKind
            where ConcreteKindType : AbstractReferenceInputKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceInputKind() : base()
            {
            }
        }

        
        /// <summary>
        /// This is the reference row base and matches AbstractRowKind.
        /// </summary>
        public abstract class AbstractReferenceRowKind : AbstractReferenceServerWebWidgetKind
        {
            /// <summary>
            /// The icon in a Service Studio-readable format.
            /// </summary>
            private static Icon _icon = "ServiceStudio.Framework/Images/Row.ico".ToIcon();

            /// <summary>
            /// The kind icon.
            /// </summary>
            public sealed override Icon Icon
            {
                get => _icon;
            }

            protected override bool DisallowImportFromIfRoot
            {
                get => true;
            }

            /// <summary>
            /// Instances of this kind must be included when their parent is copied.
            /// </summary>
            public override bool MustBeIncludedWhenCopyingParent
            {
                get => true;
            }

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceRowKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractReferenceRowKind<ConcreteKindType> : AbstractReferenceRowKind
            where ConcreteKindType : AbstractReferenceRowKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceRowKind() : base()
            {
            }
        }

        
        public abstract class AbstractReferenceSingleRecordCellKind : AbstractReferenceCellWithColumnAndRowSpanKind
        {
            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceSingleRecordCellKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractReferenceSingleRecordCellKind<ConcreteKindType> : AbstractReferenceSingleRecordCellKind
            where ConcreteKindType : AbstractReferenceSingleRecordCellKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceSingleRecordCellKind() : base()
            {
            }
        }

        
        public abstract class AbstractReferenceSingleRecordRowKind : AbstractReferenceRowKind
        {
            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceSingleRecordRowKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractReferenceSingleRecordRowKind<ConcreteKindType> : AbstractReferenceSingleRecordRowKind
            where ConcreteKindType : AbstractReferenceSingleRecordRowKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceSingleRecordRowKind() : base()
            {
            }
        }

        
        public abstract class AbstractReferenceSingleRecordTableKind : AbstractReferenceTableKind
        {
            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceSingleRecordTableKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractReferenceSingleRecordTableKind<ConcreteKindType> : AbstractReferenceSingleRecordTableKind
            where ConcreteKindType : AbstractReferenceSingleRecordTableKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceSingleRecordTableKind() : base()
            {
            }
        }

        /// <summary>
        /// This is the reference submit base, and it is also wrapped in an Ajax span.
        /// </summary>
        public abstract class AbstractReferenceSubmitWidgetKind : AbstractReferenceTopLevelWidgetWithParentEditRecordKind
        {
            public override bool EnclosedInAjaxSpan => true;

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceSubmitWidgetKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractReferenceSubmitWidgetKind<ConcreteKindType> : AbstractReferenceSubmitWidgetKind
            where ConcreteKindType : AbstractReferenceSubmitWidgetKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceSubmitWidgetKind() : base()
            {
            }
        }

        
        public abstract class AbstractReferenceTableKind : AbstractReferenceTopLevelWidgetKind
        {
            /// <summary>
            /// Property help id.
            /// </summary>
            public override int PropertyHelpId
            {
                get => 4015;
            }

            /// <summary>
            /// Kind help id.
            /// </summary>
            public override int HelpId
            {
                get => 17085;
            }

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceTableKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractReferenceTableKind<ConcreteKindType> : AbstractReferenceTableKind
            where ConcreteKindType : AbstractReferenceTableKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceTableKind() : base()
            {
            }
        }

        
        public abstract class AbstractReferenceTableRecordsCellKind : AbstractReferenceCellWithColumnSpanKind
        {
            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceTableRecordsCellKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractReferenceTableRecordsCellKind<ConcreteKindType> : AbstractReferenceTableRecordsCellKind
            where ConcreteKindType : AbstractReferenceTableRecordsCellKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceTableRecordsCellKind() : base()
            {
            }
        }

        
        public abstract class AbstractReferenceTableRecordsRowKind : AbstractReferenceRowKind
        {
            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceTableRecordsRowKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractReferenceTableRecordsRowKind<ConcreteKindType> : AbstractReferenceTableRecordsRowKind
            where ConcreteKindType : AbstractReferenceTableRecordsRowKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceTableRecordsRowKind() : base()
            {
            }
        }

        
        /// <summary>
        /// This is the reference drag base. Its placement list matches the non-reference one, with
        /// reference kinds in its place.
        /// </summary>
        public abstract class AbstractReferenceTopLevelWidgetKind : AbstractReferenceServerWebWidgetKind, IDraggableKind
        {
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                if (this.BaseIsAllowedInKind(parentKind))
                {
                    // This mirrors the non-reference host list, but with reference kinds: a
                    // reference web block stands where the web content node kind test is, and
                    // every other entry is the reference form of the same widget.
                    if (parentKind == AbstractReferenceWebBlockKind<ReferenceWebBlock.Kind>.Instance
                        || parentKind == AbstractReferenceServerWebWidgetKind<ReferenceCustomPlaceholderWidget.Kind>.Instance
                        || parentKind is AbstractReferenceCellKind
                        || parentKind is AbstractReferenceContainerKind
                        || parentKind == AbstractReferenceServerWebWidgetKind<ReferenceIfBranch.Kind>.Instance
                        || parentKind == AbstractReferenceTopLevelWidgetKind<ReferenceListRecords.Kind>.Instance
                        || parentKind == AbstractReferenceSubmitWidgetKind<ReferenceLink.Kind>.Instance
                        || parentKind == AbstractReferenceTopLevelWidgetKind<ReferenceEmailLink.Kind>.Instance
                        || parentKind == AbstractReferenceTopLevelWidgetKind<ReferencePlaceholder.Kind>.Instance
                        || parentKind == AbstractReferenceServerWebWidgetKind<ReferencePlaceholderArgument.Kind>.Instance)
                    {
                        // ReferenceLink passes the list check but is refused here, so only
                        // reference containers and reference block instances, which override this
                        // method, can sit inside a reference link.
                        return !(parentKind == AbstractReferenceSubmitWidgetKind<ReferenceLink.Kind>.Instance);
                    }
                }

                return false;
            }

            /// <summary>
            /// As with the non-reference kind, the parent must implement IParent of
            /// AbstractReferenceTopLevelWidget, or the cast throws.
            /// </summary>
            AbstractObject IDraggableKind.CreateInstanceInParent(AbstractObject parent) =>
                this.CreateInstanceInParent((IParent<AbstractReferenceTopLevelWidget>)parent);

            /// <summary>Creates a new widget of this kind inside the given parent.</summary>
            public abstract AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent);

            AbstractObjectKind IDraggableKind.AsAbstractObjectKind =>
                this;

            /// <summary>
            /// Reference top-level kinds are also listed in the tools. This sets the same condition
            /// for AutoOpenOnCreateByDrop as on the non-reference side.
            /// </summary>
            public override bool KindIsShownInTools =>
                true;

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceTopLevelWidgetKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractReferenceTopLevelWidgetKind<ConcreteKindType> : AbstractReferenceTopLevelWidgetKind
            where ConcreteKindType : AbstractReferenceTopLevelWidgetKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceTopLevelWidgetKind() : base()
            {
            }
        }

        public abstract class AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind : AbstractReferenceTopLevelWidgetWithParentEditRecordKind
        {
            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<ConcreteKindType> : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind
            where ConcreteKindType : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind() : base()
            {
            }
        }

        /// <summary>
        /// This is the reference base for kinds excluded from email content.
        /// </summary>
        public abstract class AbstractReferenceTopLevelWidgetWithParentEditRecordKind : AbstractReferenceTopLevelWidgetKind
        {
            /// <summary>
            /// This is the reference counterpart: reference submit widgets and reference inputs are
            /// also excluded from email content.
            /// </summary>
            public override bool NotAllowedInEmail => true;

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceTopLevelWidgetWithParentEditRecordKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractReferenceTopLevelWidgetWithParentEditRecordKind<ConcreteKindType> : AbstractReferenceTopLevelWidgetWithParentEditRecordKind
            where ConcreteKindType : AbstractReferenceTopLevelWidgetWithParentEditRecordKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceTopLevelWidgetWithParentEditRecordKind() : base()
            {
            }
        }

        
        /// <summary>
        /// Unlike the non-reference kind, this does not override DefaultPropertyForKind or
        /// NavigationProperty, even though UsesDefaultPropertyIcon is true.
        /// </summary>
        public abstract class AbstractReferenceWebBlockInstanceKind : AbstractReferenceTopLevelWidgetKind
        {

            /// <summary>
            /// This lets reference block instances go inside a ReferenceLink, matching the
            /// non-reference block instance rule.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) => base.IsAllowedInKind(parentKind)
                || parentKind == AbstractReferenceSubmitWidgetKind<ReferenceLink.Kind>.Instance;

            /// <summary>
            /// The icon in a Service Studio-readable format.
            /// </summary>
            private static Icon _icon = "ServiceStudio.Framework/Images/WebBlock.ico".ToIcon();

            /// <summary>
            /// The kind icon.
            /// </summary>
            public sealed override Icon Icon
            {
                get => _icon;
            }

            /// <summary>
            /// Indicates if this kind should automatically open when it's a target for a drop.
            /// Only applicable if <see cref="KindIsShownInTools"/> is false.
            /// For instance widgets, it will open automatically the kind of Web Block that is being instantiated
            /// </summary>
            public override bool AutoOpenOnCreateByDrop
            {
                // Block instances open the block being instantiated when they are dropped, as the
                // summary notes.
                get => true;
            }

            /// <summary>
            /// Kind help id.
            /// </summary>
            public override int HelpId
            {
                // Block instance kinds, normal and reference, share help id 1007.
                get => 1007;
            }

            /// <summary>
            /// Indicates if this kind uses the default property icon. The default property should be the
            /// navigation property for this kind.
            /// </summary>
            public override bool UsesDefaultPropertyIcon => true;

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceWebBlockInstanceKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractReferenceWebBlockInstanceKind<ConcreteKindType> : AbstractReferenceWebBlockInstanceKind
            where ConcreteKindType : AbstractReferenceWebBlockInstanceKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractReferenceWebBlockInstanceKind() : base()
            {
            }
        }

        
        /// <summary>
        /// Base of all row kinds. It has no help id override, unlike cells and tables.
        /// </summary>
        public abstract class AbstractRowKind : AbstractServerWebWidgetKind
        {
            /// <summary>
            /// The icon in a Service Studio-readable format.
            /// </summary>
            private static Icon _icon = "ServiceStudio.Framework/Images/Row.ico".ToIcon();

            /// <summary>
            /// The kind icon.
            /// </summary>
            public sealed override Icon Icon
            {
                get => _icon;
            }

            /// <summary>
            /// A row cannot be the root of an import. It has to come in inside its table.
            /// </summary>
            protected override bool DisallowImportFromIfRoot
            {
                get => true;
            }

            /// <summary>
            /// Instances of this kind must be included when their parent is copied.
            /// </summary>
            public override bool MustBeIncludedWhenCopyingParent
            {
                // Rows must be copied with their table. Without them a copied table would have no
                // rows.
                get => true;
            }

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractRowKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractRowKind<ConcreteKindType> : AbstractRowKind
            where ConcreteKindType : AbstractRowKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractRowKind() : base()
            {
            }
        }

        
        /// <summary>
        /// These are single-record cells. Import into them depends on the cell's Type.
        /// </summary>
        public abstract class AbstractSingleRecordCellKind : AbstractCellWithColumnAndRowSpanKind
        {
            
            #region - Public Methods -

            /// <summary>
            /// Import is refused when the cell's Type is SingleRecordCell, whatever the child kind.
            /// Any other cell type falls back to the base rule.
            /// </summary>
            public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<string, IImportAdditionalData> childAdditionalDataGetter)
            {
                // The cast assumes the node belongs to this kind. Calling it with any other object
                // throws InvalidCastException.
                AbstractSingleRecordCell singleRecordCell = (AbstractSingleRecordCell)self;
                // Only the SingleRecordCell type is closed to imports. Other values of
                // SingleRecordCellType follow the inherited rule.
                if (singleRecordCell.Type == SingleRecordCellType.SingleRecordCell)
                {
                    return false;
                }
                return base.AllowImportOf(self, childKind, childAdditionalDataGetter);
            }

            #endregion

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractSingleRecordCellKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractSingleRecordCellKind<ConcreteKindType> : AbstractSingleRecordCellKind
            where ConcreteKindType : AbstractSingleRecordCellKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractSingleRecordCellKind() : base()
            {
            }
        }

        
        public abstract class AbstractSingleRecordRowKind : AbstractRowKind
        {
            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractSingleRecordRowKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractSingleRecordRowKind<ConcreteKindType> : AbstractSingleRecordRowKind
            where ConcreteKindType : AbstractSingleRecordRowKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractSingleRecordRowKind() : base()
            {
            }
        }

        
        public abstract class AbstractSingleRecordTableKind : AbstractTableKind
        {
            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractSingleRecordTableKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractSingleRecordTableKind<ConcreteKindType> : AbstractSingleRecordTableKind
            where ConcreteKindType : AbstractSingleRecordTableKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractSingleRecordTableKind() : base()
            {
            }
        }

        /// <summary>
        /// This is the base for widgets that submit within an edit record context.
        /// </summary>
        public abstract class AbstractSubmitWidgetKind : AbstractTopLevelWidgetWithParentEditRecordKind
        {
            /// <summary>
            /// Submit widgets, like inputs, are wrapped in an Ajax span.
            /// </summary>
            public override bool EnclosedInAjaxSpan => true;

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractSubmitWidgetKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractSubmitWidgetKind<ConcreteKindType> : AbstractSubmitWidgetKind
            where ConcreteKindType : AbstractSubmitWidgetKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractSubmitWidgetKind() : base()
            {
            }
        }

        
        /// <summary>
        /// Tables and containers both implement IBuiltinWidgetKind. Their reference counterparts do
        /// not.
        /// </summary>
        public abstract class AbstractTableKind : AbstractTopLevelWidgetKind, IBuiltinWidgetKind
        {
            /// <summary>
            /// Property help id.
            /// </summary>
            public override int PropertyHelpId
            {
                // Table kinds and reference table kinds use the same help ids, 4015 and 17085, so
                // changing one side alone puts them out of step.
                get => 4015;
            }

            /// <summary>
            /// Kind help id.
            /// </summary>
            public override int HelpId
            {
                get => 17085;
            }

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractTableKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractTableKind<ConcreteKindType> : AbstractTableKind
            where ConcreteKindType : AbstractTableKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractTableKind() : base()
            {
            }
        }

        
        public abstract class AbstractTableRecordsCellKind : AbstractCellWithColumnSpanKind
        {
            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractTableRecordsCellKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractTableRecordsCellKind<ConcreteKindType> : AbstractTableRecordsCellKind
            where ConcreteKindType : AbstractTableRecordsCellKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractTableRecordsCellKind() : base()
            {
            }
        }

        
        public abstract class AbstractTableRecordsRowKind : AbstractRowKind
        {
            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractTableRecordsRowKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractTableRecordsRowKind<ConcreteKindType> : AbstractTableRecordsRowKind
            where ConcreteKindType : AbstractTableRecordsRowKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractTableRecordsRowKind() : base()
            {
            }
        }

        /// <summary>
        /// Base of widgets that can be dragged from the tools. The placement rules here apply to
        /// every subclass that does not override them.
        /// </summary>
        public abstract class AbstractTopLevelWidgetKind : AbstractServerWebWidgetKind, IDraggableKind
        {
        protected virtual global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> GetAllPropertyDescriptors() => global::System.Linq.Enumerable.Empty<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor>();
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                if (this.BaseIsAllowedInKind(parentKind))
                {
                    // A parent is accepted only if the base check passes and the parent is one of
                    // the listed content hosts: web content nodes, custom placeholder widgets, any
                    // cell or container kind, if branches, list records, links, email links,
                    // placeholders or placeholder arguments. Any other parent is refused even when
                    // the base check allows it.
                    if (parentKind is AbstractWebContentNodeKind
                        || parentKind == AbstractServerWebWidgetKind<CustomPlaceholderWidget.Kind>.Instance
                        || parentKind is AbstractCellKind
                        || parentKind is AbstractContainerKind
                        || parentKind == AbstractServerWebWidgetKind<IfBranch.Kind>.Instance
                        || parentKind == AbstractTopLevelWidgetKind<ListRecords.Kind>.Instance
                        || parentKind == AbstractSubmitWidgetKind<Link.Kind>.Instance
                        || parentKind == AbstractTopLevelWidgetKind<EmailLink.Kind>.Instance
                        || parentKind == AbstractTopLevelWidgetKind<Placeholder.Kind>.Instance
                        || parentKind == AbstractServerWebWidgetKind<PlaceholderArgument.Kind>.Instance)
                    {
                        // Link is in the host list above but is refused here, so plain top-level
                        // widgets can never be dropped into a Link. Only subclasses that add their
                        // own check, such as containers and block instances, accept a Link parent.
                        // Removing Link from the list above would not change this result.
                        return !(parentKind == AbstractSubmitWidgetKind<Link.Kind>.Instance);
                    }
                }

                return false;
            }

            /// <summary>
            /// The cast assumes the drop target can parent top-level widgets. A parent that does
            /// not implement that IParent throws InvalidCastException here, not a refusal.
            /// </summary>
            AbstractObject IDraggableKind.CreateInstanceInParent(AbstractObject parent) =>
                this.CreateInstanceInParent((IParent<AbstractTopLevelWidget>)parent);

            /// <summary>Creates a new widget of this kind inside the given parent.</summary>
            public abstract AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent);

            AbstractObjectKind IDraggableKind.AsAbstractObjectKind =>
                this;

            /// <summary>
            /// Top-level kinds show in the tools, so AutoOpenOnCreateByDrop, which applies only
            /// when this is false, has no effect for kinds that keep this value.
            /// </summary>
            public override bool KindIsShownInTools =>
                true;

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractTopLevelWidgetKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractTopLevelWidgetKind<ConcreteKindType> : AbstractTopLevelWidgetKind
            where ConcreteKindType : AbstractTopLevelWidgetKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractTopLevelWidgetKind() : base()
            {
            }
        }

        public abstract class AbstractTopLevelWidgetWithParentEditRecordAndValidationKind : AbstractTopLevelWidgetWithParentEditRecordKind
        {
            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractTopLevelWidgetWithParentEditRecordAndValidationKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<ConcreteKindType> : AbstractTopLevelWidgetWithParentEditRecordAndValidationKind
            where ConcreteKindType : AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractTopLevelWidgetWithParentEditRecordAndValidationKind() : base()
            {
            }
        }

        /// <summary>
        /// This is where the email exclusion starts, and it also marks these kinds as built-in.
        /// </summary>
        public abstract class AbstractTopLevelWidgetWithParentEditRecordKind : AbstractTopLevelWidgetKind, IBuiltinWidgetKind
        {
            /// <summary>
            /// This is inherited by submit widgets, inputs and everything below this class, so none
            /// of those kinds can be used in email content.
            /// </summary>
            public override bool NotAllowedInEmail => true;

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractTopLevelWidgetWithParentEditRecordKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractTopLevelWidgetWithParentEditRecordKind<ConcreteKindType> : AbstractTopLevelWidgetWithParentEditRecordKind
            where ConcreteKindType : AbstractTopLevelWidgetWithParentEditRecordKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractTopLevelWidgetWithParentEditRecordKind() : base()
            {
            }
        }

        
        /// <summary>
        /// The block instance kind's icon, default property and navigation property are all sealed.
        /// </summary>
        public abstract class AbstractWebBlockInstanceKind : AbstractTopLevelWidgetKind
        {

            /// <summary>
            /// This lets block instances go inside a Link as well as in the hosts the top-level
            /// rule accepts. It is the same exception containers get.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) => base.IsAllowedInKind(parentKind)
                || parentKind == AbstractSubmitWidgetKind<Link.Kind>.Instance;

            /// <summary>
            /// The icon in a Service Studio-readable format.
            /// </summary>
            private static Icon _icon = "ServiceStudio.Framework/Images/WebBlock.ico".ToIcon();

            /// <summary>
            /// The kind icon.
            /// </summary>
            public sealed override Icon Icon
            {
                get => _icon;
            }

            /// <summary>
            /// Indicates if this kind should automatically open when it's a target for a drop.
            /// Only applicable if <see cref="KindIsShownInTools"/> is false.
            /// For instance widgets, it will open automatically the kind of Web Block that is being instantiated
            /// </summary>
            public override bool AutoOpenOnCreateByDrop
            {
                get => true;
            }

            /// <summary>
            /// Kind help id.
            /// </summary>
            public override int HelpId
            {
                get => 1007;
            }

            /// <summary>
            /// Indicates if this kind uses the default property icon. The default property should be the
            /// navigation property for this kind.
            /// </summary>
            public override bool UsesDefaultPropertyIcon => true;

            /// <summary>
            /// The default property and the navigation property are the same source block
            /// descriptor. Both are sealed so every block instance kind keeps them in step.
            /// </summary>
            public sealed override PropertyDescriptor DefaultPropertyForKind => AbstractWebBlockInstance.SourceWebBlockPropertyDescriptor;

            /// <summary>
            /// This is sealed like the default property, so subclasses cannot point navigation at a
            /// different property than the default.
            /// </summary>
            public sealed override PropertyDescriptor NavigationProperty => AbstractWebBlockInstance.SourceWebBlockPropertyDescriptor;

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractWebBlockInstanceKind()
            {
            }
        }

        /// <summary>
        /// Abstract kind pattern.
        /// </summary>
        /// <typeparam name="ConcreteKindType">Derived kind type.</typeparam>
        public abstract class AbstractWebBlockInstanceKind<ConcreteKindType> : AbstractWebBlockInstanceKind
            where ConcreteKindType : AbstractWebBlockInstanceKind<ConcreteKindType>, new()
        {
            /// <summary>
            /// The singleton instance of this kind of node.
            /// </summary>
            public static readonly ConcreteKindType Instance = new();

            /// <summary>
            /// Protected default constructor.
            /// </summary>
            protected AbstractWebBlockInstanceKind() : base()
            {
            }
        }

    }
}
