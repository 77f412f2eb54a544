#region Header

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Commands;

#endregion

namespace ServiceStudio.Model
{
	public static partial class SMSWidgets
	{

		[ValidateContainment(true)]
		public sealed partial class Text : AbstractTopLevelWidget, ITextWidget
		{
			#region Metadata

			/// <summary>
			/// Designer metadata for the Text widget. It gives the tag name, display name, icon,
			/// editable properties and owned collections, and creates instances.
			/// </summary>
			public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>
			{
				private static readonly Icon _icon;

				/// <summary>
				/// The icon is loaded once, in the static constructor, so every access to Icon
				/// returns the same instance.
				/// </summary>
				static Kind()
				{
					_icon = ModelExtensions.ToIcon( "ServiceStudio.Framework/Images/Text.ico" );
				}

				public override string TagName
				{
					get { return "SMSWidgets.Text"; }
				}

				public override string DisplayName
				{
					get { return "Text"; }
				}

				public override Icon Icon { get { return _icon; } }

				/// <summary>
				/// Loading and merging both build the widget straight from its key. No parent is
				/// attached at this point.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader( ObjectKey key )
				{
					return new Text( key );
				}

				protected override AbstractObject CreateInstanceOnMerge( ObjectKey key )
				{
					return new Text( key );
				}

				/// <summary>
				/// Overrides the AbstractObjectKind.IsAllowedInKind because RB sets speculatively hide = true, when in doubt about
				/// allowed containments. Semantically, that flag is semantically wrong for e.g. the right panel, becausse all Right
				/// panels allow it.
				/// </summary>
				/// <param name="parentKind"></param>
				/// <returns></returns>
				public override bool IsAllowedInKind( AbstractObjectKind parentKind )
				{
					// Allowed wherever the base rule allows it, and also directly inside a
					// Paragraph, even when the base rule says no. The check compares against the
					// single Paragraph kind instance by reference.
					return base.IsAllowedInKind( parentKind )
						   || ReferenceEquals( parentKind, AbstractTopLevelWidgetKind<Paragraph.Kind>.Instance );
				}

				#region Stuff not to show in the tools

				/// <summary>
				/// Hidden from the tools, so users never pick it from the toolbox. It can still be
				/// created through CreateInstanceInParent.
				/// </summary>
				public override bool KindIsShownInTools { get { return false; } }

				public override string DocName { get { return "Text"; } }

				#endregion

				#region Specific Kind Metadata

				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
				{
					get { return BridaNia.Model.Implementation.SoftwareUnitClass.WidgetTag; }
				}

				/// <summary>
				/// The properties shown in the editor, in this order: custom style, name, then
				/// value.
				/// </summary>
				public override IEnumerable<global::BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						yield return global::BridaNia.RuntimeCommon.Pair.Create( (PropertyDescriptor) AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata );
						yield return global::BridaNia.RuntimeCommon.Pair.Create( (PropertyDescriptor) Text.NamePropertyDescriptor, Text.NamePropertyMetadata );
						yield return global::BridaNia.RuntimeCommon.Pair.Create( (PropertyDescriptor) Text.ValuePropertyDescriptor, Text.ValuePropertyMetadata );
					}
				}

				/// <summary>
				/// List of properties that can be set as preload variables in the runtime
				/// </summary>
				public override IEnumerable<global::BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
				{
					// An empty sequence, so this widget exposes no property that can be set as a
					// preload variable at runtime.
					get { return Enumerable.Empty<global::BridaNia.RuntimeCommon.Triplet<string, bool, string>>(); }
				}

