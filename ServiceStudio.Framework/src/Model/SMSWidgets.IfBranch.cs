namespace ServiceStudio.Model
{
    public static partial class SMSWidgets
    {
        public sealed partial class IfBranch : AbstractSMSWidget, ServiceStudio.Model.Interfaces.ITopLevelSMSWidgetParent, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IIfBranchWidget
        {}
    }
}
