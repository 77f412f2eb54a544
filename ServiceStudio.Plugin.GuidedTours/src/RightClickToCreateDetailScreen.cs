/*
 * Declares the view contracts of two detail-screen steps. One view is told whether to create from
 * an accelerator and which one, and the other is given the link copy text.
 */
using ServiceStudio.GuidedTourFramework.Validations;
using ServiceStudio.Plugin.GuidedTours.Validations;
using ServiceStudio.PluginAPI.GuidedTour;

namespace ServiceStudio.Plugin.GuidedTours;

public interface ICreateDetailScreenView
{
    bool CreateDetailFromAccelerator { get; set; }
    string AcceleratorName { get; set; }
}

public interface IRightClickToCreateDetailScreenView
{
    string DetailLinkCopy { get; set; }
}
