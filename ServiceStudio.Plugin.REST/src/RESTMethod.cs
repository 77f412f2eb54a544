/*
 * Describes one REST method: its HTTP verb, path, parameters, whether to import it, and whether a
 * refresh marked it added or removed.
 */
namespace ServiceStudio.Plugin.REST
{
    using System.Collections.Generic;
    using ServiceStudio.Plugin.REST.Enumerations;

	public class RESTMethod
	{
        public enum MethodState { None, Added, Removed }
        public string Id { get; set; }
        public string Name { get; set; }
		public HTTPMethod HTTPMethod { get; set; }
		public string Path { get; set; }
        public string Description { get; set; }
        public bool ToImport { get; set; }
		public List<Parameter> InputParameters { get; set; }
        public List<Parameter> OutputParameters { get; set; }
        public MethodState State { get; set; }
	}
}
