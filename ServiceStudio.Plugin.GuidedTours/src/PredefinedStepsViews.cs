namespace ServiceStudio.Plugin.GuidedTours;

/// <summary>
/// Filled by UsingAccelerators so the view can word the first and second drags differently.
/// </summary>
public interface IDragDropAcceleratorView
{
    string AcceleratorName { get; set; }
    AcceleratorOrder AcceleratorOrder { get; set; }
}

/// <summary>
/// Takes the display name, not the key used for validation.
/// </summary>
public interface ISelectScreenTemplateView
{
    string TemplateName { get; set; }
}

/// <summary>
/// View contracts of the step views that take no values from the step (their .tsx sources are not in the tree, so
/// they hold no members).
/// </summary>
public interface IAfterOneClickPublishView { }
public interface ICreateAppView { }
public interface ICreateDatabaseView { }
public interface ICreateDetailScreenFromTemplateView { }
public interface ICreateModuleView { }
public interface ICreateScreenView { }
public interface ICreateScreensContinuationView { }
public interface ICreateScreensView { }
public interface IDataTabStepView { }
public interface IFinishingView { }
public interface IHelpBoxStepOneView { }
public interface IHomeModuleStepView { }
public interface IInterfaceTabStepView { }
public interface IIntroView { }
public interface ILogicTabStepView { }
public interface IMockStepOneView { }
public interface IMockStepThreeView { }
public interface IMockStepTwoView { }
public interface INewAppView { }
public interface INewAppWizardView { }
public interface IOneClickPublishView { }
public interface IOpenInBrowserStepView { }
public interface IOpenInBrowserView { }
public interface IPublishView { }
public interface IPublishingView { }
public interface ISetLayoutView { }
public interface IUsingAcceleratorsView { }

/// <summary>
/// Native object that a step view hands to its script (CreateNativeObject); the step views call no native methods.
/// </summary>
internal interface IProperties { }
