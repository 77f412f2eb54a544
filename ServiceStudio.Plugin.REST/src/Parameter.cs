/*
 * A named parameter of a REST method, holding only its name.
 */
namespace ServiceStudio.Plugin.REST
{
	public class Parameter
	{
		public string Name { get; set; }
	}
}
