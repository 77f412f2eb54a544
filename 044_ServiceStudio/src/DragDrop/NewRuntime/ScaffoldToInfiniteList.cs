namespace ServiceStudio.DragDrop.NewRuntime;

/// <summary>
/// Holds no members.
/// </summary>
public static class ScaffoldToInfiniteList
{
}
