using System.Collections.Generic;
using System.Drawing.Design;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;


namespace ServiceStudio.Model
{
	public static partial class Variables
	{

		public abstract partial class AbstractQueryParameter : AbstractVariable, IQueryParameter, IInputParameterWithTestValue
		{
			/// <summary>
			/// Yields only the current name, so a rename of this parameter still skips its own key
			/// when screen paths are recomputed.
			/// </summary>
			public IEnumerable<string> SkippedKeysInScreenRepaths
			{
				get
				{
					yield return Name;
				}
			}
		}

		public abstract partial class AbstractScopedVariable
		{
			/// <summary>
			/// Adds no entries of its own; the override chain is kept so each level of the variable
			/// hierarchy has a cache type to extend.
			/// </summary>
			protected class AbstractScopedVariableScopeCache : AbstractVariableScopeCache
			{
				/// <summary>
				/// Hides the base Owner with the narrower type; the cast assumes the cache was
				/// built with an AbstractScopedVariable, which the constructor enforces.
				/// </summary>
				new private AbstractScopedVariable Owner
				{
					get
					{
						return (AbstractScopedVariable) owner;
					}
				}

				public AbstractScopedVariableScopeCache(AbstractScopedVariable owner) : base(owner)
				{

				}

				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}

			protected class AbstractScopedVariableScopeEntry : AbstractVariableScopeEntry
			{
				new private AbstractScopedVariable Owner
				{
					get
					{
						return (AbstractScopedVariable) OwnerObject;
					}
				}

				public AbstractScopedVariableScopeEntry(ScopeEntry parent, AbstractObject context, AbstractScopedVariable owner) : base(parent, context, owner)
				{

				}

				/// <summary>
				/// Every scoped variable and its subclasses are grouped under this folder in the
				/// scope tree unless a subclass overrides it.
				/// </summary>
				public override string ScopeTreeFolder
				{
					get
					{
						return "Locals";
					}
				}
			}
		}

		public abstract partial class AbstractReferenceParameter
		{
			protected class AbstractReferenceParameterScopeCache : AbstractVariableWithoutStorageScopeCache
			{
				new private AbstractReferenceParameter Owner
				{
					get
					{
						return (AbstractReferenceParameter) owner;
					}
				}

				public AbstractReferenceParameterScopeCache(AbstractReferenceParameter owner) : base(owner)
				{

				}

				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}

			protected class AbstractReferenceParameterScopeEntry : AbstractVariableWithoutStorageScopeEntry
			{
				new private AbstractReferenceParameter Owner
				{
					get
					{
						return (AbstractReferenceParameter) OwnerObject;
					}
				}

				public AbstractReferenceParameterScopeEntry(ScopeEntry parent, AbstractObject context, AbstractReferenceParameter owner) : base(parent, context, owner)
				{

				}
			}


			/// <summary>
			/// Yields nothing unless a previous type value was recorded; then its previous name is
			/// skipped so the stale key is not treated as missing during a rename.
			/// </summary>
			public IEnumerable<string> SkippedKeysInScreenRepaths
			{
				get
				{
					if (PreviousTypeValue != null)
						yield return PreviousTypeValue.PreviousName;
				}
			}
		}

		public abstract partial class AbstractVariableWithoutStorage : AbstractScopedVariable, IObjectWithDescription
		{
			/// <summary>
			/// Sits between the scoped variable cache and the reference parameter cache; any entry
			/// added here also reaches reference parameters.
			/// </summary>
			protected class AbstractVariableWithoutStorageScopeCache : AbstractScopedVariableScopeCache
			{
				new private AbstractVariableWithoutStorage Owner
				{
					get
					{
						return (AbstractVariableWithoutStorage) owner;
					}
				}

				public AbstractVariableWithoutStorageScopeCache(AbstractVariableWithoutStorage owner) : base(owner)
				{

				}

				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}

			protected class AbstractVariableWithoutStorageScopeEntry : AbstractScopedVariableScopeEntry
			{
				new private AbstractVariableWithoutStorage Owner
				{
					get
					{
						return (AbstractVariableWithoutStorage) OwnerObject;
					}
				}

				public AbstractVariableWithoutStorageScopeEntry(ScopeEntry parent, AbstractObject context, AbstractVariableWithoutStorage owner) : base(parent, context, owner)
				{

				}
			}
		}

		public abstract partial class AbstractValidRuntimeProperty
		{
			/// <summary>
			/// Forwards entries unchanged from the non-builtin runtime property cache.
			/// </summary>
			protected class AbstractValidRuntimePropertyScopeCache : AbstractNonBuiltinRuntimePropertyScopeCache
			{
				new private AbstractValidRuntimeProperty Owner
				{
					get
					{
						return (AbstractValidRuntimeProperty) owner;
					}
				}

				public AbstractValidRuntimePropertyScopeCache(AbstractValidRuntimeProperty owner) : base(owner)
				{

				}

				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}

			protected class AbstractValidRuntimePropertyScopeEntry : AbstractNonBuiltinRuntimePropertyScopeEntry
			{
				new private AbstractValidRuntimeProperty Owner
				{
					get
					{
						return (AbstractValidRuntimeProperty) OwnerObject;
					}
				}

				public AbstractValidRuntimePropertyScopeEntry(ScopeEntry parent, AbstractObject context, AbstractValidRuntimeProperty owner) : base(parent, context, owner)
				{

				}
			}
		}
	}
}
