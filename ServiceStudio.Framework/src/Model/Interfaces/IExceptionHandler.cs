/*
 * Describes a named exception handler with a flag for handling all errors.
 */
namespace ServiceStudio.Model.Interfaces
{
	public interface IExceptionHandler : IReferedByName
	{
		bool HandlesAllErrors { get; }
	}
}
