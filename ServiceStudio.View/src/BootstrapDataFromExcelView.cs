/*
 * Declares one parameterless getter returning the initial BootstrapDataFromExcelInfo.
 */
#region

#endregion

namespace ServiceStudio.View
{
    public delegate BootstrapDataFromExcelInfo BootstrapDataFromExcelViewGetInitialBootstrapDataInfoEventHandler();
}
