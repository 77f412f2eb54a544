/*
 * Holds the Name and Style properties of single-record rows. Each setter first normalizes its
 * value, then, under the write lock, records an undo field change, stores the value and raises a
 * property update. Renames made as property edits resolve name clashes first and may notify
 * listeners before the name changes. The row's property list and lookup add both descriptors to
 * the base ones.
 */
using System;
using System.Linq;
using C5;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.MetaModel;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using WidgetInterfaces = ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.Enumerations;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
public static partial class WebWidgets
{
	public abstract partial class AbstractSingleRecordRow : AbstractRow, WidgetInterfaces.IAbstractSingleRecordRow
	{
		private string _name;
		/// <summary>
		/// Per-instance cache of the base properties plus Name and Style.
		/// </summary>
		private IEnumerable<PropertyDescriptor> properties;
		private void SetName(string value, SetReason reason)
		{
			// Input is passed through FixEmptyStringAndRemoveNewLines before the clash check and
			// the comparison.
			value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

			if (reason == SetReason.PropertyChanged)
			{
				// Only property edits are passed through NameClash, which may replace the
				// requested name; other reasons keep the value as given.
				value = NameClash(this, value);
			}

			if (_name != value)
			{
				EnterWriteLock();
				try
				{
					// The before-change callback gets the old and new names and the reason. It is
					// skipped when the owning eSpace sets SkipOnBeforeNameChange.
					if (!OwnerESpace.SkipOnBeforeNameChange)
					{
						CallOnBeforeNameChange(Name, value, reason);
					}
					
					Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
					_name = value;
					OnPropertyUpdate(NamePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		private string _style;

		private void SetStyle(string value, SetReason reason)
		{
			value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

			// An unchanged style returns early, so no undo entry or update event is recorded.
			if (_style != value)
			{
				EnterWriteLock();
				try
				{
					Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
					_style = value;
					OnPropertyUpdate(StylePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// There is no setter; renames go through SetName so that clash handling and callbacks run.
		/// </summary>
		public override sealed string Name
		{
			get { return _name; }
		}

		public void SetName(string value)
		{
			SetName(value, SetReason.PropertyChanged);
		}

	    public string Style
	    {
	        get { return _style; }
	        set { SetStyle(value, SetReason.PropertyChanged); }
	    }

	    public override global::System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties
		{
			get
			{
				if (properties == null)
				{
					// Built once per instance in the order: base properties, Name, Style.
					properties =
						base.Properties.Concat(NamePropertyDescriptor, StylePropertyDescriptor).ToArray();
				}

				return properties;
			}
		}

		public override PropertyDescriptor GetPropertyByName(string name)
		{
			if (name == NamePropertyDescriptor.Name)
			{
				return NamePropertyDescriptor;
			}

			if (name == StylePropertyDescriptor.Name)
			{
				return StylePropertyDescriptor;
			}

			return base.GetPropertyByName(name);
		}

		#region Validation

		protected override void ValidateProperties(Action<VerifyMessage> addMessage)
		{
			base.ValidateProperties(addMessage);

			// Style is the only property this class validates itself.
			StylePropertyDescriptor.Validate(this, addMessage);
		}

		#endregion //Validation
	}
}
}
