/*
 * Object exposing a nullable integer Cache value, read-only here.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithLicensedCache : IObject
	{
		int? Cache { get; }
	}
}
