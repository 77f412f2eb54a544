/*
 * A widget whose expression value is set from a string, with style and example text.
 */
using System;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.PluginAPI.Model.UI
{
	public interface IInlineExpression : IWidget
	{
		IExpression Value { get; }
		void SetValue(string value);

		String Style { get; set; }
		String Example { get; set; }
	}
}
