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
			public static readonly PropertyMetadata TutorialTypePropertyMetadata = new PropertyMetadata
			.Builder<Enumerations.TutorialType, Tutorial>(
				o => o.TutorialType)
				.Setter((obj, val) => obj.TutorialType = val)
				.DefaultValue((ServiceStudio.Model.Interfaces.IObject obj) => ((Tutorial)obj).TutorialTypeDefaultValue)
				.Build();

			/// <summary>
			/// Boolean and string defaults are given inline and must match the field initialisers.
			/// </summary>
			public static readonly PropertyMetadata OpenInBrowserPropertyMetadata = new PropertyMetadata
			.Builder<bool, Tutorial>(
				o => o.OpenInBrowser)
				.Setter((obj, val) => obj.OpenInBrowser = val)
				.DefaultValue((ServiceStudio.Model.Interfaces.IObject obj) => false)
				.Build();

			public static readonly PropertyMetadata TutorialColumnPropertyMetadata = new PropertyMetadata
			.Builder<Enumerations.TutorialColumn, Tutorial>(
				o => o.TutorialColumn)
				.Setter((obj, val) => obj.TutorialColumn = val)
				.DefaultValue((ServiceStudio.Model.Interfaces.IObject obj) => ((Tutorial)obj).TutorialColumnDefaultValue)
				.Build();

			public static readonly PropertyMetadata CategoryPropertyMetadata = new PropertyMetadata
			.Builder<string, Tutorial>(
				o => o.Category)
				.Setter((obj, val) => obj.Category = val)
				.DefaultValue((ServiceStudio.Model.Interfaces.IObject obj) => null)
				.Build();

			public static readonly PropertyMetadata KeywordsPropertyMetadata = new PropertyMetadata
			.Builder<string, Tutorial>(
				o => o.Keywords)
				.Setter((obj, val) => obj.Keywords = val)
				.DefaultValue((ServiceStudio.Model.Interfaces.IObject obj) => null)
				.Build();

			public static readonly PropertyMetadata IsReadOnlyTutorialPropertyMetadata = new PropertyMetadata
			.Builder<bool, Tutorial>(
				o => o.IsReadOnlyTutorial)
				.Setter((obj, val) => obj.IsReadOnlyTutorial = val)
				.DefaultValue((ServiceStudio.Model.Interfaces.IObject obj) => false)
				.Build();

			public static readonly PropertyMetadata PDFResourceNamePropertyMetadata = new PropertyMetadata
			.Builder<string, Tutorial>(
				o => o.PDFResourceName)
				.Setter((obj, val) => obj.PDFResourceName = val)
				.DefaultValue((ServiceStudio.Model.Interfaces.IObject obj) => null)
				.Build();

			public static readonly PropertyMetadata ForumTopicPropertyMetadata = new PropertyMetadata
			.Builder<string, Tutorial>(
				o => o.ForumTopic)
				.Setter((obj, val) => obj.ForumTopic = val)
				.DefaultValue((ServiceStudio.Model.Interfaces.IObject obj) => null)
				.Build();

			public static readonly PropertyMetadata ComponentIdPropertyMetadata = new PropertyMetadata
			.Builder<System.Nullable<int>, Tutorial>(
				o => o.ComponentId)
				.Setter((obj, val) => obj.ComponentId = val)
				.DefaultValue((ServiceStudio.Model.Interfaces.IObject obj) => null)
				.Build();

			public static readonly PropertyMetadata HelpTopicIdPropertyMetadata = new PropertyMetadata
			.Builder<System.Nullable<int>, Tutorial>(
				o => o.HelpTopicId)
				.Setter((obj, val) => obj.HelpTopicId = val)
				.DefaultValue((ServiceStudio.Model.Interfaces.IObject obj) => null)
				.Build();

			public static readonly PropertyMetadata BaselineTypePropertyMetadata = new PropertyMetadata
			.Builder<Enumerations.BaselineType, Tutorial>(
				o => o.BaselineType)
				.Setter((obj, val) => obj.BaselineType = val)
				.DefaultValue((ServiceStudio.Model.Interfaces.IObject obj) => ((Tutorial)obj).BaselineTypeDefaultValue)
				.Build();

			public static readonly PropertyMetadata BaselineResourceNamePropertyMetadata = new PropertyMetadata
			.Builder<string, Tutorial>(
				o => o.BaselineResourceName)
				.Setter((obj, val) => obj.BaselineResourceName = val)
				.DefaultValue((ServiceStudio.Model.Interfaces.IObject obj) => null)
				.Build();

			public static readonly PropertyMetadata BaselineESpaceNamePropertyMetadata = new PropertyMetadata
			.Builder<string, Tutorial>(
				o => o.BaselineESpaceName)
				.Setter((obj, val) => obj.BaselineESpaceName = val)
				.DefaultValue((ServiceStudio.Model.Interfaces.IObject obj) => null)
				.Build();

			public static readonly PropertyMetadata BaselineESpaceInitialObjectPropertyMetadata = new PropertyMetadata
			.Builder<string, Tutorial>(
				o => o.BaselineESpaceInitialObject)
				.Setter((obj, val) => obj.BaselineESpaceInitialObject = val)
				.DefaultValue((ServiceStudio.Model.Interfaces.IObject obj) => null)
				.Build();

			public static readonly PropertyMetadata BaselineSolutionNamePropertyMetadata = new PropertyMetadata
			.Builder<string, Tutorial>(
				o => o.BaselineSolutionName)
				.Setter((obj, val) => obj.BaselineSolutionName = val)
				.DefaultValue((ServiceStudio.Model.Interfaces.IObject obj) => null)
				.Build();

			public static readonly PropertyMetadata BaselineSolutionResourceNamePropertyMetadata = new PropertyMetadata
			.Builder<string, Tutorial>(
				o => o.BaselineSolutionResourceName)
				.Setter((obj, val) => obj.BaselineSolutionResourceName = val)
				.DefaultValue((ServiceStudio.Model.Interfaces.IObject obj) => null)
				.Build();

			/// <summary>
			/// Default of null means no folder.
			/// </summary>
			public static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata
			.Builder<AbstractModelFolder, Tutorial>(
				o => o.Folder)
				.Setter((obj, val) => obj.Folder = val)
				.DefaultValue((ServiceStudio.Model.Interfaces.IObject obj) => null)
				.Build();

			#endregion
	    }
	}
}
