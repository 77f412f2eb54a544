#pragma warning disable CS0108 // 'Type member' hides inherited member 'Type member'. Use the new keyword if hiding was intended.
#pragma warning disable CS0114 // 'Type member' hides inherited member 'Type member'. To make the current member override that implementation, add the override keyword. Otherwise add the new keyword.
#pragma warning disable CS0162 // unreachable code
#pragma warning disable CS0219 // The variable 'variable' is assigned but its value is never used
#pragma warning disable CS0414 // The field 'field' is assigned but its value is never used
#pragma warning disable CS1570 // XML comment has badly formed XML
#pragma warning disable CS1572 // XML comment has a param tag, but there is no parameter by that name
#pragma warning disable CS1573 // Parameter 'parameter' has no matching param tag in the XML comment (but other parameters do)
#pragma warning disable CS1587 // XML comment is not placed on a valid language element
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member 'Type_or_Member'
#pragma warning disable CS0642 // Possible mistaken empty statement
#pragma warning disable CS8981 // The type name only contains lower-cased ascii characters. Such names may become reserved for the language.
using System;
using ServiceStudio.Scope;
namespace ServiceStudio.Model
{
	public static partial class TestFlows
	{
		public sealed partial class TearDown : AbstractTestFlow
		{
			#region Scopes
			
			private class TearDownScopeEntry : AbstractTestFlowScopeEntry
			{
				/// <summary>
				/// Casts OwnerObject to TearDown, so a non-TearDown owner would throw
				/// InvalidCastException here. The constructor only accepts a TearDown as owner.
				/// </summary>
				private TearDown Owner => (TearDown)OwnerObject;
				
				/// <summary>
				/// Passes parent, context and owner unchanged to the base constructor and adds no
				/// state of its own.
				/// </summary>
				public TearDownScopeEntry(ScopeEntry parent, AbstractObject context, TearDown owner) : base(parent, context, owner)
				{
				}
			}
			#endregion
			
		}
	}
}
