/*
 * Defines the two theme values, with Light as the zero default.
 */
#region

#endregion

namespace ServiceStudio.View
{
    public enum AppliedTheme { Light, Dark }
}
