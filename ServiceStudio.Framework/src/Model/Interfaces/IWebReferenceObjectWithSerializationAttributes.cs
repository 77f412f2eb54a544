/*
 * Adds serialization settings: occurrence bounds held as strings, nillability and default-value
 * behavior. The original default value is set as a string but read as an expression.
 */
using BridaNia.Model.Implementation.Enumerations;
namespace ServiceStudio.Model.Interfaces
{
	public interface IWebReferenceObjectWithSerializationAttributes: IObjectWithDefaultValue
	{
		void SetOriginalDefaultValue(string value);
		ServiceStudio.Expressions.AbstractExpression OriginalDefaultValue { get; }
		string MinOccurs { get; set; }
		string MaxOccurs { get; set; }
		bool Nillable { get; set; }
		DefaultValueBehavior DefaultValueBehavior { get; set; }		
	}
}
