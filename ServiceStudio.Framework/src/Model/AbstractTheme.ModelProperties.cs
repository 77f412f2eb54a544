using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ServiceStudio.DragDrop;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.UI;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio;
using ServiceStudio.PluginAPI.Commands;
#pragma warning disable 1591
namespace ServiceStudio.Model
{
	public abstract partial class AbstractTheme : AbstractObject, IObjectWithPropertiesReferedByName, IObjectWithWebStyleSheet, IObjectWithInvisibleWebStyleSheet, IReferer, IObjectWithThemeValues, ServiceStudio.Model.Interfaces.ITheme, IObjectWithDescription, IObjectWithWritableName, IObjectWithModelFolder
	{
        private IEnumerable<PropertyDescriptor> properties;

        /// <summary>
        /// Sets the info balloon image as one undoable step, keeps the referer links of the old and
        /// new image correct, and records the broken reference's name when the image is cleared
        /// because its target was replaced. Assigning the value it already holds does nothing: no
        /// lock is taken, no undo entry is made and no update is raised.
        /// </summary>
        private void SetInfoBalloonImage(AbstractImage value, SetReason reason)
        {
            if (_infoBalloonImage != value)
            {
                EnterWriteLock();
                try
                {
                    AbstractImage valueBefore = _infoBalloonImage;
                    // The change is recorded before the field is overwritten, so the undo entry
                    // still sees the old image. Moving this below the assignment would make undo
                    // restore the new value instead of the old one.
                    Operations.CreateChangeField(this, _infoBalloonImageGetter, _infoBalloonImageSetter, InfoBalloonImagePropertyDescriptor.PropertyCSharpType);
                    _infoBalloonImage = value;
                    // The new image gains this theme as a referer before the old image loses it.
                    // The two are never the same object here, because the equality check above
                    // already returned early for an unchanged value.
                    if (_infoBalloonImage != null) { _infoBalloonImage.AddReferer(this); }
                    if (valueBefore != null) { valueBefore.RemoveReferer(this); }
                    // Only a null assignment can leave a recorded previous value behind. A null
                    // set for any reason other than ReferenceReplaced leaves the previous value as
                    // it is; it neither clears it nor records a new one.
                    if (value == null)
                    {
                        // A zombie theme records nothing, so an element that is being discarded
                        // does not register a new named reference with the owner eSpace.
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                            // Only the name of the image that was replaced is kept. Validation
                            // later reports it through PreviousNameUsedInReference, so the user
                            // sees which image the theme used to point at.
                            IReferedByName prev = valueBefore;
                            PreviousInfoBalloonImageValue = new PreviousValue(this, prev);
                        }
                    } else {
                        // Any real image clears the recorded previous value. This is the rule
                        // validation depends on: whenever a previous value is present, the image
                        // itself must be null.
                        PreviousInfoBalloonImageValue = null;
                    }
                    // Listeners are notified while the write lock is still held, so they observe
                    // the field, the referer links and the previous value already in agreement.
                    OnPropertyUpdate(InfoBalloonImagePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Replaces the recorded previous value of the info balloon image and keeps the owner
        /// eSpace's named-reference registry in step with it. At most one previous value per
        /// property is ever registered for this theme.
        /// </summary>
        private void SetPreviousInfoBalloonImageValue(PreviousValue value, SetReason reason)
        {
            if (_previousInfoBalloonImageValue != value)
            {
                EnterWriteLock();
                try
                {
                    // The old entry is unregistered before the field changes. Doing it afterwards
                    // would unregister the new value and leave the old one registered in the
                    // eSpace.
                    if (_previousInfoBalloonImageValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference(this, _previousInfoBalloonImageValue);
                    }
                    // The field change is recorded for undo before the assignment, the same order
                    // the other setters use.
                    Operations.CreateChangeField(this, _previousInfoBalloonImageValueGetter, _previousInfoBalloonImageValueSetter, PreviousInfoBalloonImageValuePropertyDescriptor.PropertyCSharpType);
                    _previousInfoBalloonImageValue = value;
                    // A null value unregisters the old entry and registers nothing, so clearing
                    // the previous value also removes this theme from the registry for that name.
                    if (_previousInfoBalloonImageValue != null)
                    {
                        OwnerESpace.RegisterNamedReference(this, _previousInfoBalloonImageValue);
                    }
                    OnPropertyUpdate(PreviousInfoBalloonImageValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Moves the theme to another model folder in one undoable step and keeps the folder
        /// referer links correct.
        /// </summary>
        private void SetFolder(AbstractModelFolder value, SetReason reason)
        {
            if (_folder != value)
            {
                EnterWriteLock();
                try
                {
                    // Only user edits go through folder validation. Other set reasons assign the
                    // folder exactly as given.
                    if (reason == SetReason.PropertyChanged)
                    {
                        // Validation takes the value by reference and may replace it, so
                        // everything below works with the value after validation rather than the
                        // argument that was passed in.
                        ValidateFolderChange(ref value);
                    }
                    AbstractModelFolder valueBefore = _folder;
                    Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                    _folder = value;
                    // The new folder gains the referer before the old folder drops it, following
                    // the same order as the image setters. A null folder only removes the old
                    // link.
                    if (_folder != null) { _folder.AddReferer(this); }
                    if (valueBefore != null) { valueBefore.RemoveReferer(this); }
                    OnPropertyUpdate(FolderPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        #region Model Properties

	    /// <summary>
		/// The name of the theme.
		/// Can be set with SetName and read with Name.
		/// </summary>
	    public sealed override string Name
	    {
	        // Name is read-only here; it changes only through SetName, so every rename carries a
	        // set reason.
	        get
	        {
	            return this._name;
	        }
	    }

		/// <summary>
		/// Set the name of the theme.
		/// </summary>
		/// <param name="value">The new value for the name.</param>
		public void SetName(string value)
		{
            // Public renames are always treated as user edits.
            SetName(value, SetReason.PropertyChanged);
		}
        
	    /// <summary>
	    /// Property to signal a new custom control the benefit of using it instead of the references (Non UI/Infrastructure).
	    /// </summary>
	    /// <value>
	    /// <para> Name: Description</para>
	    /// <para> Type: ServerString</para>
	    /// <para> Default Value: </para>
	    /// </value>
		public string Description
		{
			get
			{
				return this._description;
			}
			set
			{
				SetDescription(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// Indicates if the custom control is used for web or mobile actions.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Mobile</para>
	    /// <para> Type: Boolean</para>
	    /// <para> Default Value: False</para>
	    /// </value>
		public bool Mobile
		{
			get
			{
				return this._mobile;
			}
			set
			{
				SetMobile(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// The base theme from which this theme inherits.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Base Theme</para>
	    /// <para> Type: Theme</para>
	    /// <para> Default Value: Undefined</para>
	    /// </value>
		public AbstractTheme BaseTheme
		{
			get
			{
				return this._baseTheme;
			}
			set
			{
				SetBaseTheme(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// Stores the previous value that was set to this property. This field is mostly used to know which value was used to set the defaults of this element's properties. This occurs most commonly when a reference of this element is broken, but the original name of the referring element is recorded here.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Previous Base Theme Value</para>
	    /// <para> Type: PreviousValue</para>
	    /// <para> Default Value: Undefined</para>
	    /// </value>
		public PreviousValue PreviousBaseThemeValue
		{
			get
			{
				return this._previousBaseThemeValue;
			}
			protected set
			{
				SetPreviousBaseThemeValue(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// Property to signal what type of grid the application uses.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Use Grid</para>
	    /// <para> Type: GridType</para>
	    /// <para> Default Value: Fixed</para>
	    /// </value>
		public global::BridaNia.Model.Implementation.Enumerations.GridType UseGrid
		{
			get
			{
				return this._useGrid;
			}
			set
			{
				SetUseGrid(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// Property to signal the number of columns that the grid has.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Grid Columns</para>
	    /// <para> Type: Integer</para>
	    /// <para> Default Value:12</para>
	    /// </value>
		public int GridColumns
		{
			get
			{
				return this._gridColumns;
			}
			set
			{
				SetGridColumns(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// The width of each grid column in px.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Column Width</para>
	    /// <para> Type: Integer</para>
	    /// <para> Default Value:60</para>
	    /// </value>
		public int ColumnWidth
		{
			get
			{
				return this._columnWidth;
			}
			set
			{
				SetColumnWidth(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// Property to signal the width of the columns spacers in px, between columns.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Gutter Width</para>
	    /// <para> Type: Integer</para>
	    /// <para> Default Value:20</para>
	    /// </value>
		public int GutterWidth
		{
			get
			{
				return this._gutterWidth;
			}
			set
			{
				SetGutterWidth(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// The calculated width of the grid.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Grid Width</para>
	    /// <para> Type: Integer</para>
	    /// <para> Default Value: 950</para>
	    /// </value>
		public int GridWidth
		{
			get
			{
				return this._gridWidth;
			}
			protected set
			{
				SetGridWidth(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// Property to signal the width in percentage of the parent HTML element in liquid grids.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Gutter Percentage</para>
	    /// <para> Type: Integer</para>
	    /// <para> Default Value:30</para>
	    /// </value>
		public int GutterPercentage
		{
			get
			{
				return this._gutterPercentage;
			}
			set
			{
				SetGutterPercentage(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// The minimum width the application should have in px.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Min Width</para>
	    /// <para> Type: Integer</para>
	    /// <para> Default Value: 950</para>
	    /// </value>
		public int? MinWidth
		{
			get
			{
				return this._minWidth;
			}
			set
			{
				SetMinWidth(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// The maximum width the application should have in px. An empty value means there's no limit.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Max Width</para>
	    /// <para> Type: Integer</para>
	    /// <para> Default Value: </para>
	    /// </value>
		public int? MaxWidth
		{
			get
			{
				return this._maxWidth;
			}
			set
			{
				SetMaxWidth(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// The normal layout page block. This block should contain the header, menu, footer and a content holder.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Normal Page Layout</para>
	    /// <para> Type: WebBlock</para>
	    /// <para> Default Value: Undefined</para>
	    /// </value>
		public IServerWebBlock NormalPageLayout
		{
			get
			{
				return this._normalPageLayout;
			}
			set
			{
				SetNormalPageLayout(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// Stores the previous value that was set to this property. This field is mostly used to know which value was used to set the defaults of this element's properties. This occurs most commonly when a reference of this element is broken, but the original name of the referring element is recorded here.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Previous Normal Page Layout Value</para>
	    /// <para> Type: PreviousValue</para>
	    /// <para> Default Value: Undefined</para>
	    /// </value>
		public PreviousValue PreviousNormalPageLayoutValue
		{
			get
			{
				return this._previousNormalPageLayoutValue;
			}
			protected set
			{
				SetPreviousNormalPageLayoutValue(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// The layout for the information balloon page block. This block should contain information balloon related widgets.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Information Balloon Page Layout</para>
	    /// <para> Type: WebBlock</para>
	    /// <para> Default Value: Undefined</para>
	    /// </value>
		public IServerWebBlock InfoBalloonPageLayout
		{
			get
			{
				return this._infoBalloonPageLayout;
			}
			set
			{
				SetInfoBalloonPageLayout(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// Stores the previous value that was set to this property. This field is mostly used to know which value was used to set the defaults of this element's properties. This occurs most commonly when a reference of this element is broken, but the original name of the referring element is recorded here.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Previous Info Balloon Page Layout Value</para>
	    /// <para> Type: PreviousValue</para>
	    /// <para> Default Value: Undefined</para>
	    /// </value>
		public PreviousValue PreviousInfoBalloonPageLayoutValue
		{
			get
			{
				return this._previousInfoBalloonPageLayoutValue;
			}
			protected set
			{
				SetPreviousInfoBalloonPageLayoutValue(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// The layout for popup editors page block. This block should contain a save and cancel button.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Popup Editor Page Layout</para>
	    /// <para> Type: WebBlock</para>
	    /// <para> Default Value: Undefined</para>
	    /// </value>
		public IServerWebBlock PopupEditorPageLayout
		{
			get
			{
				return this._popupEditorPageLayout;
			}
			set
			{
				SetPopupEditorPageLayout(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// Stores the previous value that was set to this property. This field is mostly used to know which value was used to set the defaults of this element's properties. This occurs most commonly when a reference of this element is broken, but the original name of the referring element is recorded here.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Previous Popup Editor Page Layout Value</para>
	    /// <para> Type: PreviousValue</para>
	    /// <para> Default Value: Undefined</para>
	    /// </value>
		public PreviousValue PreviousPopupEditorPageLayoutValue
		{
			get
			{
				return this._previousPopupEditorPageLayoutValue;
			}
			protected set
			{
				SetPreviousPopupEditorPageLayoutValue(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// The layout for email content.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Email Layout</para>
	    /// <para> Type: ProcessWebBlock</para>
	    /// <para> Default Value: Undefined</para>
	    /// </value>
		public IServerWebBlock EmailLayout
		{
			get
			{
				return this._emailLayout;
			}
			set
			{
				SetEmailLayout(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// Stores the previous value that was set to this property. This field is mostly used to know which value was used to set the defaults of this element's properties. This occurs most commonly when a reference of this element is broken, but the original name of the referring element is recorded here.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Previous Email Layout Value</para>
	    /// <para> Type: PreviousValue</para>
	    /// <para> Default Value: Undefined</para>
	    /// </value>
		public PreviousValue PreviousEmailLayoutValue
		{
			get
			{
				return this._previousEmailLayoutValue;
			}
			protected set
			{
				SetPreviousEmailLayoutValue(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// The layout for web block showing header. This can be disabled from individual screens.
	    /// This property is deprecated. Please use WebDesktopHeaderWebBlock and WebMobileHeaderWebBlock properties instead.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Header Web Block</para>
	    /// <para> Type: WebBlock</para>
	    /// <para> Default Value: </para>
	    /// </value>
		public IServerWebBlock HeaderWebBlock
		{
			get
			{
				return this._headerWebBlock;
			}
			set
			{
				SetHeaderWebBlock(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// Stores the previous value that was set to this property. This field is mostly used to know which value was used to set the defaults of this element's properties. This occurs most commonly when a reference of this element is broken, but the original name of the referring element is recorded here.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Previous Header Web Block Value</para>
	    /// <para> Type: PreviousValue</para>
	    /// <para> Default Value: </para>
	    /// </value>
		public PreviousValue PreviousHeaderWebBlockValue
		{
			get
			{
				return this._previousHeaderWebBlockValue;
			}
			protected set
			{
				SetPreviousHeaderWebBlockValue(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// The layout for web block showing menu. This can be disabled from individual screens.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Menu Web Block</para>
	    /// <para> Type: WebBlock</para>
	    /// <para> Default Value:AppNavigation</para>
	    /// </value>
		public IServerWebBlock MenuWebBlock
		{
			get
			{
				return this._menuWebBlock;
			}
			set
			{
				SetMenuWebBlock(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// Stores the previous value that was set to this property. This field is mostly used to know which value was used to set the defaults of this element's properties. This occurs most commonly when a reference of this element is broken, but the original name of the referring element is recorded here.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Previous Menu Web Block Value</para>
	    /// <para> Type: PreviousValue</para>
	    /// <para> Default Value: Undefined</para>
	    /// </value>
		public PreviousValue PreviousMenuWebBlockValue
		{
			get
			{
				return this._previousMenuWebBlockValue;
			}
			protected set
			{
				SetPreviousMenuWebBlockValue(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// The layout for web block showing footer. This can be disabled from individual screens.
	    /// This property is deprecated. Please use WebDesktopFooterWebBlock and WebMobileFooterWebBlock properties instead.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Footer Web Block</para>
	    /// <para> Type: WebBlock</para>
	    /// <para> Default Value: </para>
	    /// </value>
		public IServerWebBlock FooterWebBlock
		{
			get
			{
				return this._footerWebBlock;
			}
			set
			{
				SetFooterWebBlock(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// Stores the previous value that was set to this property. This field is mostly used to know which value was used to set the defaults of this element's properties. This occurs most commonly when a reference of this element is broken, but the original name of the referring element is recorded here.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Previous Footer Web Block Value</para>
	    /// <para> Type: PreviousValue</para>
	    /// <para> Default Value: </para>
	    /// </value>
		public PreviousValue PreviousFooterWebBlockValue
		{
			get
			{
				return this._previousFooterWebBlockValue;
			}
			protected set
			{
				SetPreviousFooterWebBlockValue(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// The image to depict a true value.
	    /// </summary>
	    /// <value>
	    /// <para> Name: True Image</para>
	    /// <para> Type: Image</para>
	    /// <para> Default Value: Undefined</para>
	    /// </value>
		public AbstractImage TrueImage
		{
			get
			{
				return this._trueImage;
			}
			set
			{
				SetTrueImage(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// Stores the previous value that was set to this property. This field is mostly used to know which value was used to set the defaults of this element's properties. This occurs most commonly when a reference of this element is broken, but the original name of the referring element is recorded here.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Previous True Image Value</para>
	    /// <para> Type: PreviousValue</para>
	    /// <para> Default Value: Undefined</para>
	    /// </value>
		public PreviousValue PreviousTrueImageValue
		{
			get
			{
				return this._previousTrueImageValue;
			}
			protected set
			{
				SetPreviousTrueImageValue(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// The image to depict a false value.
	    /// </summary>
	    /// <value>
	    /// <para> Name: False Image</para>
	    /// <para> Type: Image</para>
	    /// <para> Default Value: Undefined</para>
	    /// </value>
		public AbstractImage FalseImage
		{
			get
			{
				return this._falseImage;
			}
			set
			{
				SetFalseImage(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// Stores the previous value that was set to this property. This field is mostly used to know which value was used to set the defaults of this element's properties. This occurs most commonly when a reference of this element is broken, but the original name of the referring element is recorded here.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Previous False Image Value</para>
	    /// <para> Type: PreviousValue</para>
	    /// <para> Default Value: Undefined</para>
	    /// </value>
		public PreviousValue PreviousFalseImageValue
		{
			get
			{
				return this._previousFalseImageValue;
			}
			protected set
			{
				SetPreviousFalseImageValue(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// The image to be used as an Info Balloon editor.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Info Balloon Image</para>
	    /// <para> Type: Image</para>
	    /// <para> Default Value: Undefined</para>
	    /// </value>
		public AbstractImage InfoBalloonImage
		{
			get
			{
				return this._infoBalloonImage;
			}
			set
			{
				SetInfoBalloonImage(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// Stores the previous value that was set to this property. This field is mostly used to know which value was used to set the defaults of this element's properties. This occurs most commonly when a reference of this element is broken, but the original name of the referring element is recorded here.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Previous Info Balloon Image Value</para>
	    /// <para> Type: PreviousValue</para>
	    /// <para> Default Value: Undefined</para>
	    /// </value>
		public PreviousValue PreviousInfoBalloonImageValue
		{
			get
			{
				return this._previousInfoBalloonImageValue;
			}
			protected set
			{
				SetPreviousInfoBalloonImageValue(value, SetReason.PropertyChanged);
			}
		}

	    /// <summary>
	    /// The folder that contains this model element.
	    /// </summary>
	    /// <value>
	    /// <para> Name: Folder</para>
	    /// <para> Type: AbstractModelFolder</para>
	    /// <para> Default Value: </para>
	    /// </value>
		public AbstractModelFolder Folder
		{
			get
			{
				return this._folder;
			}
			set
			{
				SetFolder(value, SetReason.PropertyChanged);
			}
		}

        /// <summary>
        /// Lists the base properties first, followed by this theme's own properties in a fixed
        /// order, and caches the result the first time it is read. Because of the cache, a property
        /// added to the list later is not seen by an instance that has already built its array.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
				if (this.properties == null)
				{
					// Each Previous...Value descriptor is placed right after the property it
					// belongs to, so a reference and its recorded broken name appear next to each
					// other in the list.
					this.properties = base.Properties.Concat(
							NamePropertyDescriptor,
							DescriptionPropertyDescriptor,
							MobilePropertyDescriptor,
							BaseThemePropertyDescriptor,
							PreviousBaseThemeValuePropertyDescriptor,
							UseGridPropertyDescriptor,
							GridColumnsPropertyDescriptor,
							ColumnWidthPropertyDescriptor,
							GutterWidthPropertyDescriptor,
							GridWidthPropertyDescriptor,
							GutterPercentagePropertyDescriptor,
							MinWidthPropertyDescriptor,
							MaxWidthPropertyDescriptor,
							NormalPageLayoutPropertyDescriptor,
							PreviousNormalPageLayoutValuePropertyDescriptor,
							InfoBalloonPageLayoutPropertyDescriptor,
							PreviousInfoBalloonPageLayoutValuePropertyDescriptor,
							PopupEditorPageLayoutPropertyDescriptor,
							PreviousPopupEditorPageLayoutValuePropertyDescriptor,
							EmailLayoutPropertyDescriptor,
							PreviousEmailLayoutValuePropertyDescriptor,
							HeaderWebBlockPropertyDescriptor,
							PreviousHeaderWebBlockValuePropertyDescriptor,
							MenuWebBlockPropertyDescriptor,
							PreviousMenuWebBlockValuePropertyDescriptor,
							FooterWebBlockPropertyDescriptor,
							PreviousFooterWebBlockValuePropertyDescriptor,
							TrueImagePropertyDescriptor,
							PreviousTrueImageValuePropertyDescriptor,
							FalseImagePropertyDescriptor,
							PreviousFalseImageValuePropertyDescriptor,
							InfoBalloonImagePropertyDescriptor,
							PreviousInfoBalloonImageValuePropertyDescriptor,
							FolderPropertyDescriptor
					).ToArray();
				}
				// Every later read returns the same cached array.
				return this.properties;
            }
        }

        /// <summary>
        /// Compares the name against each of this theme's descriptors in turn and returns the first
        /// that matches; any name that matches none of them goes to the base class. The comparison
        /// is ordinal and case-sensitive. A null name or an unknown name matches nothing here and
        /// is left to the base class.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
			// A descriptor added to Properties also needs a line here, or looking it up by name
			// falls through to the base class.
			if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
			if (name == DescriptionPropertyDescriptor.Name) return DescriptionPropertyDescriptor;
			if (name == MobilePropertyDescriptor.Name) return MobilePropertyDescriptor;
			if (name == BaseThemePropertyDescriptor.Name) return BaseThemePropertyDescriptor;
			if (name == PreviousBaseThemeValuePropertyDescriptor.Name) return PreviousBaseThemeValuePropertyDescriptor;
			if (name == UseGridPropertyDescriptor.Name) return UseGridPropertyDescriptor;
			if (name == GridColumnsPropertyDescriptor.Name) return GridColumnsPropertyDescriptor;
			if (name == ColumnWidthPropertyDescriptor.Name) return ColumnWidthPropertyDescriptor;
			if (name == GutterWidthPropertyDescriptor.Name) return GutterWidthPropertyDescriptor;
			if (name == GridWidthPropertyDescriptor.Name) return GridWidthPropertyDescriptor;
			if (name == GutterPercentagePropertyDescriptor.Name) return GutterPercentagePropertyDescriptor;
			if (name == MinWidthPropertyDescriptor.Name) return MinWidthPropertyDescriptor;
			if (name == MaxWidthPropertyDescriptor.Name) return MaxWidthPropertyDescriptor;
			if (name == NormalPageLayoutPropertyDescriptor.Name) return NormalPageLayoutPropertyDescriptor;
			if (name == PreviousNormalPageLayoutValuePropertyDescriptor.Name) return PreviousNormalPageLayoutValuePropertyDescriptor;
			if (name == InfoBalloonPageLayoutPropertyDescriptor.Name) return InfoBalloonPageLayoutPropertyDescriptor;
			if (name == PreviousInfoBalloonPageLayoutValuePropertyDescriptor.Name) return PreviousInfoBalloonPageLayoutValuePropertyDescriptor;
			if (name == PopupEditorPageLayoutPropertyDescriptor.Name) return PopupEditorPageLayoutPropertyDescriptor;
			if (name == PreviousPopupEditorPageLayoutValuePropertyDescriptor.Name) return PreviousPopupEditorPageLayoutValuePropertyDescriptor;
			if (name == EmailLayoutPropertyDescriptor.Name) return EmailLayoutPropertyDescriptor;
			if (name == PreviousEmailLayoutValuePropertyDescriptor.Name) return PreviousEmailLayoutValuePropertyDescriptor;
			if (name == HeaderWebBlockPropertyDescriptor.Name) return HeaderWebBlockPropertyDescriptor;
			if (name == PreviousHeaderWebBlockValuePropertyDescriptor.Name) return PreviousHeaderWebBlockValuePropertyDescriptor;
			if (name == MenuWebBlockPropertyDescriptor.Name) return MenuWebBlockPropertyDescriptor;
			if (name == PreviousMenuWebBlockValuePropertyDescriptor.Name) return PreviousMenuWebBlockValuePropertyDescriptor;
			if (name == FooterWebBlockPropertyDescriptor.Name) return FooterWebBlockPropertyDescriptor;
			if (name == PreviousFooterWebBlockValuePropertyDescriptor.Name) return PreviousFooterWebBlockValuePropertyDescriptor;
			if (name == TrueImagePropertyDescriptor.Name) return TrueImagePropertyDescriptor;
			if (name == PreviousTrueImageValuePropertyDescriptor.Name) return PreviousTrueImageValuePropertyDescriptor;
			if (name == FalseImagePropertyDescriptor.Name) return FalseImagePropertyDescriptor;
			if (name == PreviousFalseImageValuePropertyDescriptor.Name) return PreviousFalseImageValuePropertyDescriptor;
			if (name == InfoBalloonImagePropertyDescriptor.Name) return InfoBalloonImagePropertyDescriptor;
			if (name == PreviousInfoBalloonImageValuePropertyDescriptor.Name) return PreviousInfoBalloonImageValuePropertyDescriptor;
			if (name == FolderPropertyDescriptor.Name) return FolderPropertyDescriptor;

			return base.GetPropertyByName(name);
        }

		/// <summary>
		/// Adds verification messages for this theme on top of the base checks. It only reports
		/// through addMessage and changes no property.
		/// </summary>
		protected override void ValidateProperties(Action<VerifyMessage> addMessage)
		{
			base.ValidateProperties(addMessage);
            // Description may hold at most 2000 characters.
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            // A previous value that is still present means the reference broke and was never set
            // again. The message is raised only when the property is visible to the user, and it
            // names the element that was referenced before.
            if (PreviousBaseThemeValue != null && PropertyIsUserVisible(BaseThemePropertyDescriptor)) {
                // The setters clear the previous value whenever a real value is assigned, so a
                // theme that has a previous value should have no base theme set.
                DebugExtensions.MustNotBeSet(BaseTheme);
                addMessage(new VerifyMessage(this, BaseThemePropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, BaseThemePropertyDescriptor.GetDisplayName(this), PreviousBaseThemeValue.PreviousNameUsedInReference));
            }
            // Grid columns and column width must each be at least 1. The gutter width, grid width
            // and gutter percentage may be 0.
            GridColumnsPropertyDescriptor.ValidateMinValue(this, 1, addMessage);
            ColumnWidthPropertyDescriptor.ValidateMinValue(this, 1, addMessage);
            GutterWidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
            GridWidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
            GutterPercentagePropertyDescriptor.ValidateMinValue(this, 0, addMessage);
            // Min and max width are nullable; an empty max width means there is no limit.
            MinWidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
            MaxWidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
            // The same broken-reference check is repeated for each layout, web block and image
            // reference, each paired with its own Previous...Value.
            if (PreviousNormalPageLayoutValue != null && PropertyIsUserVisible(NormalPageLayoutPropertyDescriptor)) {
                DebugExtensions.MustNotBeSet(NormalPageLayout);
                addMessage(new VerifyMessage(this, NormalPageLayoutPropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, NormalPageLayoutPropertyDescriptor.GetDisplayName(this), PreviousNormalPageLayoutValue.PreviousNameUsedInReference));
            }
            if (PreviousInfoBalloonPageLayoutValue != null && PropertyIsUserVisible(InfoBalloonPageLayoutPropertyDescriptor)) {
                DebugExtensions.MustNotBeSet(InfoBalloonPageLayout);
                addMessage(new VerifyMessage(this, InfoBalloonPageLayoutPropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, InfoBalloonPageLayoutPropertyDescriptor.GetDisplayName(this), PreviousInfoBalloonPageLayoutValue.PreviousNameUsedInReference));
            }
            if (PreviousPopupEditorPageLayoutValue != null && PropertyIsUserVisible(PopupEditorPageLayoutPropertyDescriptor)) {
                DebugExtensions.MustNotBeSet(PopupEditorPageLayout);
                addMessage(new VerifyMessage(this, PopupEditorPageLayoutPropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, PopupEditorPageLayoutPropertyDescriptor.GetDisplayName(this), PreviousPopupEditorPageLayoutValue.PreviousNameUsedInReference));
            }
            if (PreviousEmailLayoutValue != null && PropertyIsUserVisible(EmailLayoutPropertyDescriptor)) {
                DebugExtensions.MustNotBeSet(EmailLayout);
                addMessage(new VerifyMessage(this, EmailLayoutPropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, EmailLayoutPropertyDescriptor.GetDisplayName(this), PreviousEmailLayoutValue.PreviousNameUsedInReference));
            }
            if (PreviousHeaderWebBlockValue != null && PropertyIsUserVisible(HeaderWebBlockPropertyDescriptor)) {
                DebugExtensions.MustNotBeSet(HeaderWebBlock);
                addMessage(new VerifyMessage(this, HeaderWebBlockPropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, HeaderWebBlockPropertyDescriptor.GetDisplayName(this), PreviousHeaderWebBlockValue.PreviousNameUsedInReference));
            }
            if (PreviousMenuWebBlockValue != null && PropertyIsUserVisible(MenuWebBlockPropertyDescriptor)) {
                DebugExtensions.MustNotBeSet(MenuWebBlock);
                addMessage(new VerifyMessage(this, MenuWebBlockPropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, MenuWebBlockPropertyDescriptor.GetDisplayName(this), PreviousMenuWebBlockValue.PreviousNameUsedInReference));
            }
            if (PreviousFooterWebBlockValue != null && PropertyIsUserVisible(FooterWebBlockPropertyDescriptor)) {
                DebugExtensions.MustNotBeSet(FooterWebBlock);
                addMessage(new VerifyMessage(this, FooterWebBlockPropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, FooterWebBlockPropertyDescriptor.GetDisplayName(this), PreviousFooterWebBlockValue.PreviousNameUsedInReference));
            }
            if (PreviousTrueImageValue != null && PropertyIsUserVisible(TrueImagePropertyDescriptor)) {
                DebugExtensions.MustNotBeSet(TrueImage);
                addMessage(new VerifyMessage(this, TrueImagePropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, TrueImagePropertyDescriptor.GetDisplayName(this), PreviousTrueImageValue.PreviousNameUsedInReference));
            }
            if (PreviousFalseImageValue != null && PropertyIsUserVisible(FalseImagePropertyDescriptor)) {
                DebugExtensions.MustNotBeSet(FalseImage);
                addMessage(new VerifyMessage(this, FalseImagePropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, FalseImagePropertyDescriptor.GetDisplayName(this), PreviousFalseImageValue.PreviousNameUsedInReference));
            }
            if (PreviousInfoBalloonImageValue != null && PropertyIsUserVisible(InfoBalloonImagePropertyDescriptor)) {
                DebugExtensions.MustNotBeSet(InfoBalloonImage);
                addMessage(new VerifyMessage(this, InfoBalloonImagePropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, InfoBalloonImagePropertyDescriptor.GetDisplayName(this), PreviousInfoBalloonImageValue.PreviousNameUsedInReference));
            }
        }
        
        #region Model Defaults

		/// <summary>
		/// Default grid type, which matches the Fixed default stated on UseGrid.
		/// </summary>
		public global::BridaNia.Model.Implementation.Enumerations.GridType UseGridDefaultValue
		{
		    get
		    {
			    return BridaNia.Model.Implementation.Enumerations.GridType.Fixed;
		    }
		}

		/// <summary>
		/// Default number of grid columns, which matches the 12 stated on GridColumns.
		/// </summary>
		public int GridColumnsDefaultValue
		{
		    get
		    {
			    return 12;
		    }
		}

		/// <summary>
		/// Default column width in px, which matches the 60 stated on ColumnWidth.
		/// </summary>
		public int ColumnWidthDefaultValue
		{
		    get
		    {
			    return 60;
		    }
		}

		/// <summary>
		/// Default gutter width in px, which matches the 20 stated on GutterWidth.
		/// </summary>
		public int GutterWidthDefaultValue
		{
		    get
		    {
			    return 20;
		    }
		}

		/// <summary>
		/// Default gutter percentage, which matches the 30 stated on GutterPercentage.
		/// </summary>
		public int GutterPercentageDefaultValue
		{
		    get
		    {
			    return 30;
		    }
		}

		#endregion
        #endregion

    }
}
