/*
 * Lets the combo box widget serve its external model interfaces by delegating to its own
 * properties, and defines the private setters that change its fields. Each setter returns at once
 * when the value is unchanged. Otherwise it takes the object's write lock, records the change
 * through Operations.CreateChangeField before assigning, raises OnPropertyUpdate, and releases the
 * lock in a finally block. SetSourceAttributeParent also keeps referer links on the old and new
 * attributes in step, and it keeps the lost reference as a PreviousValue. That PreviousValue's
 * setter registers it with the owning eSpace as a named reference.
 */
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Verify.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using System.IO;
using Newtonsoft.Json;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.UI;
using ServiceStudio.Model.API;
using ServiceStudio.Model.HtmlModel;
using BridaNia.Model.Data;
using ServiceStudio.DragDrop;
using BridaNia.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors.Builtin;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		/// <summary>
		/// Combobox Widget
		/// </summary>
		public sealed partial class ComboBox : AbstractTopLevelWidgetWithParentEditRecordAndValidation, BridaNia.Model.UI.IWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IComboBoxWidget, IReferer, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IComboBox, ServiceStudio.PluginAPI.Model.UI.Legacy.IComboBox, IWidgetWithReplaceableDataDescriptor
		{
			#region BridaNia.Model.UI.IWidget
			/// <summary>
			/// Each read builds a new sequence wrapper over the Metadata collection, casting each
			/// AbstractMetadata to IMetadata.
			/// </summary>
			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata =>
				new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, (AbstractMetadata c) => c);

			T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
			{
				return ModelFactory.Create<T>(this, null, name, managedBy);
			}
			#endregion BridaNia.Model.UI.IWidget

			#region BridaNia.Model.UI.IWidgetSignature
			/// <summary>
			/// A null TextResources container yields an empty sequence instead of null.
			/// </summary>
			IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources =>
				(this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>());

			void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
			{
				// The interface's culture enumeration is converted to a CultureInfo before
				// delegating.
				this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
			}

			void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
			{
				this.CreateOrUpdateTranslationBehavior(id, behavior);
			}
			#endregion BridaNia.Model.UI.IWidgetSignature

			#region BridaNia.Model.UI.Web.Widgets.IComboBoxWidget
			/// <summary>
			/// The interface's IsMandatory maps to this widget's Mandatory expression.
			/// </summary>
			BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IComboBoxWidget.IsMandatory =>
				this.Mandatory;

			void BridaNia.Model.UI.Web.Widgets.IComboBoxWidget.SetIsMandatory(string value)
			{
				this.SetMandatory(value);
			}

			BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IComboBoxWidget.Variable =>
				this.Variable;

			void BridaNia.Model.UI.Web.Widgets.IComboBoxWidget.SetVariable(string value)
			{
				this.SetVariable(value);
			}

			BridaNia.Model.Data.IServerEntitySignature BridaNia.Model.UI.Web.Widgets.IComboBoxWidget.SourceEntity
			{
				// The entity is derived from the record that owns SourceAttributeParent. The
				// setter stores the entity's SingletonAnonymousStructureField, so SourceEntity and
				// SourceAttributeParent are two views of the same field.
				get => (BridaNia.Model.Data.IServerEntitySignature)this.SourceAttributeParent.ParentRecord;
				// Throws InvalidCastException unless the value is an AbstractEntity.
				set => this.SourceAttributeParent = ((AbstractEntity)value).SingletonAnonymousStructureField;
			}

			BridaNia.Model.Data.IEntityAttributeSignature BridaNia.Model.UI.Web.Widgets.IComboBoxWidget.SourceAttribute
			{
				get => (BridaNia.Model.Data.IEntityAttributeSignature)this.SourceAttribute;
				set => this.SourceAttribute = (AbstractAttribute)value;
			}
			#endregion BridaNia.Model.UI.Web.Widgets.IComboBoxWidget

			partial void AfterDeserialize();
			public sealed override AbstractTopLevelWidgetWithParentEditRecordAndValidationKind AbstractTopLevelWidgetWithParentEditRecordAndValidationKind => AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<Kind>.Instance;

			private void SetName(String value, SetReason reason)
			{
				// Names are normalized first. Only user input goes through NameClash renaming,
				// while other reasons keep the given name.
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (reason == SetReason.UserInput)
				{
					value = AbstractObject.NameClash((AbstractObject)this, value);
				}
				if (this._name != value)
				{
					this.EnterWriteLock();
					try
					{
						// Before-change handlers get the old Name and the new value while the
						// field is still unchanged, unless the owning eSpace has set
						// SkipOnBeforeNameChange.
						if (!this.OwnerESpace.SkipOnBeforeNameChange)
							CallOnBeforeNameChange(Name, value, reason);

						// Called before the assignment, so it runs while the field still holds the
						// old value.
						Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
						this._name = value;
						OnPropertyUpdate(NamePropertyMetadata);
					}
					finally
					{
						this.ExitWriteLock();
					}
				}
			}
			private void SetVariable(AbstractExpression value, SetReason reason)
			{
				// The object casts force a reference comparison, so an expression that is equal
				// but a different instance still counts as a change.
				if ((object)this._variable != (object)value)
				{
					this.EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _variableGetter, _variableSetter, VariablePropertyDescriptor.PropertyCSharpType);
						this._variable = value;
						// The field is always assigned, but the update event is suppressed when
						// SkipPropertyUpdate(value) is true.
						if (!SkipPropertyUpdate(value))
							OnPropertyUpdate(VariablePropertyMetadata);
					}
					finally
					{
						this.ExitWriteLock();
					}
				}
			}
			private void SetMandatory(AbstractExpression value, SetReason reason)
			{
				if ((object)this._mandatory != (object)value)
				{
					this.EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _mandatoryGetter, _mandatorySetter, MandatoryPropertyDescriptor.PropertyCSharpType);
						this._mandatory = value;
						if (!SkipPropertyUpdate(value))
							OnPropertyUpdate(MandatoryPropertyMetadata);
					}
					finally
					{
						this.ExitWriteLock();
					}
				}
			}
			private void SetSourceRecordList(AbstractExpression value, SetReason reason)
			{
				if ((object)this._sourceRecordList != (object)value)
				{
					this.EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _sourceRecordListGetter, _sourceRecordListSetter, SourceRecordListPropertyDescriptor.PropertyCSharpType);
						this._sourceRecordList = value;
						if (!SkipPropertyUpdate(value))
							OnPropertyUpdate(SourceRecordListPropertyMetadata);
					}
					finally
					{
						this.ExitWriteLock();
					}
				}
			}
			private void SetSourceAttributeParent(AbstractAttribute value, SetReason reason)
			{
				if ((object)this._sourceAttributeParent != (object)value)
				{
					this.EnterWriteLock();
					try
					{
						// The old attribute is captured before the field is overwritten, because
						// it is needed both for RemoveReferer and for PreviousValue.
						AbstractAttribute oldSourceAttribute = this._sourceAttributeParent;
						Operations.CreateChangeField(this, _sourceAttributeParentGetter, _sourceAttributeParentSetter, SourceAttributeParentPropertyDescriptor.PropertyCSharpType);
						this._sourceAttributeParent = value;
						// The new attribute gains this referer before the old one loses it. The
						// two differ, because the early equality check rules out identical values.
						if (this._sourceAttributeParent != null)
							this._sourceAttributeParent.AddReferer(this);
						if (oldSourceAttribute != null)
							oldSourceAttribute.RemoveReferer(this);
						if (value == null)
						{
							// The old attribute is remembered by name only when it was cleared by
							// ReferenceReplaced on a live object. Other clears leave any stored
							// previous value untouched.
							if (reason == SetReason.ReferenceReplaced && !this.IsZombie)
								this.PreviousSourceAttributeParentValue = new PreviousValue((IReferer)this, (IReferedByName)oldSourceAttribute);
						}
						else
						{
							// Assigning a real attribute discards any remembered previous
							// reference.
							this.PreviousSourceAttributeParentValue = null;
						}
						OnPropertyUpdate(SourceAttributeParentPropertyMetadata);
					}
					finally
					{
						this.ExitWriteLock();
					}
				}
			}
			private void SetPreviousSourceAttributeParentValue(PreviousValue value, SetReason reason)
			{
				if ((object)this._previousSourceAttributeParentValue != (object)value)
				{
					this.EnterWriteLock();
					try
					{
						// The old named reference is unregistered before the new one is
						// registered, so the eSpace tracks at most the current PreviousValue for
						// this widget.
						if (this._previousSourceAttributeParentValue != null)
							OwnerESpace.UnregisterNamedReference(this, _previousSourceAttributeParentValue);
						Operations.CreateChangeField(this, _previousSourceAttributeParentValueGetter, _previousSourceAttributeParentValueSetter, PreviousSourceAttributeParentValuePropertyDescriptor.PropertyCSharpType);
						this._previousSourceAttributeParentValue = value;
						if (this._previousSourceAttributeParentValue != null)
							OwnerESpace.RegisterNamedReference(this, _previousSourceAttributeParentValue);
						OnPropertyUpdate(PreviousSourceAttributeParentValuePropertyMetadata);
					}
					finally
					{
						this.ExitWriteLock();
					}
				}
			}
		}
	}
}
