/*
 * An input widget contract. The mandatory flag, null value and bound variable are read back as
 * expressions but written through setters, alongside plain layout properties.
 */
using System;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model.UI.Legacy;

namespace ServiceStudio.PluginAPI.Model.UI
{
	public interface IInput : IGenericInput
	{
		void SetMandatory(bool mandatory);
		void SetNullValue(string variable);
		void SetVariable(string variable);

		InputType Type { get; set; }
		Int32? MaxLength { get; set; }
		Int32? Height { get; set; }
        String Style { get; set; }
        String Width { get; set; }
        String MarginTop { get; set; }
        String MarginLeft { get; set; }

		IExpression IsMandatory { get; }
		IExpression NullValue { get; }
		IExpression Variable { get; }
	}
}
