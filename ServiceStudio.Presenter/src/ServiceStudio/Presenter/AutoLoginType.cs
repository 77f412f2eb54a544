namespace ServiceStudio.Presenter;

/// <summary>
/// Synchronous is 0, so an unset value means automatic login is attempted.
/// </summary>
public enum AutoLoginType
{
    Synchronous = 0,
    None = 1,
    // chosen: the tree holds no value for this
    OnlyIfServerInMultiServerMode = 2
}
