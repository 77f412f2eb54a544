using System.Collections.Generic;
using System.Linq;
using C5;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ModelEnum = BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region Abstract Table Widget

        /// <summary>
        /// This widget is abstract, and defines the structure of:
        /// * Table Widget (Client Side)
        /// </summary>
        /// <seealso cref="WebWidgets"/>
        public abstract partial class AbstractTable : AbstractTopLevelWidget, IAbstractTable, IBuiltinWidget
        {
            #region Common to AbstractTable instances

            /// <summary>
            /// Specifies the height for the cell. If you edit this widget it is best to leave this property blank.
            /// </summary>
            private string _cellHeight;

            /// <summary>
            /// This property specifies the space between cell borders , in pixel.
            /// </summary>
            private int? _cellSpacing;

            /// <summary>
            /// Specifies the initial width for the cell. If you edit this widget it is best to leave this property blank.
            /// </summary>
            private string _width;

            /// <summary>
            /// Width of the empty space to the left of this widget. Can be a percentage or a pixel value, followed by a unit (for example, 10 px). Pixel, Percentage, Cm,  Mm,  In,  Pt,  Pc,  Em,  Ex  and  Px units are supported.
            /// </summary>
            private string _marginLeft;

            /// <summary>
            /// Height of the empty space above this widget. Can be a percentage or a pixel value, followed by a unit (for example, 10 px). Pixel, Percentage, Cm,  Mm,  In,  Pt,  Pc,  Em,  Ex  and  Px units are supported.
            /// </summary>
            private string _marginTop;

            /// <summary>
            /// Side that the widgets will be aligned on.
            /// </summary>
            private ModelEnum.EffectiveWidthType _effectiveWidth = ModelEnum.EffectiveWidthType.None;

            /// <summary>
            /// Side that the widgets will be aligned on.
            /// </summary>
            private ModelEnum.EffectiveMarginLeftType _effectiveMarginLeft = ModelEnum.EffectiveMarginLeftType.None;

            /// <summary>
            /// Additional properties defined edited in the 'Extended Properties' dialog.
            /// </summary>
            private ISSSequence<ExtendedProperty> _extendedProperties = Collections.EmptySequence<ExtendedProperty>();


            /// <summary>
            /// Effective MarginLeft property
            /// </summary>
            [EffectiveValueDefinition(DefaultValue = -1, DefaultEnumValue = (int)ModelEnum.EffectiveMarginLeftType.Explicit)]
            public ModelEnum.EffectiveMarginLeftType EffectiveMarginLeft
            {
                get { return _effectiveMarginLeft; }
                set
                {
                    if (_effectiveMarginLeft != value)
                    {
                        _effectiveMarginLeft = value;
                        InvalidateSelfVerifyCache();
                    }
                }
            }
            #endregion

            #region Common to AbstractTable children: AbstractTable, AbstractRecords

            /// <summary>
            /// Scope cache for tables; it adds no entries beyond those of its base.
            /// </summary>
            protected class AbstractTableScopeCache : AbstractTopLevelWidgetScopeCache
            {
                private AbstractTable Owner { get { return (AbstractTable)owner; } }

                public AbstractTableScopeCache(AbstractTable owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            protected class AbstractTableScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
                private AbstractTable Owner { get { return (AbstractTable)OwnerObject; } }

                public AbstractTableScopeEntry(ScopeEntry parent, AbstractObject context, AbstractTable owner) : base(parent, context, owner)
                {
                }

                /// <summary>
                /// Table scope entries expose the base children plus the runtime properties below.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren()
                {
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }

                private IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    // Exposes a read-only Text runtime property named "Id" for the table in
                    // expressions.
                    yield return new RuntimeProperty(this, context, "Id", true, BridaNia.RuntimeCommon.TypeKind.Text);
                }
            }
            #endregion
        }
        #endregion
    }
}
