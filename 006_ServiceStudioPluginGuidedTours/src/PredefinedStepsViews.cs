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
