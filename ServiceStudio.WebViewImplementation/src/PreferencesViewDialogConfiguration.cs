/*
 * Adds no members to DialogConfiguration; all behaviour comes from the base.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation;

internal class PreferencesViewDialogConfiguration : DialogConfiguration
{ }
