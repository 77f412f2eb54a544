/*
 * Lists the three formatting functions that IExpressionsBuilder.CallBuiltinFunction accepts.
 */
namespace ServiceStudio.PluginAPI.Model;

public enum BuiltinFunctions
{
	FormatDecimal,

	FormatCurrency,

	FormatDateTime,
}
