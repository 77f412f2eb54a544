/*
 * Holds the editable attributes of an abstract screen flow: name, description, author and
 * modification/merge stamps, and model folder. Each sits behind a private setter that normalizes
 * the value and skips unchanged values. Under the write lock, the setter then records a change
 * field, assigns the value and raises a property update. Public properties call these setters with
 * SetReason.PropertyChanged, which alone triggers name-clash resolution and folder validation. The
 * file also builds the reference names for nodes inside a screen flow, exposes the attribute
 * descriptors for lookup, and caps the description length during validation.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;
using ServiceStudio.Hashes;
using ServiceStudio.Commands;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		public abstract partial class AbstractScreenFlow : AbstractFlow, ServiceStudio.Model.Interfaces.IScreenFlow, IObjectWithChangeTracking, IObjectWithDescription, IObjectWithWritableName, IObjectWithModelFolder, IReferer
		{
			private string _name;
			private string _description;
			private string _createdBy;
			private string _lastModifiedBy;
			private DateTime _lastModifiedDate;
			private string _lastMergedBy;
			private DateTime _lastMergedDate;
			/// <summary>
			/// The current folder, which holds this flow as a referer; SetFolder keeps the two in
			/// step.
			/// </summary>
			private AbstractModelFolder _folder;
			/// <summary>
			/// Per-instance cache of the descriptor list, filled on the first read of Properties.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;
			#region WebFlow

			/// <summary>
			/// Returns a fixed pair of coordinate pairs, both with first value 3196 and with second
			/// values 800 and 2960, whatever the flow contains.
			/// </summary>
			public override Pair<Pair<int, int>, Pair<int, int>> GetStandardNodesCoordinates() {
				return new Pair<Pair<int, int>, Pair<int, int>>(Pair.Create(3196, 800), Pair.Create(3196, 2960));
			}

			#endregion

			#region Verify

			/// <summary>
			/// Adds no checks of its own; all verification comes from the base class.
			/// </summary>
			internal override void InnerVerify(Action<VerifyMessage> addMessage) {
				base.InnerVerify(addMessage);
			}

			#endregion

			#region References

			/// <summary>
			/// With an AjaxRefresh referer the bare node name is used. Any other referer gets the
			/// parent flow's name, a backslash and the node name; for example, flow MainFlow and
			/// node Home give MainFlow\Home. The parent is cast to IScreenFlow, which throws if the
			/// node's parent is not one.
			/// </summary>
			public static string GetNameUsedInReference(IReferedByName reference, AbstractObject referer) {
				DebugExtensions.MustBeTrue(reference is IScreenFlowNode);
				DebugExtensions.MustBeTrue(reference is IScreenFlowNode);
				if (referer is Nodes.AjaxRefresh) {
					return reference.AsAbstractObject.Name;
				}
				return ((IScreenFlow)reference.AsAbstractObject.GetParent()).AsAbstractObject.Name + "\\" + reference.AsAbstractObject.Name;
			}

			/// <summary>
			/// Same shape as GetNameUsedInReference but built from display names; keep the two
			/// parallel when either changes.
			/// </summary>
			public static string GetDisplayNameUsedInReference(IReferedByName reference, AbstractObject referer) {
				DebugExtensions.MustBeTrue(reference is IScreenFlowNode);
				if (referer is Nodes.AjaxRefresh) {
					return reference.AsAbstractObject.DisplayName;
				}
				return ((IScreenFlow)reference.AsAbstractObject.GetParent()).AsAbstractObject.DisplayName + "\\" + reference.AsAbstractObject.DisplayName;
			}

			/// <summary>
			/// After the base class's own children, passes to action every direct child
			/// implementing INodeWithFlowInNameUsedInReference.
			/// </summary>
			protected override void ForEachNameUsedInReferenceDependentChildren(Action<AbstractObject> action) {
				base.ForEachNameUsedInReferenceDependentChildren(action);
				this.GetDirectChildrenOfType<INodeWithFlowInNameUsedInReference>().Apply(obj => action(obj.AsAbstractObject));
			}

			#endregion

		#region Kind
			public abstract AbstractScreenFlowKind AbstractScreenFlowKind { get; }

			/// <summary>
			/// Sealed, so subclasses choose their kind only through AbstractScreenFlowKind.
			/// </summary>
			public sealed override AbstractFlowKind AbstractFlowKind => AbstractScreenFlowKind;
		#endregion

		#region Name

			/// <summary>
			/// Newlines are stripped and empty input is fixed first. A name clash is resolved only
			/// for PropertyChanged, so merged names are kept as given. If the result equals the
			/// current name, nothing happens: no lock and no event.
			/// </summary>
			private void SetName(string value, SetReason reason) {
				value = value.FixEmptyStringAndRemoveNewLines();
				if (reason == SetReason.PropertyChanged) {
					value = AbstractObject.NameClash(this, value);
				}
				if (_name != value) {
					EnterWriteLock();
					try {
						// The callback receives the old Name and the new value, so it must run
						// before _name is assigned; the owning eSpace can switch it off.
						if (!OwnerESpace.SkipOnBeforeNameChange) {
							CallOnBeforeNameChange(Name, value, reason);
						}
						// Called while _name still holds the old value, before the assignment.
						this.CreateChangeField(_nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
						_name = value;
						OnPropertyUpdate(NamePropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}

			public sealed override string Name => _name;

			public void SetName(string value) => SetName(value, SetReason.PropertyChanged);
		#endregion

		#region Description

			/// <summary>
			/// Unlike the name, newlines are normalized rather than removed, and there is no clash
			/// check.
			/// </summary>
			private void SetDescription(string value, SetReason reason) {
				value = value.FixEmptyStringAndNormalizeNewLines();
				if (_description != value) {
					EnterWriteLock();
					try {
						this.CreateChangeField(_descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
						_description = value;
						OnPropertyUpdate(DescriptionPropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}

			public string Description {
				get => _description;
				set => SetDescription(value, SetReason.PropertyChanged);
			}
		#endregion

		#region CreatedBy

			/// <summary>
			/// Follows SetName's pattern, without the clash check or the before-change callback.
			/// </summary>
			private void SetCreatedBy(string value, SetReason reason) {
				value = value.FixEmptyStringAndRemoveNewLines();
				if (_createdBy != value) {
					EnterWriteLock();
					try {
						this.CreateChangeField(_createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
						_createdBy = value;
						OnPropertyUpdate(CreatedByPropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}

			public string CreatedBy {
				get => _createdBy;
				set => SetCreatedBy(value, SetReason.PropertyChanged);
			}
		#endregion

		#region LastModifiedBy

			private void SetLastModifiedBy(string value, SetReason reason) {
				value = value.FixEmptyStringAndRemoveNewLines();
				if (_lastModifiedBy != value) {
					EnterWriteLock();
					try {
						this.CreateChangeField(_lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
						_lastModifiedBy = value;
						OnPropertyUpdate(LastModifiedByPropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}

			public string LastModifiedBy {
				get => _lastModifiedBy;
				set => SetLastModifiedBy(value, SetReason.PropertyChanged);
			}
		#endregion

		#region LastModifiedDate

			/// <summary>
			/// Dates are compared and stored as given, with no normalization.
			/// </summary>
			private void SetLastModifiedDate(DateTime value, SetReason reason) {
				if (_lastModifiedDate != value) {
					EnterWriteLock();
					try {
						this.CreateChangeField(_lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
						_lastModifiedDate = value;
						OnPropertyUpdate(LastModifiedDatePropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}

			public DateTime LastModifiedDate {
				get => _lastModifiedDate;
				set => SetLastModifiedDate(value, SetReason.PropertyChanged);
			}
		#endregion

		#region LastMergedBy

			private void SetLastMergedBy(string value, SetReason reason) {
				value = value.FixEmptyStringAndRemoveNewLines();
				if (_lastMergedBy != value) {
					EnterWriteLock();
					try {
						this.CreateChangeField(_lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
						_lastMergedBy = value;
						OnPropertyUpdate(LastMergedByPropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}

			public string LastMergedBy {
				get => _lastMergedBy;
				set => SetLastMergedBy(value, SetReason.PropertyChanged);
			}
		#endregion

		#region LastMergedDate

			private void SetLastMergedDate(DateTime value, SetReason reason) {
				if (_lastMergedDate != value) {
					EnterWriteLock();
					try {
						this.CreateChangeField(_lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
						_lastMergedDate = value;
						OnPropertyUpdate(LastMergedDatePropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}

			public DateTime LastMergedDate {
				get => _lastMergedDate;
				set => SetLastMergedDate(value, SetReason.PropertyChanged);
			}
		#endregion

		#region Folder

			/// <summary>
			/// The equality test uses the value as passed, before ValidateFolderChange runs; that
			/// validation happens only for PropertyChanged and may replace the value through ref.
			/// The new folder, if any, gains this flow as a referer and the old one, if any, loses
			/// it. Setting null just detaches the flow from its old folder.
			/// </summary>
			private void SetFolder(AbstractModelFolder value, SetReason reason) {
				if (_folder != value) {
					EnterWriteLock();
					try {
						if (reason == SetReason.PropertyChanged) {
							ValidateFolderChange(ref value);
						}
						var oldValue = _folder;
						this.CreateChangeField(_folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
						_folder = value;
						if (_folder != null) {
							_folder.AddReferer(this);
						}
						if (oldValue != null) {
							oldValue.RemoveReferer(this);
						}
						OnPropertyUpdate(FolderPropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}

			public AbstractModelFolder Folder {
				get => _folder;
				set => SetFolder(value, SetReason.PropertyChanged);
			}
		#endregion

		#region Searchable

			/// <summary>
			/// Screen flows are excluded from find.
			/// </summary>
			public override bool SupportsFind => false;
		#endregion

		#region Properties

			/// <summary>
			/// Appends the eight attribute descriptors after the base ones and materializes the
			/// sequence with ToArray, so the Concat runs once per instance.
			/// </summary>
			public override IEnumerable<PropertyDescriptor> Properties => properties ?? (properties = base.Properties.Concat(new PropertyDescriptor[] {
				NamePropertyDescriptor,
				DescriptionPropertyDescriptor,
				CreatedByPropertyDescriptor,
				LastModifiedByPropertyDescriptor,
				LastModifiedDatePropertyDescriptor,
				LastMergedByPropertyDescriptor,
				LastMergedDatePropertyDescriptor,
				FolderPropertyDescriptor
			}).ToArray());

			/// <summary>
			/// Checks this type's eight descriptors by name first, then falls back to the base
			/// lookup; a name matching none of them returns whatever the base returns.
			/// </summary>
			public override PropertyDescriptor GetPropertyByName(string name)
			{
				if (name == NamePropertyDescriptor.Name) {
					return NamePropertyDescriptor;
				}

				if (name == DescriptionPropertyDescriptor.Name) {
					return DescriptionPropertyDescriptor;
				}

				if (name == CreatedByPropertyDescriptor.Name) {
					return CreatedByPropertyDescriptor;
				}

				if (name == LastModifiedByPropertyDescriptor.Name) {
					return LastModifiedByPropertyDescriptor;
				}

				if (name == LastModifiedDatePropertyDescriptor.Name) {
					return LastModifiedDatePropertyDescriptor;
				}

				if (name == LastMergedByPropertyDescriptor.Name) {
					return LastMergedByPropertyDescriptor;
				}

				if (name == LastMergedDatePropertyDescriptor.Name) {
					return LastMergedDatePropertyDescriptor;
				}

				if (name == FolderPropertyDescriptor.Name) {
					return FolderPropertyDescriptor;
				}

				return base.GetPropertyByName(name);
			}
			#endregion

		#region Validation

			protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
				base.ValidateProperties(addMessage);
				// After the base validations, checks the description against a maximum length of
				// 2000, reporting through addMessage.
				DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
			}
		#endregion
		}
	}
}
