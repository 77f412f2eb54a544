/*
 * Four input kinds, numbered from zero: text, number, email and search.
 */
namespace ServiceStudio.PluginAPI.Model.UI
{
	public enum InputType
	{
		Text,
		Number,
		Email,
		Search
	}
}
