using System;
using System.Windows.Forms;
using GoldParser.Semantic;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using SerializationNodes = ServiceStudio.Serialization.Nodes;
using Enumerations = BridaNia.Model.Implementation.Enumerations;
using static BridaNia.RuntimeCommon.PatternsHelper;

namespace ServiceStudio.Model
{
	public static partial class ScriptFlows
	{
	    partial class Tutorial
	    {
			#region Tutorial's Properties

			[ModelProperty]
            public Enumerations.TutorialType TutorialType
            {
                get
                { return this._tutorialType; }

                set
                {
                    // Rejects values outside the enum before the field is touched, so an invalid
                    // value never reaches SetModelProperty.
                    Verify.IsEnumValid(value);

                    // SetModelProperty updates the field and runs the changing and changed
                    // callbacks around the change.
                    this.SetModelProperty(
                        ref this._tutorialType,
						value,
                        () => this.OnTutorialTypeChanging(),
                        () => this.OnTutorialTypeChanged());
                }
            }
            
            [ModelProperty]
            public bool OpenInBrowser
            {
                get
                { return this._openInBrowser; }

                set
                {
                    this.SetModelProperty(
                        ref this._openInBrowser,
						value,
                        () => this.OnOpenInBrowserChanging(),
                        () => this.OnOpenInBrowserChanged());
                }
            }
            
            [ModelProperty]
            public Enumerations.TutorialColumn TutorialColumn
            {
                get
                { return this._tutorialColumn; }

                set
                {
                    // Same enum check as TutorialType; out-of-range columns throw before any
                    // change.
                    Verify.IsEnumValid(value);

                    this.SetModelProperty(
                        ref this._tutorialColumn,
						value,
                        () => this.OnTutorialColumnChanging(),
                        () => this.OnTutorialColumnChanged());
                }
            }
            
            [ModelProperty]
            public string Category
            {
                get
                { return this._category; }

                set
                {
                    this.SetModelProperty(
                        ref this._category,
						value,
                        () => this.OnCategoryChanging(),
                        () => this.OnCategoryChanged());
                }
            }
            
            [ModelProperty]
            public string Keywords
            {
                get
                { return this._keywords; }

                set
                {
                    this.SetModelProperty(
                        ref this._keywords,
						value,
                        () => this.OnKeywordsChanging(),
                        () => this.OnKeywordsChanged());
                }
            }
            
            [ModelProperty]
            public bool IsReadOnlyTutorial
            {
                get
                { return this._isReadOnlyTutorial; }

                set
                {
                    this.SetModelProperty(
                        ref this._isReadOnlyTutorial,
						value,
                        () => this.OnIsReadOnlyTutorialChanging(),
                        () => this.OnIsReadOnlyTutorialChanged());
                }
            }
            
            [ModelProperty]
            public string PDFResourceName
            {
                get
                { return this._pdfResourceName; }

                set
                {
                    this.SetModelProperty(
                        ref this._pdfResourceName,
						value,
                        () => this.OnPDFResourceNameChanging(),
                        () => this.OnPDFResourceNameChanged());
                }
            }
            
            [ModelProperty]
            public string ForumTopic
            {
                get
                { return this._forumTopic; }

                set
                {
                    this.SetModelProperty(
                        ref this._forumTopic,
						value,
                        () => this.OnForumTopicChanging(),
                        () => this.OnForumTopicChanged());
                }
            }
            
            /// <summary>
            /// Null stands for "not set" and is also the metadata default.
            /// </summary>
            [ModelProperty]
            public System.Nullable<int> ComponentId
            {
                get
                { return this._componentId; }

                set
                {
                    this.SetModelProperty(
                        ref this._componentId,
						value,
                        () => this.OnComponentIdChanging(),
                        () => this.OnComponentIdChanged());
                }
            }
            
            [ModelProperty]
            public System.Nullable<int> HelpTopicId
            {
                get
                { return this._helpTopicId; }

                set
                {
                    this.SetModelProperty(
                        ref this._helpTopicId,
						value,
                        () => this.OnHelpTopicIdChanging(),
                        () => this.OnHelpTopicIdChanged());
                }
            }
            
            [ModelProperty]
            public Enumerations.BaselineType BaselineType
            {
                get
                { return this._baselineType; }

                set
                {
                    // Same enum check; an invalid baseline type leaves the current value
                    // unchanged.
                    Verify.IsEnumValid(value);

                    this.SetModelProperty(
                        ref this._baselineType,
						value,
                        () => this.OnBaselineTypeChanging(),
                        () => this.OnBaselineTypeChanged());
                }
            }
            
            [ModelProperty]
            public string BaselineResourceName
            {
                get
                { return this._baselineResourceName; }

                set
                {
                    this.SetModelProperty(
                        ref this._baselineResourceName,
						value,
                        () => this.OnBaselineResourceNameChanging(),
                        () => this.OnBaselineResourceNameChanged());
                }
            }
            
            [ModelProperty]
            public string BaselineESpaceName
            {
                get
                { return this._baselineESpaceName; }

                set
                {
                    this.SetModelProperty(
                        ref this._baselineESpaceName,
						value,
                        () => this.OnBaselineESpaceNameChanging(),
                        () => this.OnBaselineESpaceNameChanged());
                }
            }
            
            [ModelProperty]
            public string BaselineESpaceInitialObject
            {
                get
                { return this._baselineESpaceInitialObject; }

                set
                {
                    this.SetModelProperty(
                        ref this._baselineESpaceInitialObject,
						value,
                        () => this.OnBaselineESpaceInitialObjectChanging(),
                        () => this.OnBaselineESpaceInitialObjectChanged());
                }
            }
            
            [ModelProperty]
            public string BaselineSolutionName
            {
                get
                { return this._baselineSolutionName; }

                set
                {
                    this.SetModelProperty(
                        ref this._baselineSolutionName,
						value,
                        () => this.OnBaselineSolutionNameChanging(),
                        () => this.OnBaselineSolutionNameChanged());
                }
            }
            
            [ModelProperty]
            public string BaselineSolutionResourceName
            {
                get
                { return this._baselineSolutionResourceName; }

                set
                {
                    this.SetModelProperty(
                        ref this._baselineSolutionResourceName,
						value,
                        () => this.OnBaselineSolutionResourceNameChanging(),
                        () => this.OnBaselineSolutionResourceNameChanged());
                }
            }
            
            /// <summary>
            /// Saved as the folder label and read back by key name.
            /// </summary>
            [ModelProperty]
            public AbstractModelFolder Folder
            {
                get
                { return this._folder; }

                set
                {
                    this.SetModelProperty(
                        ref this._folder,
						value,
                        () => this.OnFolderChanging(),
                        () => this.OnFolderChanged());
                }
            }

			#endregion

			#region Tutorial's Collections

			/// <summary>
			/// Self-descriptive definition of AppliesTo collection
			/// </summary>
			[ModelCollection]
			public AppliesTo AppliesTo
			{
			    get
			    {
			        return this._appliesTo;
			    }
			}

			#endregion

			#region Tutorial's Default values

			/// <summary>
			/// These defaults must stay equal to the field initialisers and to the fallbacks used
			/// when loading.
			/// </summary>
			public readonly Enumerations.TutorialType TutorialTypeDefaultValue = Enumerations.TutorialType.Generic;

			public readonly bool OpenInBrowserDefaultValue = false;

			public readonly Enumerations.TutorialColumn TutorialColumnDefaultValue = Enumerations.TutorialColumn.Column_A;

			public readonly Enumerations.BaselineType BaselineTypeDefaultValue = Enumerations.BaselineType.FullTextAndVideo;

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
