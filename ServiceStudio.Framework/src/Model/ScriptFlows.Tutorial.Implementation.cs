using System;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using Enumerations = BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model
{
	public static partial class ScriptFlows
	{
	    partial class Tutorial
	    {
			#region Tutorial's Properties

			
			
			/// <summary>
			/// Self-descriptive definition of AppliesTo collection
			/// </summary>
			[global::BridaNia.Model.Checker.ModelCollection]
			public AppliesTo AppliesTo
			{
			    get
			    {
			        return this._appliesTo;
			    }
			    // The change is recorded for undo before the slot is written.
			    private set
			    {
			        if (!ReferenceEquals(_appliesTo, value))
			        {
			            Operations.CreateChangeField<Tutorial, AppliesTo>(this, _appliesToGetter, _appliesToSetter);
			            _appliesTo = value;
			        }
			    }
			}

			#endregion

			#region Tutorial's Collections

			#endregion

			#region Tutorial's Default values

			public readonly bool OpenInBrowserDefaultValue = false;

			#endregion

			#region Cache

			/// <summary>
			/// Scope cache for tutorials; adds no entries beyond the base cache.
			/// </summary>
			private class TutorialScopeCache : AbstractTutorial.AbstractTutorialScopeCache
			{
				#region Properties

				private Tutorial Owner
				{
					get
					{
						// Cast holds because the constructor only accepts a Tutorial owner.
						return (Tutorial)this.owner;
					}
				}

				#endregion

				#region Constructors

				public TutorialScopeCache(Tutorial owner) : base(owner)
				{
				}
				#endregion

				#region Cache update methods

				protected override void AddEntries()
				{
					base.AddEntries();
				}

				#endregion
			}
			#endregion

			#region Scope Entry

			/// <summary>
			/// Scope entry for tutorials; behaves like the base entry and only narrows the owner
			/// type.
			/// </summary>
			private class TutorialScopeEntry : AbstractTutorial.AbstractTutorialScopeEntry
			{
				#region Properties

				private Tutorial Owner
				{
					get
					{
						// Cast holds because the constructor only takes a Tutorial owner.
						return (Tutorial)this.OwnerObject;
					}
				}

				#endregion

				#region Constructor

				public TutorialScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context,
					Tutorial owner) : base(parent, context, owner)
				{
				}

				#endregion
			}
			#endregion

			#region Property Metadata

			/// <summary>
			/// Metadata for generic property access; the setter goes through the property, so
			/// validation and change hooks still apply.
			/// </summary>
			public static readonly PropertyMetadata TutorialTypePropertyMetadata; // assigned in the static constructor (ScriptFlows.TutorialFieldsAndMetadata.cs)

			/// <summary>
			/// Boolean and string defaults are given inline and must match the field initialisers.
			/// </summary>
			public static readonly PropertyMetadata OpenInBrowserPropertyMetadata; // assigned in the static constructor (ScriptFlows.TutorialFieldsAndMetadata.cs)

			public static readonly PropertyMetadata TutorialColumnPropertyMetadata; // assigned in the static constructor (ScriptFlows.TutorialFieldsAndMetadata.cs)

			public static readonly PropertyMetadata CategoryPropertyMetadata; // assigned in the static constructor (ScriptFlows.TutorialFieldsAndMetadata.cs)

			public static readonly PropertyMetadata KeywordsPropertyMetadata; // assigned in the static constructor (ScriptFlows.TutorialFieldsAndMetadata.cs)

			public static readonly PropertyMetadata IsReadOnlyTutorialPropertyMetadata; // assigned in the static constructor (ScriptFlows.TutorialFieldsAndMetadata.cs)

			public static readonly PropertyMetadata PDFResourceNamePropertyMetadata; // assigned in the static constructor (ScriptFlows.TutorialFieldsAndMetadata.cs)

			public static readonly PropertyMetadata ForumTopicPropertyMetadata; // assigned in the static constructor (ScriptFlows.TutorialFieldsAndMetadata.cs)

			public static readonly PropertyMetadata ComponentIdPropertyMetadata; // assigned in the static constructor (ScriptFlows.TutorialFieldsAndMetadata.cs)

			public static readonly PropertyMetadata HelpTopicIdPropertyMetadata; // assigned in the static constructor (ScriptFlows.TutorialFieldsAndMetadata.cs)

			public static readonly PropertyMetadata BaselineTypePropertyMetadata; // assigned in the static constructor (ScriptFlows.TutorialFieldsAndMetadata.cs)

			public static readonly PropertyMetadata BaselineResourceNamePropertyMetadata; // assigned in the static constructor (ScriptFlows.TutorialFieldsAndMetadata.cs)

			public static readonly PropertyMetadata BaselineESpaceNamePropertyMetadata; // assigned in the static constructor (ScriptFlows.TutorialFieldsAndMetadata.cs)

			public static readonly PropertyMetadata BaselineESpaceInitialObjectPropertyMetadata; // assigned in the static constructor (ScriptFlows.TutorialFieldsAndMetadata.cs)

			public static readonly PropertyMetadata BaselineSolutionNamePropertyMetadata; // assigned in the static constructor (ScriptFlows.TutorialFieldsAndMetadata.cs)

			public static readonly PropertyMetadata BaselineSolutionResourceNamePropertyMetadata; // assigned in the static constructor (ScriptFlows.TutorialFieldsAndMetadata.cs)

			/// <summary>
			/// Default of null means no folder.
			/// </summary>
			public static readonly PropertyMetadata FolderPropertyMetadata; // assigned in the static constructor (ScriptFlows.TutorialFieldsAndMetadata.cs)

			#endregion
	    }
	}
}
