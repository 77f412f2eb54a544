/*
 * One match given by Start, Length and text, convertible to a LightweightElement.
 */
namespace ServiceStudio.LightweightExpressions
{
	public interface IExpressionMatch
	{
		int Start { get; }

		int Length { get; }

		string Match { get; }

		LightweightElement ExpressionMatchToLightweightElement();
	}
}
