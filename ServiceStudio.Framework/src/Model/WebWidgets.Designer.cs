using ServiceStudio;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
        public sealed partial class TableRecords :
            AbstractTable,
            ITableRecords
        {
            public sealed partial class Kind : AbstractTableKind<Kind>
            {
                private static readonly Icon _icon;
                public override string TagName { get { return "WebWidgets.TableRecords"; } }
                public override string DisplayName { get { return "Table Records"; } }
                public override Icon Icon { get { return _icon; } }
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new TableRecords(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new TableRecords(key);
                }
                public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
                {
                    return new TableRecords(parent, null);
                }
                public override bool EnclosedInAjaxSpan
                {
                    get { return true; }
                }
                public override int PropertyHelpId { get { return HelpInfo.WidgetNames.TableRecords.HelpId; } }
                public override int HelpId { get { return HelpInfo.Help.TableRecords; } }
                public override bool IsSoftwareUnit { get { return true; } }
                public override string DocName { get { return "TableRecords"; } }

                public sealed override PropertyDescriptor DefaultPropertyForKind => SourceRecordListPropertyDescriptor;
                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.Grid;
            }
        }
	}
}
