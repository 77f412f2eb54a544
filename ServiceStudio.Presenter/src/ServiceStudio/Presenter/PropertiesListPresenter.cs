/*
 * Turns a list of Property objects into ViewProperty rows for a properties-list view and turns the
 * view's callbacks back into model writes or outgoing events. A dictionary maps generated row ids
 * to properties, and every callback from the view resolves its id through it. Assigning Properties
 * first applies any deferred edit, then rebuilds the dictionary and rows through AddToView and
 * AdaptProperty, then redraws. Edits reach PropertiesListView_PropertyValueChanged; deferred ones
 * wait in pendingValue until the list is replaced or cleared. Two flags, updatingView and
 * updatingProperty, suppress redraws during a value write and separate programmatic selection from
 * user selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Common;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.CompoundDataTypes;
using ServiceStudio.Presenter.PropertyExtenders;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using ServiceStudio.View;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ViewPredefinedValue = ServiceStudio.View.PredefinedValue;

namespace ServiceStudio.Presenter
{
	public class PropertiesListPresenter : AbstractEditorPresenter, IPropertyEditorPresenter
	{
		#region Properties

		/// <summary>
		/// Character cap for Pattern and Query values shown in a row; TransformValue applies it to
		/// the first line only.
		/// </summary>
		private const int MAX_PROPERTY_LIST_VALUE_LENGHT = 1000;

		// every property is a row of the presenter. Key is the generated propertyId
		private IDictionary<string, Property> propertyDictionary = new Dictionary<string, Property>();
		/// <summary>
		/// Reported to the view through PropertiesListView_GetPropertiesResizeInfo; fixed at
		/// construction.
		/// </summary>
		private readonly bool isResizeEnabled;
		/// <summary>
		/// True while the SelectedProperty setter pushes a selection to the view, so
		/// SelectionChanged raised meanwhile does not fire SelectedPropertyChangedChangedByUser;
		/// the setter also asserts it is false on entry to catch re-entry.
		/// </summary>
		private bool updatingProperty;
		private readonly IPropertiesListView view;
		/// <summary>
		/// True while SetInternalPropertyValue writes to the model; RefreshView returns early while
		/// it is set unless forced.
		/// </summary>
		private bool updatingView;
		/// <summary>
		/// Last list fetched for a dropdown, categories included; Shown, Picked and value matching
		/// all read this list, so they refer to the most recent request.
		/// </summary>
		private IList<PropertyDescriptor.PredefinedValue> predefinedValues = new List<PropertyDescriptor.PredefinedValue>();
		/// <summary>
		/// Rows handed to the view by PropertiesListView_GetPropertiesInfo, built in the same pass
		/// as propertyDictionary.
		/// </summary>
		private IList<ViewProperty> viewProperties = new List<ViewProperty>();

	    /// <summary>
	    /// Id and text of the latest deferred edit; a newer deferred edit overwrites it and
	    /// RefreshProperties applies and clears it.
	    /// </summary>
	    protected Pair<string, string> pendingValue;

		public event Action SelectedPropertyChanged;
	    public event Action SelectedPropertyChangedChangedByUser;
		public event Action<IProperty> PropertyDoubleClicked;
		public event Func<IProperty, IEnumerable<PropertyDescriptor.PredefinedValue>> PredefinedValuesRequested;
		public event Action<IProperty, IEnumerable<PropertyDescriptor.PredefinedValue>> PredefinedValuesShown;
		public event Action<IProperty, PropertyDescriptor.PredefinedValue, int, int> PredefinedValuePicked;
		public event Action<PropertiesWidths> PropertiesWidthsChanged;
		public event Func<PropertiesWidths> PropertiesWidthsRequested;

		/// <summary>
		/// Subscriptions go straight to the view's event, so handlers are attached to the view
		/// itself and not stored here.
		/// </summary>
		public override event Action ScrollPositionChanged
		{
			add
			{
				view.ScrollPositionChanged += value;
			}
			remove
			{
				view.ScrollPositionChanged -= value;
			}
		}

		public PropertyDescriptor LastChangedRealProperty { get; set; }

		public AbstractObject LastChangedPropertyRealPropertyOwner { get; set; }

		public Guid LastPropertyChangeCommandRepeatId { get; set; }

		/// <summary>
		/// Sent with every ViewPropertiesInfo, both full and clean.
		/// </summary>
		public bool SparseMode { get; private set; }

		public bool ForceReadOnlyMode { get; set; }

		/// <summary>
		/// Resolves the first selected row id back to a Property; null when nothing is selected or
		/// the id is not in the current dictionary.
		/// </summary>
		public IProperty SelectedProperty
		{
			get
			{
				var selectedObject = view.SelectedObjects.FirstOrDefault();
				if (selectedObject == null)
				{
					return null;
				}

				return GetPropertyById(selectedObject);
			}
            // The value may come from an earlier list, so it is matched against the current
            // properties rather than used directly; a null value or no match clears the view's
            // selection.
            set
            {
                DebugExtensions.MustBeFalse(updatingProperty);
                updatingProperty = true;
                Property oldProperty = null;
                try
                {
                    if (value != null)
                    {
                        // The cast requires the value to be a Property, not just any IProperty.
                        var prop = (Property)value;
                        // The PropertyDescriptor can be null, assuming the Name if the only
                        // distinguising factor, it it is not the case the Name is used as the default case
                        oldProperty = prop.PropertyDescriptor == null
                            ? properties.FirstOrDefault(p => p.PropertyDescriptor == null && p.DisplayName == prop.DisplayName)
                            : properties.FirstOrDefault(p => p.PropertyDescriptor != null
                                    && p.PropertyDescriptor.Equals(prop.PropertyDescriptor)
                                    && (p.PropertyOwner == prop.PropertyOwner || p.PropertyOwner == prop.PropertyOwner.MatchedWith));
                    }
                }
                finally
                {
                    // Runs in finally, so even if matching throws the view still gets a (cleared)
                    // selection and updatingProperty is reset.
                    try
                    {
                        var newSelectedObject = oldProperty == null ? null : GetPropertyId(oldProperty);
                        view.SelectedObjects = newSelectedObject.ToEnumerable().ToArray();
                        view.RefreshSelectedProperty();
                    }
                    finally
                    {
                        updatingProperty = false;
                    }
				}
			}
		}

		/// <summary>
		/// The getter returns a fresh array snapshot of the dictionary values on every access.
		/// </summary>
		Property[] IPropertyEditorPresenter.Properties
		{
			get
			{
				return properties;
			}
			set
			{
				// The pending edit's id belongs to the current dictionary, so it must be applied
				// before the dictionary is replaced below.
				RefreshProperties();

				// A list swap during a value write is normally not redrawn; it is forced only when
				// the view had no rows and the new list has some, e.g. 0 old rows and 3 new rows
				// while updatingView gives forceRefresh true.
				var forceRefresh = updatingView && !viewProperties.Any() && value != null && value.Any();

                propertyDictionary = new Dictionary<string, Property>();
                viewProperties = new List<ViewProperty>();
                if (value != null)
                {
					// AddToView receives each property with its position, and the position becomes
					// part of the row id.
					value.Apply(AddToView);
				}

				RefreshView(forceRefresh);
			}
		}

		public override TextSelection TextSelection
		{
			get
			{
				// Converts the view's column range to start and length, e.g. columns 3 to 8 become
				// start 3, length 5.
				var textSelection = view.TextSelection;

				return new TextSelection(textSelection.ColumnStart, textSelection.ColumnEnd - textSelection.ColumnStart);
			}
		    // Ignores null; otherwise requires a selected property, writes the range to the view
		    // only when it differs, and always focuses the selected row.
		    set
		    {
		        if (value == null) return;
		        var property = SelectedProperty;
		        DebugExtensions.MustBeSet(property);
		        var selectionStart = value.SelectionStart;
		        var selectionEnd = value.SelectionStart + value.SelectionLength;
		        if (view.TextSelection.ColumnStart != selectionStart || view.TextSelection.ColumnEnd != selectionEnd)
		        {
		            // Row and line coordinates are fixed at 0; only the column range is carried
		            // over, e.g. start 3 length 5 becomes columns 3 to 8.
		            view.TextSelection = new View.TextSelection(0, 0, selectionStart, selectionEnd);
		            view.RefreshTextSelection();
		        }
		        view.FocusSelectedProperty();
		    }
		}

		public override double HorizontalScrollPosition
		{
			get { return view.HorizontalScrollPosition; }
			set
			{
				var oldScrollPosition = view.HorizontalScrollPosition;
				var newScrollPosition = value;
				// An unchanged position skips the view refresh.
				if (oldScrollPosition != newScrollPosition)
				{
					view.HorizontalScrollPosition = value;
					view.RefreshScrollPosition();
				}
			}
		}

		public override double VerticalScrollPosition
		{
			get { return view.VerticalScrollPosition; }
			set
			{
				var oldScrollPosition = view.VerticalScrollPosition;
				var newScrollPosition = value;
				// An unchanged position skips the view refresh.
				if (oldScrollPosition != newScrollPosition)
				{
					view.VerticalScrollPosition = value;
					view.RefreshScrollPosition();
				}
			}
		}

		public override bool ReadOnlyMode
		{
			// Rows read this in AdaptProperty, so changing ForceReadOnlyMode affects only rows
			// built afterwards.
			get { return ForceReadOnlyMode || base.ReadOnlyMode; }
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Every view callback is wired before view.Load, so any callback the view makes while
		/// loading already has a handler.
		/// </summary>
		public PropertiesListPresenter(string id, IPresenter parentPresenter, MergeContext mergeContext, IPropertiesListView view, bool isResizeEnabled = false) :
			base(id, parentPresenter, mergeContext, view)
		{
			this.view = view;
			this.isResizeEnabled = isResizeEnabled;

			view.GetPropertiesInfo += PropertiesListView_GetPropertiesInfo;
			view.GetPropertiesResizeInfo += PropertiesListView_GetPropertiesResizeInfo;
			view.GetCleanPropertiesInfo += PropertiesListView_GetCleanPropertiesInfo;
			view.ExternalEditorClicked += PropertiesListView_ExternalEditorClicked;
			view.PropertyActionClicked += PropertiesListView_PropertyActionClicked;
			view.DoubleClicked += PropertiesListView_DoubleClicked;
			view.PredefinedValuesRequested += PropertiesListView_PredefinedValuesRequested;
			view.PredefinedValuesShown += PropertiesListView_PredefinedValuesShown;
			view.PredefinedValuePicked += PropertiesListView_PredefinedValuePicked;
			view.SelectionChanged += PropertiesListView_SelectionChanged;
			view.PropertyValueChanged += PropertiesListView_PropertyValueChanged;
			view.TooltipRequested += PropertiesListView_TooltipRequested;
			view.PropertiesWidthsChanged += PropertiesListView_ColumnWidthsChanged;

			view.Load();
		}

		#endregion

		#region Protected methods

		protected override void ActivateView()
		{
			// Re-sends the current selection to the view when it becomes active.
			view.RefreshSelectedProperty();
		}

		#endregion

		#region Public methods

		public IProperty GetProperty(AbstractObject obj, PropertyDescriptor propDesc)
		{
			// Matches the owner by reference and the descriptor by Equals; null when no row
			// matches.
			var property = properties?.FirstOrDefault(prop => prop.PropertyOwner == obj && prop.PropertyDescriptor != null && prop.PropertyDescriptor.Equals(propDesc));
			return property;
		}

		public bool IsPropertyLoaded(IProperty property)
		{
            if (properties == null)
            {
                return false;
            }
            
            // Uses reference identity, unlike the looser matching in the SelectedProperty setter,
            // so an equal Property from an earlier list counts as not loaded.
            return properties.Any(p => ReferenceEquals(property, p));
		}

		public void EnsurePropertyIsVisible(IProperty property)
		{
			// The id comes from a linear search of the dictionary and is null when the property is
			// not present.
			var propertyId = GetPropertyId(property);
			view.EnsurePropertyIsVisible(propertyId);
		}

		public void Clear()
		{
			// Applies any deferred edit before the rows it refers to are dropped.
			RefreshProperties();
			propertyDictionary.Clear();
			viewProperties = new ViewProperty[0];

            view.Clear();
		}

		#endregion

		#region Private Methods

        /// <summary>
        /// Builds a new array from the dictionary values on each access, so callers iterate a
        /// snapshot.
        /// </summary>
        private Property[] properties => propertyDictionary.Values.ToArray();

	    private ViewPropertiesInfo PropertiesListView_GetPropertiesInfo()
		{
			return new ViewPropertiesInfo { properties = viewProperties.ToArray(), sparseMode = SparseMode };
		}

		private PropertiesResizeInfo PropertiesListView_GetPropertiesResizeInfo()
		{
			var widthsCallback = PropertiesWidthsRequested;
			// Without a subscriber the view gets default widths.
			var widths = widthsCallback == null ? default(PropertiesWidths) : widthsCallback();
			return new PropertiesResizeInfo { enabled = isResizeEnabled, widths = widths };
		}


		private ViewPropertiesInfo PropertiesListView_GetCleanPropertiesInfo()
		{
			// Same shape as the full info but with no rows.
			return new ViewPropertiesInfo { properties = new ViewProperty[0], sparseMode = SparseMode };
		}

		private void PropertiesListView_ExternalEditorClicked(string propertyId)
		{
			RaiseDoubleClicked(propertyId);
		}

		private void PropertiesListView_PropertyActionClicked(string propertyId)
		{
			var property = GetPropertyById(propertyId);
			if (property == null)
			{
				return;
			}
            
            // Only a ToolbarPropertyAction with a non-null Action runs; AdaptProperty uses the
            // same test to decide whether a button is drawn.
            var propertyAction = property.PropertyAction as ToolbarPropertyAction;
            if (propertyAction?.Action != null)
            {
                propertyAction.Action(GetPresenterContext());
            }
		}

		private void PropertiesListView_DoubleClicked(string propertyId)
		{
			RaiseDoubleClicked(propertyId);
		}

		private ViewPredefinedValue[] PropertiesListView_PredefinedValuesRequested(string propertyId)
		{
			var property = GetPropertyById(propertyId);
			// An unknown id or no subscriber yields an empty list, which also replaces the cached
			// predefinedValues.
			var predefinedValues = property == null ? null : PredefinedValuesRequested?.Invoke(property);

            this.predefinedValues = predefinedValues != null ? predefinedValues.ToList() : new List<PropertyDescriptor.PredefinedValue>();
            // The view receives every entry, categories included, converted by
            // TransformPredefinedValue.
            return this.predefinedValues.Select(TransformPredefinedValue).ToArray();
		}

		private void PropertiesListView_PredefinedValuesShown(string propertyId)
		{
			var property = GetPropertyById(propertyId);
			if (property == null)
			{
				return;
			}

			// Subscribers receive only non-category entries of the cached list.
			PredefinedValuesShown?.Invoke(property, predefinedValues.Where(val => !val.IsCategory));
		}

		private void PropertiesListView_PredefinedValuePicked(string propertyId, ViewPredefinedValue predefinedValue, double index)
		{
			var property = GetPropertyById(propertyId);
			if (property == null)
			{
				return;
			}

			// The view's index counts non-category entries only, e.g. for [CatA, x, y, CatB, z]
			// index 2 picks z with count 3; an out-of-range index passes null.
			var valuesWithoutCategories = predefinedValues.Where(val => !val.IsCategory);
			PredefinedValuePicked?.Invoke(property, valuesWithoutCategories.ElementAtOrDefault((int)index), valuesWithoutCategories.Count(), (int)index);
		}


		/// <summary>
		/// SelectedPropertyChanged fires for every selection change, while the by-user event is
		/// skipped during the SelectedProperty setter.
		/// </summary>
		private void PropertiesListView_SelectionChanged(string[] obj)
		{
			if (!updatingProperty)
			{
				SelectedPropertyChangedChangedByUser?.Invoke();
			}

		    SelectedPropertyChanged?.Invoke();
		}

		private PropertyDescriptor.PredefinedValue GetPropertyIdPredefinedValue(string propertyId)
		{
			// The argument is compared with StringRepresentation of non-category entries;
			// SetInternalPropertyValue passes the edited value text here.
			return predefinedValues.FirstOrDefault(value => !value.IsCategory && value.StringRepresentation == propertyId);
		}
        
        private void PropertiesListView_PropertyValueChanged(string propertyId, string propertyValue, bool deferred)
        {
            // A deferred edit only records the id and text and returns without touching the model.
            if (deferred)
            {
                // Keep the new value until the pending changes are applied
                pendingValue = new Pair<string, string>(propertyId, propertyValue);
                return;
            }

			var property = GetPropertyById(propertyId);
			// Unknown or read-only rows are ignored and pendingValue is left as it was.
			if (property == null || property.IsReadOnly)
			{
				return;
			}

			// An immediate edit supersedes any deferred one.
			pendingValue = null;

            try
            {
                // Redraw requests reaching RefreshView during the write are skipped; only this row
                // is refreshed afterwards through view.RefreshProperties.
                updatingView = true;
                SetInternalPropertyValue(property, propertyValue);
            }
            finally
            {
                updatingView = false;
            }

            view.RefreshProperties(propertyId, propertyValue);
        }

        private void PropertiesListView_ColumnWidthsChanged(PropertiesWidths widths)
        {
            PropertiesWidthsChanged?.Invoke(widths);
        }
        
        protected override void InnerRefreshView()
		{
			RefreshView();
		}
        
        /// <summary>
        /// Checks in order: a predefined-value match, inline editing, a text lookup among
        /// predefined values, then the Boolean parse, then the raw string.
        /// </summary>
        private void SetInternalPropertyValue(Property property, string newValue)
        {
            if (property.HasPredefinedValues)
            {
                var propertyIdPredefinedValue = GetPropertyIdPredefinedValue(newValue);
                if (propertyIdPredefinedValue != null)
                {
                    // A match with a null Object and no RealPropertyOwner stores the raw text
                    // rather than null.
                    if (propertyIdPredefinedValue.Object != null || property.RealPropertyOwner != null)
                    {
                        property.Value = propertyIdPredefinedValue.Object;
                    }
                    else
                    {
                        property.Value = newValue;
                    }

                    return;
                }

                // With inline editing, text that matches no predefined value is kept as typed.
                if (property.HasInlineEditing)
                {
                    property.Value = newValue;
                    return;
                }
                
                //If it the predefinedvalue are not available, we will have to have to set the proper type as value from the string obtained from the inline combo
                SetInternalPredefinedValue(newValue, property);

                return;
            }

            if (IsBooleanType(property))
            {
                // Conflicts force true; otherwise bool.Parse reads the "True"/"False" text written
                // by AdaptProperty and throws on any other text.
                property.Value = property.HasConflicts || bool.Parse(newValue);
                return;
            }
            
            property.Value = newValue;
        }

        /// <summary>
        /// Empty text or no case-insensitive match leaves the property unchanged.
        /// </summary>
        private void SetInternalPredefinedValue(string value, Property property)
        {
            if (value.IsEmpty())
            {
                return;
            }
            
            var declaredValue = GetInlinePropertyDescriptor(value); 
            if (declaredValue == null)
            {
                return;
            }
               
            property.Value = declaredValue.Object;
        }

	    private PropertyDescriptor.PredefinedValue GetInlinePropertyDescriptor(string value)
	    {
		    if (value == null)
			    return null;

		    // Only the input is trimmed, e.g. " Yes " matches an entry shown as "yes" but not one
		    // shown as " yes".
		    string formatedString = value.Trim();

            return predefinedValues.FirstOrDefault(it => it.StringRepresentation.EqualsIgnoreCase(formatedString));
        }

        private void RaiseDoubleClicked(string propertyId)
		{
			var property = GetPropertyById(propertyId);
			if (property == null)
			{
				return;
			}

			PropertyDoubleClicked?.Invoke(property);
		}

		private Property GetPropertyById(string propertyId)
		{
            // Returns null for an id not in the current dictionary.
            propertyDictionary.TryGetValue(propertyId, out var result);
            return result;
		}

		private string GetPropertyId(IProperty propertyId)
		{
            // Linear search by Equals; the Key of the default pair is null when nothing matches.
            return propertyDictionary.FirstOrDefault(it => it.Value.Equals(propertyId)).Key;
		}

		private bool IsBooleanType(Property prop)
		{
			// A Boolean property with predefined values is handled as a dropdown, not as a
			// true/false value.
			return prop.PropertyType == PropertyType.Boolean && !prop.HasPredefinedValues;
		}

		private void RefreshView(bool force = false)
		{
			// force bypasses the updatingView guard.
			if (updatingView && !force)
			{
				return;
			}

		    view.RefreshView();
		}

		/// <summary>
		/// Applies a deferred edit as an immediate one; finally clears pendingValue even if
		/// applying throws, so a failing edit is not retried.
		/// </summary>
		private void RefreshProperties()
		{
            if (pendingValue == null)
            {
                return;
            }

            try
            {
                PropertiesListView_PropertyValueChanged(pendingValue.First, pendingValue.Second, false);
            }
            finally
            {
                pendingValue = null;
            }
		}

		private ViewTooltipData? PropertiesListView_TooltipRequested(string id)
		{
			var property = GetPropertyById(id);

			var propertyTooltip = property?.GetToolTip();

			if (string.IsNullOrEmpty(propertyTooltip))
			{
				return null;
			}

			// Text containing the "[m/]" marker is parsed into syntax blocks; any other non-empty
			// text becomes a single Text block, and empty text or an unknown id gives null.
			if (propertyTooltip.Contains("[m/]"))
			{
				var blocks = TooltipBuilder.ExtractSyntaxBlocksFromTooltip(propertyTooltip);
				return new ViewTooltipData
				{
					blocks = blocks
				};
			}

			return new ViewTooltipData
			{
				blocks = new []
				{
					new ViewTooltipBlock
					{
						type = ViewTooltipBlockType.Text,
						value = propertyTooltip
					}
				}
			};
		}

        /// <summary>
        /// Converts a toolbar action into the button data for a row, using the action owner to
        /// resolve its icon.
        /// </summary>
        private PropertyIcon AdaptPropertyAction(IPropertyAction action, AbstractObject actionOwner)
        {
            var icon = action.Icon.ConvertToViewIcon(actionOwner, view);
            return new PropertyIcon
            {
                icon = icon,
                tooltip = action.ToolTip,
                showOnHover = action.ShowIconOnlyOnHover,
                isAddOrExpandAction = action.IsAddOrExpandAction,
                showAddOrExpandOrRemoveActionOnHover = action.ShowAddOrExpandActionOnHover
            };
        }

        private ViewIcon GenerateViewIcon(Property prop)
        {
	        // Name and Type rows treat their value as icon bytes (null when it is not a byte[]),
	        // together with the owner's DefaultIcon.
	        if ((prop.PropertyType == PropertyType.Name || prop.PropertyType == PropertyType.Type) && prop.Value != null)
	        {
		        var binaryIcon = prop.Value as byte[];
		        var propertyOwner = prop.PropertyOwner;
		        var icon = new Icon(binaryIcon, propertyOwner.DefaultIcon);
		        // When the icon has binary data, it is stored in the view's binary store and
		        // referenced by path, tagged with the edited object's ViewGeneration.
		        if (icon.Binary != null)
		        {
			        view.SaveInBinaryStore(propertyOwner, icon);

			        return new ViewIcon
			        {
						source = view.GetBinaryPath(icon.Binary),
						options = new string[] { },
						iconGeneration = prop.ObjectInEdition.ViewGeneration.ToString(),
						overlay = ""
			        };
		        }

		        return icon.ConvertToViewIcon(propertyOwner, view);
	        }

	        // Later checks apply only when no earlier one returned: source icon, then summary
	        // icon, then the icon of a toolbar action that has no Action.
	        if (prop.HasSourceIcon)
		        return prop.SourceIcon.ConvertToViewIcon(prop.PropertyOwner, view);

	        if (prop.IsObjectSummaryProperty)
		        return prop.Icon.ConvertToViewIcon(prop.PropertyOwner, view);
			
			if (prop.PropertyAction is ToolbarPropertyAction toolbarPropertyAction
			    && toolbarPropertyAction.Action == null)
		        return toolbarPropertyAction.Icon.ConvertToViewIcon(prop.PropertyOwner, view);

			// There's no icon
			return new ViewIcon();
        }

        /// <summary>
        /// Name and Type rows of an anonymous structure use the property name as id; the rest use
        /// owner key plus position, e.g. key K at position 3 gives "K3". When two properties
        /// produce the same id, the dictionary keeps the later one.
        /// </summary>
        private string GeneratePropertyId(Property property, int position)
        {
            var propertyOwner = property.ObjectInEdition;
            if (propertyOwner.IsNameOrTypePropertyInAnonymousStructure(property.PropertyDescriptor))
            {
                return property.Name;
            }
            
            // Properties placed on the same position in two different objects could share the same id
            // Concatenating the key with the position prevents this glitch
            var id = propertyOwner.Key.ToString() + position;

            return id;
        }

        private void AddToView(Property property, int position)
        {
            var id = GeneratePropertyId(property, position);
            propertyDictionary[id] = property;
            viewProperties.Add(AdaptProperty(id, property));
        }

        private ViewProperty AdaptProperty(string id, Property prop)
        {
            propertyDictionary[id] = prop;

            // The row is read-only when the property or the presenter is read-only; icon,
            // descriptor type and syntax type are derived by the helpers below.
            var viewItem = new ViewProperty
            {
                id = id,
                displayName = prop.DisplayName,
                value = TransformValue(prop),
                type = TransformPropertyType(prop.PropertyType),
                group = prop.Group,
                hasPredefinedValues = prop.HasPredefinedValues,
                isAnnotation = prop.IsAnnotation,
                readOnly = prop.IsReadOnly || ReadOnlyMode,
                hasConflicts = prop.HasConflicts,
                placeholder = prop.WatermarkText,
                indentation = prop.Indentation,
                groupIndentation = prop.GroupIndentation,
                icon = GenerateViewIcon(prop),
                customIndent = prop.CustomIndent,
                hideLabel = prop.HideLabel,
                hasInlineEditing = prop.HasInlineEditing,
                allowsEdition = prop.AllowsEdition,
                externalEditor = prop.ExternalEditor,
                descriptorType = GetDescriptorType(prop),
                syntaxHighlightingType = TransformSyntaxHighlightingType(prop.PropertyTypeForSyntax.GetSyntaxHighlightingType()),
                hasWarnings = prop.HasWarnings,
                hasErrors = prop.HasErrors,
                decorations = prop.Decoration.ToView(),
            };
            
            // Boolean rows carry the value's ToString text, e.g. "True", which
            // SetInternalPropertyValue parses back with bool.Parse.
            if (IsBooleanType(prop))
            {
                viewItem.value = prop.Value.ToString();
            }
            
            // Adapting necessary info to render button
            if (prop.PropertyAction is ToolbarPropertyAction toolbarPropertyAction &&
                toolbarPropertyAction.Action != null)
            {
                viewItem.actionIcon = AdaptPropertyAction(prop.PropertyAction, prop.PropertyOwner);
            }
            
            return viewItem; 
        }

        private ViewPredefinedValue TransformPredefinedValue(PropertyDescriptor.PredefinedValue value)
        {
            // The value field is the Object's hash code as text (null for a null Object), and
            // optionValue is set only when the Object is a string.
            return new ViewPredefinedValue
            {
				label = value.StringRepresentation,
				value = value.Object?.GetHashCode().ToString(),
				isCategory = value.IsCategory,
				isRealValue = value.IsRealValue,
                icon = value.Icon.ConvertToViewIcon(value, view),
                optionValue = value.Object as string
            };
        }

        private static ViewPropertyType TransformPropertyType(PropertyType type)
        {
            switch (type)
            {
                // Boolean and Toggle share one view type; any type not listed maps to General.
                case PropertyType.Boolean:
                case PropertyType.Toggle:
                    return ViewPropertyType.Boolean;
                case PropertyType.Type:
                    return ViewPropertyType.Type;
                case PropertyType.Name:
                    return ViewPropertyType.Name;
                case PropertyType.Expression:
                    return ViewPropertyType.Expression;
                case PropertyType.Text:
                    return ViewPropertyType.Text;
                case PropertyType.SpecialPropertyExpression:
                    return ViewPropertyType.SpecialExpression;
                case PropertyType.Integer:
                    return ViewPropertyType.Numeric;
                case PropertyType.Dependency:
                    return ViewPropertyType.Dependency;
                default:
                    return ViewPropertyType.General;
            }
        }
        
        private DescriptorType GetDescriptorType(Property prop)
        {
            // Descriptor subtypes are checked first; only the default case looks at the summary
            // flag, and it does so before the Info descriptor test.
            switch (prop.PropertyDescriptor)
            {
                case CustomActionPropertyDescriptor _:
                    return DescriptorType.ExecutionItem;
                case SelfPropertyDescriptor _:
                    return DescriptorType.Argument;
                case AssignmentWrapperPropertyDescriptor _:
                    return DescriptorType.Assignment;
                case ExtendedPropertyWrapperPropertyDescriptor<AbstractExpression> _:
                    return DescriptorType.EditableExpression;
                case NewArgumentPropertyDescriptor _:
                    return DescriptorType.Placeholder;
                default:
                    if (prop.IsObjectSummaryProperty)
                    {
                        return DescriptorType.ExtendedExpression;
                    }
                    if (prop.PropertyDescriptor is InfoPropertyDescriptor)
                    {
                        return DescriptorType.Info;
                    }
                    return DescriptorType.Generic;
            }
        }

        private ViewSyntaxHighlightingType TransformSyntaxHighlightingType(SyntaxHighlightingType type)
        {
            switch (type)
            {
                case SyntaxHighlightingType.Expression:
                    return ViewSyntaxHighlightingType.Expression;
                // Date-time and number masks both map to Pattern.
                case SyntaxHighlightingType.DateTimeMask:
                case SyntaxHighlightingType.NumberMask:
                    return ViewSyntaxHighlightingType.Pattern;
                case SyntaxHighlightingType.Query:
                    return ViewSyntaxHighlightingType.Query;
                case SyntaxHighlightingType.HTML:
                    return ViewSyntaxHighlightingType.HTML;
                default:
                    return ViewSyntaxHighlightingType.None;
            }
        }

        /// <summary>
        /// Empty or null text becomes an empty string; when GetShouldTransformValue holds, only the
        /// first line is kept.
        /// </summary>
        private string TransformValue(Property prop)
		{
            var value = prop.ValueStringRepresentation;

            if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}

			if (GetShouldTransformValue(prop))
			{
                //Getting the first line
                var  index = value.IndexOfAny(new[] { '\r', '\n' });
				// A single-line value is cut to the cap, e.g. 1500 characters become 1000.
				if (index == -1)
				{
					value = value.Left(MAX_PROPERTY_LIST_VALUE_LENGHT);
				}
				else
				{
					// With more lines, e.g. "abc\ndef", the first line "abc" is kept and
					// Environment.NewLine is appended to show that more text follows.
					value = value.Left(Math.Min(index, MAX_PROPERTY_LIST_VALUE_LENGHT));
					value += Environment.NewLine;
				}
            }

            return value;
		}

		private bool GetShouldTransformValue(Property prop)
        {
            // Only Pattern and Query syntax counts as multi-line, using the same mapping as the
            // row's syntax type.
            var isMultipleLine = TransformSyntaxHighlightingType(prop.PropertyTypeForSyntax.GetSyntaxHighlightingType()).IsOneOf(ViewSyntaxHighlightingType.Pattern, ViewSyntaxHighlightingType.Query);
            if (!isMultipleLine)
            {
                return false;
            }

            // Editable inline rows keep their full text; only read-only rows or rows without
            // inline editing are shortened.
            return prop.IsReadOnly || !prop.HasInlineEditing;
        }

		#endregion
	}
}
