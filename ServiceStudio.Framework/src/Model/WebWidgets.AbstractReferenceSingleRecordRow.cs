namespace ServiceStudio.Model
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Diagnostics;

	using Serialization;
	using Newtonsoft.Json.Linq;
	using BridaNia.RuntimeCommon;

	using ServiceStudio.Common;
	using ServiceStudio.UserSettings;
	using ServiceStudio.Undo;
	using ServiceStudio.Merge;
	using ServiceStudio.Import;
	using ServiceStudio.Telemetry;

	using BridaNia.MetaModel;
	using BridaNia.MetaModel.Enumerations;
	using BridaNia.MetaModel.ModelFeatures;
	using BridaNia.Model.UI;
	using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
	using ServiceStudio.Model.Interfaces;
	using ServiceStudio.PluginAPI.Model;
	using ServiceStudio.PluginAPI.Commands;

	using System.Linq.Expressions;
	using BridaNia.Model.Implementation;
	using ServiceStudio.Model.PropertyDescriptors;
	using static BridaNia.Model.Enumerations.CultureExtensions;

	public static partial class WebWidgets
	{
        /// <summary>
        /// Single record rows
        /// </summary>
        /// <remarks>Generated class, code inside regions will be preserved.</remarks>
        public abstract partial class AbstractReferenceSingleRecordRow : AbstractReferenceRow, IWidgetSignature, IAbstractSingleRecordRow, ILegacyWidgetWithFormatting
		{
			private string _style;
			private static readonly Func<AbstractReferenceSingleRecordRow, string> _styleGetter;
			private static readonly Action<AbstractReferenceSingleRecordRow, string> _styleSetter;
			public static readonly PropertyMetadata StylePropertyMetadata;
			public static readonly StylePropertyDescriptor<AbstractReferenceSingleRecordRow> StylePropertyDescriptor;
			private IEnumerable<PropertyDescriptor> properties;

			#region Declaration

			IEnumerable<global::BridaNia.Model.ITextResource> IWidgetSignature.TextResources
			{
				// With no text resources, an empty sequence is returned rather than null.
				get { return TextResources?.Resources ?? Enumerable.Empty<global::BridaNia.Model.ITextResource>(); }
			}

			void IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
			{ CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); }
			void IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
			{ CreateOrUpdateTranslationBehavior(id, behavior); }

			public override sealed AbstractReferenceRowKind AbstractReferenceRowKind
			{
				get { return this.AbstractReferenceSingleRecordRowKind; }
			}

			#endregion
			#region Initialization

			static AbstractReferenceSingleRecordRow()
			{
		
				// Style is described to the property system as a style property with no default
				// value.
				StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				_styleGetter = obj => (((AbstractReferenceSingleRecordRow)obj)._style);
				_styleSetter = (obj, val) => ((AbstractReferenceSingleRecordRow)obj)._style = val;
				StylePropertyDescriptor = new StylePropertyDescriptor<AbstractReferenceSingleRecordRow>(new PropertyDescriptorInfo(PropertyType.Style, "Style", "Style Classes", null, null, false, false, false, true, false, true, false, obj => null, null), o => StylePropertyMetadata, obj => obj.Style, (obj, val) => obj.Style = val);
			}

			/// <summary>
			/// This constructor is just for subclasses that need the object not to be in any
			/// persistence index yet. Not to be used by UI programmers.
			/// </summary>
			protected AbstractReferenceSingleRecordRow(AbstractObject parent)
				:base(parent)
			{
				EnterWriteLock();
				try
				{
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Don't use this constructor, unless it is for the Copy(ISSSerializable parent)
			/// and the same Constructor of the inherited class.
			/// Copy will use it to create a new object, without register it into persistence.
			/// </summary>
			protected AbstractReferenceSingleRecordRow(BridaNia.ObjectKeys.ObjectKey key):
				base(key)
			{}

			/// <summary>
			/// Don't use this constructor, unless it is for the Copy(ISSSerializable parent)
			/// and the same Constructor of the inherited class.
			/// Copy will use it to create a new object, without register it into persistence.
			/// </summary>
			protected internal AbstractReferenceSingleRecordRow(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key):
				base(parent, key)
			{
				EnterWriteLock();
				try
				{
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// This constructor is used by the undo system to restore the deleted instances.
			/// Just don't use it.
			/// </summary>
			protected AbstractReferenceSingleRecordRow(IUndoDeserializer reader)
				:
					base(reader)
			{
				// The undo reader must read Style in the same position Serialize writes it.
				reader.Read(out _style);
			}

			#endregion

			#region Common Methods

			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				// Style is written only when the writer asks for it, matching the read order in
				// the undo constructor.
				if (writer.ShouldSerialize(StylePropertyMetadata))
					writer.Write(_style);
			}

			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				_style = loader.GetString(StylePropertyMetadata);
			}

			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, StylePropertyMetadata))
					saver.AddAttribute(StylePropertyMetadata, _style);
			}

			#endregion

			#region Properties

				// SingleRecordRow properties

				#region Style

					private void SetStyle(String value, SetReason reason)
					{
						// The value is normalized first, so values that normalize the same count
						// as unchanged and create no undo entry.
						value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

						if (_style != value)
						{
							EnterWriteLock();
							try
							{
								// Register the timestamp change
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
					/// Custom style classes to define the appearance of the Row.
					/// </summary>
					public String Style
					{
						get { return _style; }
						set { SetStyle(value, SetReason.PropertyChanged); }
					}
				#endregion
			#endregion

			#region Property Descriptors

			public override IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					// The descriptor list is built once and cached, so descriptors added later are
					// not picked up.
					if (properties == null)
						properties = CollectionsExtensions.Concat<PropertyDescriptor>(base.Properties, new PropertyDescriptor[] { StylePropertyDescriptor }).ToArray();
					return properties;
				}
			}

			public override PropertyDescriptor GetPropertyByName(string name)
			{
				if (name == StylePropertyDescriptor.Name)
					return StylePropertyDescriptor;
				return base.GetPropertyByName(name);
			}

			protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
				// Style is validated after the base properties, so its messages come after theirs.
				StylePropertyDescriptor.Validate(this, addMessage);
			}

			#endregion

			#region HTML properties
			/// <summary>
			/// The CSS classes to render on the HTML.
			/// </summary>
			/// <remarks>Generated method, code inside regions will be preserved.</remarks>
			[DebuggerNonUserCode]
			public override sealed string[] CssClasses
			{
				[DebuggerNonUserCode]
				get { return this.Style.SafeSplit(' '); }
			}

			#endregion
			#region Merge process conflicts resolution

			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(StylePropertyMetadata))
					OnPropertyUpdate(StylePropertyMetadata);
			}

			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);

				// The matched foreign object is assumed to be a single record row, so the cast
				// fails otherwise.
				AbstractReferenceSingleRecordRow referenceSingleRecordRow = (AbstractReferenceSingleRecordRow)Match.ForeignObject;
				if (Match.SkipProperty(StylePropertyMetadata))
				{
					skippedProperties.Add(StylePropertyMetadata);
				}
				else
				{
					// Merging goes through SetStyle, so the merged value is normalized and
					// recorded for undo.
					SetStyle(referenceSingleRecordRow.Style, SetReason.Merge);
				}
			}

			#endregion
			#region Non Generated Code

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				if (wasSet(StylePropertyMetadata))
				{
					// A changed style alters the rendered row, so both its preview and those of
					// objects that refer to it are refreshed.
					this.IncreasePreviewGeneration(ContentObjectChangeType.Self);
					this.IncreaseReferersPreviewGeneration();
				}
			}
			#endregion
		}
    }
}
