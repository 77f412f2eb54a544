/*
 * Three image sources, in declaration order: static, external and database.
 */
namespace ServiceStudio.PluginAPI.Model.UI
{
	public enum ImageType
	{
		Static,
		External,
		Database
	}
}