				/// <summary>
				/// List of the owned collections' metadata.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						// Metadata is the only owned collection.
						yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					}
				}


				public override AbstractTopLevelWidget CreateInstanceInParent( IParent<AbstractTopLevelWidget> parent )
				{
					// A new widget placed under the given parent. The second argument is null.
					return new Text(parent, null);
				}

				#endregion Specific Kind Metadata
			} // End of Kind

			#endregion Metadata

			#region Declarations

			/// <summary>
			/// Scope cache for Text. It adds no entries beyond the base class.
			/// </summary>
			private class TextScopeCache : AbstractTopLevelWidgetScopeCache
			{
				#region Constructors

				/// <summary>
				/// Constructor.
				/// </summary>
				/// <param name="owner"></param>
				public TextScopeCache ( Text owner ) : base ( owner ) { }

				#endregion Constructors


				#region Properties

				/// <summary>
				/// Context owner.
				/// </summary>
				private Text Owner
				{
					// The double cast through object turns the base owner field into Text. If the
					// owner is not a Text, this throws InvalidCastException.
					get { return ( Text ) ( object ) owner; }
				}

				#endregion Properties

				#region Methods

				/// <summary>
				/// Only calls the base. Text contributes no scope entries of its own.
				/// </summary>
				protected override void AddEntries()
				{
					base.AddEntries();
				}

				#endregion Methods
			}

			private class TextScopeEntry : AbstractTopLevelWidgetScopeEntry
			{
				#region Constructors

				public TextScopeEntry( ScopeEntry parent, AbstractObject context, Text owner )
					: base ( parent, context, owner )
				{
				}

				#endregion Constructors

				#region Properties

				/// <summary>
				/// Context owner.
				/// </summary>
				private Text Owner
				{
					// Same cast pattern as TextScopeCache.Owner, here applied to OwnerObject.
					get { return ( Text ) ( object ) OwnerObject; }
				}
				#endregion Properties
			}

			#endregion Declarations

			#region Implementation
		
			#region Model State Interface


			#endregion Model State Interface
				
			#endregion Implementation
		} // End of Text
	}
}

// The members of SMSWidgets.TextShowRecordAndListRecords.cs that build here (that file is left out: the rest of it belongs to another generator design).
namespace ServiceStudio.Model
{
    using System.Diagnostics.CodeAnalysis;
    using ServiceStudio.CrashAPI;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using System.Collections.Generic;
    using BridaNia.RuntimeCommon;

    public static partial class SMSWidgets
    {
        /// <summary>
        /// Defines a record list.
        /// </summary>
        public sealed partial class ListRecords : AbstractTopLevelWidget, IRecordListCompositeWidget
        {

            /// <summary>
            /// Supplies the runtime values that expressions can read from a record list while it
            /// renders each item.
            /// </summary>
            private partial class ListRecordsScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
            }
        }

        /// <summary>
        /// Defines text paragraph container
        /// </summary>
        public sealed partial class Paragraph : AbstractTopLevelWidget
        {
            #region Serializable Properties

            /// <summary>
            /// The title of the widget
            ///
            /// The title is used for accessibility purposes,
            /// and the title text is displayed in a popup when the mouse hovers over the widget that references this one.
            /// </summary>
            public static PropertyDescriptor TitlePropertyDescriptor;
            public static PropertyMetadata TitlePropertyMetadata;
            #endregion

            #region Widget Kind

            [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Would prevent the whole Kind pattern from working.")]
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>
            {
            }

            #endregion
        }
        
        /// <summary>
        /// Defines record details
        /// </summary>
        public sealed partial class ShowRecord : AbstractTopLevelWidget, IRecordCompositeWidget, IWidgetWithDataSource
        {


            #region Widget Kind

            /// <summary>
            /// The nested Kind type must stay public because the widget kind pattern relies on it.
            /// </summary>
            [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Would prevent the whole Kind pattern from working.")]
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>
            {
            }

            private partial class ShowRecordScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
            }

            #endregion
        }
        
        /// <summary>
        /// Defines text
        /// </summary>
        public sealed partial class Text : AbstractTopLevelWidget, ITextWidget
        {
            #region Serializable Properties

            /// <summary>
            /// The text to be displayed.
            /// </summary>
            public static PropertyDescriptor ValuePropertyDescriptor;

            /// <summary>
            /// The property metadata for ValuePropertyDescriptor; the static constructor in Text.med.cs sets both.
            /// </summary>
            public static PropertyMetadata ValuePropertyMetadata;

            #endregion

            #region Widget Kind

            [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Would prevent the whole Kind pattern from working.")]
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>
            {
                #region Promotions

                #endregion
            }

            #endregion
        }
    }
}
