/*
 * Declares parameterless callback types for toggling the dark theme and automatic merge
 * preferences.
 */
namespace ServiceStudio.View
{
  public delegate void PreferencesViewDarkThemeToggledEventHandler();
  public delegate void PreferencesViewAutomaticMergeToggledEventHandler();
}
