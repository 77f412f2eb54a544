/*
 * Gives an object a string form meant for log output.
 */
namespace ServiceStudio.Common.Observability; 

public interface ILoggable {
	string ToLogInfo();
}
