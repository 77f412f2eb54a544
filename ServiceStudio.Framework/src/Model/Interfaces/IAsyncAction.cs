/*
 * Exposes IsAsync and IsAsyncByDefinition flags, and InvalidateIsAsync, which returns a bool.
 */
namespace ServiceStudio.Model.Interfaces
{
	public interface IAsyncAction : IObject
	{
		bool InvalidateIsAsync();
		bool IsAsync { get; }
		bool IsAsyncByDefinition { get; }
	}
}
