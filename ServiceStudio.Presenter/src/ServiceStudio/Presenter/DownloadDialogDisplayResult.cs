/*
 * Fields returned when a download dialog closes: success, the selected modules and the opened
 * module with its source.
 */
namespace ServiceStudio.Presenter;

using ServiceStudio.Framework;
using ServiceStudio.Model;
using ServiceStudio.ServerCommunications.API;

public class DownloadDialogDisplayResult {
    public bool Success;
    public ModuleInfo[] SelectedESpacesInfo;
    public ESpace SelectedESpace;
    public ESpaceOpenedFromSource ESpaceOpenedFromSource;
}
