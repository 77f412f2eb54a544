/*
 * Holds the data and property plumbing of the Comment web widget: a nested Kind names the widget
 * type and creates instances when loading, merging, or adding one under a parent, while the outer
 * class stores the text, reminder flag, design mode, and the creation, modification and merge
 * authors and dates. Every public setter goes through a private SetX method. That method
 * normalizes string values and returns early when the value has not changed. Otherwise, under the
 * write lock, it records an undo field change through static getter and setter delegates, writes
 * the field, and raises a property update. Property descriptors are exposed as a cached list
 * appended to the base list and by lookup on name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.WeakReferences;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Enumerations;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class Comment : AbstractTopLevelWidget, BridaNia.Model.UI.Web.Widgets.IWebWidget, ICommentWidget, IWidgetWithEditableText,
			IObjectWithChangeTracking, IWidgetWithDesignMode, IExpandableWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IComment
		{
			public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind, ServiceStudio.PluginAPI.Model.UI.IWidgetKind, IDraggableType
			{
				private static readonly Icon _icon;
				public override string TagName => "WebWidgets.Comment";

				public override string DisplayName => "Comment";

				public override Icon Icon => _icon;

				public override bool IsAdvanced => true;

				/// <summary>
				/// The loader and merge paths both build the widget from an existing object key,
				/// while CreateInstanceInParent uses the constructor that takes the parent.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new Comment(key);
				}

				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new Comment(key);
				}

				public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
				{
					return new Comment(parent);
				}

				public override int PropertyHelpId => 30083;

				public override string DocName => "Comment";

				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass =>
					BridaNia.Model.Implementation.SoftwareUnitClass.Comment;
			}
			private BridaNia.Model.Implementation.Enumerations.DesignMode _designMode;
			/// <summary>
			/// These static delegates, one getter and one setter per stored field, are handed to
			/// CreateChangeField so the undo operation can read and write exactly that field of a
			/// given Comment.
			/// </summary>
			private static readonly Func<Comment, string> _createdByGetter = obj => obj._createdBy;
			private static readonly Func<Comment, BridaNia.Model.Implementation.Enumerations.DesignMode> _designModeGetter = obj => obj._designMode;
			private static readonly Func<Comment, bool> _isReminderGetter = obj => obj._isReminder;
			private static readonly Func<Comment, string> _lastMergedByGetter = obj => obj._lastMergedBy;
			private static readonly Func<Comment, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
			private static readonly Func<Comment, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
			private static readonly Func<Comment, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
			private static readonly Func<Comment, string> _textGetter = obj => obj._text;
			private static readonly Action<Comment, string> _createdBySetter = (obj, val) => obj._createdBy = val;
			private static readonly Action<Comment, BridaNia.Model.Implementation.Enumerations.DesignMode> _designModeSetter = (obj, val) => obj._designMode = val;
			private static readonly Action<Comment, bool> _isReminderSetter = (obj, val) => obj._isReminder = val;
			private static readonly Action<Comment, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
			private static readonly Action<Comment, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
			private static readonly Action<Comment, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
			private static readonly Action<Comment, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
			private static readonly Action<Comment, string> _textSetter = (obj, val) => obj._text = val;
			private string _text;
			private bool _isReminder;
			private string _createdBy;
			private string _lastModifiedBy;
			private DateTime _lastModifiedDate;
			private string _lastMergedBy;
			private DateTime _lastMergedDate;
			/// <summary>
			/// Lazily built cache for Properties, null until the first read.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;
			/// <summary>
			/// Each access builds a new sequence wrapper; the lambda means the wrapper reads the
			/// Metadata collection through it rather than holding one captured snapshot.
			/// </summary>
			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata => new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, (AbstractMetadata c) => c);
			T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);

			/// <summary>
			/// Yields an empty sequence when TextResources is null, so callers of this interface
			/// never receive null.
			/// </summary>
			IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
			/// <summary>
			/// Converts the Culture enumeration to a CultureInfo before delegating to the shared
			/// translation method.
			/// </summary>
			void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) =>
				CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) =>
				CreateOrUpdateTranslationBehavior(id, behavior);

			/// <summary>
			/// Every Comment reports the same singleton Kind instance.
			/// </summary>
			public sealed override WebWidgets.AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind => WebWidgets.AbstractTopLevelWidgetKind<Kind>.Instance;

			private void SetText(string value, SetReason reason)
			{
				// Text keeps its line breaks (normalized), whereas the author setters strip them.
				// Normalizing before the equality check means two inputs that differ only in what
				// this helper changes compare equal, and they produce no undo entry.
				value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndNormalizeNewLines(value);
				// An unchanged value skips the lock, the undo record and the update notification
				// entirely.
				if (_text == value)
				{
					return;
				}
				EnterWriteLock();
				try
				{
					// The undo change is created before the assignment, so the getter it receives
					// still sees the previous text at that moment.
					ServiceStudio.Undo.Operations.CreateChangeField<Comment, string>(this, _textGetter, _textSetter, TextPropertyDescriptor.PropertyCSharpType);
					_text = value;
					// The notification fires only after the field holds the new value, so
					// listeners that read Text see the update.
					OnPropertyUpdate(TextPropertyMetadata);
				}
				finally
				{
					// Releasing the lock in finally keeps it from staying held if the undo record
					// or a property-update listener throws.
					ExitWriteLock();
				}
			}

			private void SetIsReminder(bool value, SetReason reason)
			{
				if (_isReminder == value)
				{
					return;
				}
				EnterWriteLock();
				try
				{
					ServiceStudio.Undo.Operations.CreateChangeField<Comment, bool>(this, _isReminderGetter, _isReminderSetter, IsReminderPropertyDescriptor.PropertyCSharpType);
					_isReminder = value;
					OnPropertyUpdate(IsReminderPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}

			private void SetDesignMode(BridaNia.Model.Implementation.Enumerations.DesignMode value, SetReason reason)
			{
				if (_designMode == value)
				{
					return;
				}
				EnterWriteLock();
				try
				{
					ServiceStudio.Undo.Operations.CreateChangeField<Comment, BridaNia.Model.Implementation.Enumerations.DesignMode>(this, _designModeGetter, _designModeSetter, DesignModePropertyDescriptor.PropertyCSharpType);
					_designMode = value;
					OnPropertyUpdate(DesignModePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}

			private void SetCreatedBy(string value, SetReason reason)
			{
				// Author names are reduced to a single line by removing new lines, then compared,
				// so a name that differs only by line breaks is treated as unchanged.
				value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_createdBy == value)
				{
					return;
				}
				EnterWriteLock();
				try
				{
					ServiceStudio.Undo.Operations.CreateChangeField<Comment, string>(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
					_createdBy = value;
					OnPropertyUpdate(CreatedByPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}

			private void SetLastModifiedBy(string value, SetReason reason)
			{
				value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_lastModifiedBy == value)
				{
					return;
				}
				EnterWriteLock();
				try
				{
					ServiceStudio.Undo.Operations.CreateChangeField<Comment, string>(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
					_lastModifiedBy = value;
					OnPropertyUpdate(LastModifiedByPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// DateTime equality compares ticks only and ignores Kind. A value with the same ticks
			/// but a different Kind, for example Utc versus Local, is therefore treated as
			/// unchanged and not stored.
			/// </summary>
			private void SetLastModifiedDate(DateTime value, SetReason reason)
			{
				if (_lastModifiedDate == value)
				{
					return;
				}
				EnterWriteLock();
				try
				{
					ServiceStudio.Undo.Operations.CreateChangeField<Comment, DateTime>(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
					_lastModifiedDate = value;
					OnPropertyUpdate(LastModifiedDatePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}

			private void SetLastMergedBy(string value, SetReason reason)
			{
				value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_lastMergedBy == value)
				{
					return;
				}
				EnterWriteLock();
				try
				{
					ServiceStudio.Undo.Operations.CreateChangeField<Comment, string>(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
					_lastMergedBy = value;
					OnPropertyUpdate(LastMergedByPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}

			private void SetLastMergedDate(DateTime value, SetReason reason)
			{
				if (_lastMergedDate == value)
				{
					return;
				}
				EnterWriteLock();
				try
				{
					ServiceStudio.Undo.Operations.CreateChangeField<Comment, DateTime>(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
					_lastMergedDate = value;
					OnPropertyUpdate(LastMergedDatePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// All public setters pass SetReason.PropertyChanged; the private SetX methods accept
			/// other reasons for callers that have them.
			/// </summary>
			public string Text
			{
				get => _text;
				set => SetText(value, SetReason.PropertyChanged);
			}

			public bool IsReminder
			{
				get => _isReminder;
				set => SetIsReminder(value, SetReason.PropertyChanged);
			}

			public BridaNia.Model.Implementation.Enumerations.DesignMode DesignMode
			{
				get => _designMode;
				set => SetDesignMode(value, SetReason.PropertyChanged);
			}

			public string CreatedBy
			{
				get => _createdBy;
				set => SetCreatedBy(value, SetReason.PropertyChanged);
			}

			public string LastModifiedBy
			{
				get => _lastModifiedBy;
				set => SetLastModifiedBy(value, SetReason.PropertyChanged);
			}

			public DateTime LastModifiedDate
			{
				get => _lastModifiedDate;
				set => SetLastModifiedDate(value, SetReason.PropertyChanged);
			}

			public string LastMergedBy
			{
				get => _lastMergedBy;
				set => SetLastMergedBy(value, SetReason.PropertyChanged);
			}

			public DateTime LastMergedDate
			{
				get => _lastMergedDate;
				set => SetLastMergedDate(value, SetReason.PropertyChanged);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor) => visitor.Visit(this);

			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);

			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);

			/// <summary>
			/// Built once: the base descriptors come first, then these eight in this order, copied
			/// to an array. Changes to base.Properties after the first read are not reflected.
			/// </summary>
			public override IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					if (properties == null)
					{
						var ownProperties = new PropertyDescriptor[]
						{
							TextPropertyDescriptor,
							IsReminderPropertyDescriptor,
							DesignModePropertyDescriptor,
							CreatedByPropertyDescriptor,
							LastModifiedByPropertyDescriptor,
							LastModifiedDatePropertyDescriptor,
							LastMergedByPropertyDescriptor,
							LastMergedDatePropertyDescriptor
						};
						properties = base.Properties.Concat(ownProperties).ToArray();
					}
					return properties;
				}
			}

			/// <summary>
			/// Own names are checked first, so any of these eight descriptors would shadow a base
			/// descriptor with the same name. The == match is ordinal and case-sensitive, and a
			/// name with no match falls through to the base lookup. The array is rebuilt on every
			/// call rather than taken from the properties cache.
			/// </summary>
			public override PropertyDescriptor GetPropertyByName(string name)
			{
				var ownProperties = new PropertyDescriptor[]
				{
					TextPropertyDescriptor,
					IsReminderPropertyDescriptor,
					DesignModePropertyDescriptor,
					CreatedByPropertyDescriptor,
					LastModifiedByPropertyDescriptor,
					LastModifiedDatePropertyDescriptor,
					LastMergedByPropertyDescriptor,
					LastMergedDatePropertyDescriptor
				};
				foreach (var property in ownProperties)
				{
					if (name == property.Name)
					{
						return property;
					}
				}
				return base.GetPropertyByName(name);
			}

			/// <summary>
			/// Adds no Comment-specific checks, so only the base validation rules apply.
			/// </summary>
			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
			}

			/// <summary>
			/// Only IIntermediateObject children are expected, and they live in the metadata
			/// collection. For any other type the iterator yields nothing after running the type
			/// check. Because this is an iterator, neither the test nor the check runs until the
			/// result is enumerated.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield break;
				}
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Mirrors the method above for direct children, with the same single metadata
			/// collection and the same deferred type check.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield break;
				}
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Text resources come first, then metadata; code that walks children sees them in this
			/// order.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
				}
			}

			/// <summary>
			/// The default text that TextDefaultValue reports for a comment.
			/// </summary>
			public string TextDefaultValue => "Write your comment here";

			/// <summary>
			/// default gives the DesignMode member whose underlying value is zero.
			/// </summary>
			public BridaNia.Model.Implementation.Enumerations.DesignMode DesignModeDefaultValue => default;
		}
	}
}
