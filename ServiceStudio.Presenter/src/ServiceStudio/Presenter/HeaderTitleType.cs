/*
 * Header title style, default or emphasized; zero is Default.
 */
namespace ServiceStudio.Presenter;

public enum HeaderTitleType
{
    Default = 0,
    Emphasize = 1,
}
