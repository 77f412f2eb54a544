/*
 * Supplies editor commands that replace, reset or export the custom icon image of objects
 * implementing IObjectWithCustomizableIcon. Each command is offered either from the toolbar under
 * an "Icon" parent or as a property suggestion. The concrete classes are thin, and the shared
 * behaviour lives in three abstract generic bases and in the private static helpers at the end.
 * Toolbar variants need an editable object and debug mode; property variants need only an editable
 * object, and most of them also require the property to be the image descriptor. Replacing reads a
 * chosen file into Image, saving writes Image to a chosen file, and every Execute returns null.
 */
namespace ServiceStudio.Commands
{
	using global::System;

	using BridaNia.RuntimeCommon;

	using ServiceStudio.Model;
	using ServiceStudio.Model.Interfaces;
	using ServiceStudio.Presenter;
	using static ServiceStudio.Runtime;

	public static class IconCommands
	{
		[Command(InteractionType.Toolbar, "Change Icon...", ParentDisplayName = "Icon")]
		public sealed class ChangeIconFromContextMenu : AbstractSetIconFromContextMenu<ChangeIconFromContextMenu>
		{
		}

		[Command(InteractionType.PropertySuggestions, "Change Icon...")]
		public sealed class ChangeIconFromProperty : AbstractSetIconFromProperty<ChangeIconFromProperty>
		{
		}

		/// <summary>
		/// Unlike the other property commands, this one does not compare the descriptor, so it is
		/// offered for any property the base passes in for a BinaryMetadata target.
		/// </summary>
		[Command(InteractionType.PropertySuggestions)]
		public sealed class ChangeIconMetaFromProperty : AbstractSetIconMetadataFromProperty<ChangeIconMetaFromProperty>
		{
			protected override String GetDisplayName(BinaryMetadata obj, Model.PropertyDescriptors.PropertyDescriptor prop)
			{
				// The label comes from the property, e.g. a property whose DisplayName is "Image"
				// gives "Change Image...".
				return $"Change {prop.DisplayName}...";
			}
		}

		[Command(InteractionType.Toolbar, "Default Icon...", ParentDisplayName = "Icon")]
		public sealed class UseDefaultIconFromContextMenu : AutoRegistryCommand<UseDefaultIconFromContextMenu, IObjectWithCustomizableIcon>
		{
			protected override Boolean InnerAppliesTo(IObjectWithCustomizableIcon target)
			{
				// Offered only when an image is set, because an empty image has nothing to reset.
				return AppliesToFromContextMenu(target) && !target.Image.IsEmpty();
			}

			protected override CommandResult InnerExecute(IObjectWithCustomizableIcon target)
			{
				// Null clears the custom image. GetIcon below shows the object kind's own icon for
				// this entry.
				target.Image = null;
				return null;
			}

			protected override Icon GetIcon(IObjectWithCustomizableIcon target, IPresenter targetPresenter)
			{
				return target.AsAbstractObject.AbstractObjectKind.Icon;
			}
		}

		[Command(InteractionType.Toolbar, "Save Icon...", "ServiceStudio.Common/Images/Save.png", ParentDisplayName = "Icon")]
		public sealed class SaveIcon : AutoRegistryCommand<SaveIcon, IObjectWithCustomizableIcon>
		{
			protected override Boolean InnerAppliesTo(IObjectWithCustomizableIcon target)
			{
				return AppliesToFromContextMenu(target) && !target.Image.IsEmpty();
			}

			protected override CommandResult InnerExecute(IObjectWithCustomizableIcon target, IPresenter targetPresenter)
			{
				// No file name is suggested here, and the dialog title is the command's display
				// name.
				String fileName = Runtime.Instance.ShowSaveFileDialog(targetPresenter.Aggregator, this.GetAttributeDisplayName(), LastUsedFolder.SaveIcon, initialFilename: null, filters: FileDialogFilter.Icon);
				// An empty result, as when the dialog yields no file, skips the write entirely.
				if (!fileName.IsEmpty())
				{
					Runtime.Instance.WriteBinary(targetPresenter.Aggregator, "Save Icon", fileName, target.Image);
				}

				return null;
			}
		}

		[Command(InteractionType.PropertySuggestions, "Save Icon...", "ServiceStudio.Common/Images/Save.png")]
		public sealed class SaveIconFromProperty : PropertyCommand<SaveIconFromProperty, IObjectWithCustomizableIcon>
		{
			protected override Boolean InnerAppliesTo(IObjectWithCustomizableIcon target, Model.PropertyDescriptors.PropertyDescriptor prop)
			{
				// The reference comparison ties this suggestion to the image property only.
				return ReferenceEquals(prop, target.ImagePropertyDescriptor) && AppliesToFromProperty(target) && !target.Image.IsEmpty();
			}

			protected override CommandResult InnerExecute(IObjectWithCustomizableIcon target, Model.PropertyDescriptors.PropertyDescriptor prop, IPresenter targetPresenter)
			{
				ImageMetadata imageMetadata = Runtime.Instance.GetImageMetadata(target.Image, false);
				// For example, an object named "Logo" whose metadata reports FormatExtension "png"
				// gets "Logo.png" as the suggested file name.
				String suggestedFileName = $"{target.AsAbstractObject.Name}.{imageMetadata.FormatExtension}";

				String fileName = Runtime.Instance.ShowSaveFileDialog(targetPresenter.Aggregator, this.GetAttributeDisplayName(), LastUsedFolder.SaveIcon, suggestedFileName, FileDialogFilter.Icon);
				if (!fileName.IsEmpty())
				{
					Runtime.Instance.WriteBinary(targetPresenter.Aggregator, "Save Icon", fileName, target.Image);
				}

				return null;
			}
		}

		/// <summary>
		/// Each concrete command passes itself as ConcreteCommandType, which must have a
		/// parameterless constructor. The subclasses above add only their attribute.
		/// </summary>
		public abstract class AbstractSetIconFromContextMenu<ConcreteCommandType> : AutoRegistryCommand<ConcreteCommandType, IObjectWithCustomizableIcon>
			where ConcreteCommandType : AutoRegistryCommand<ConcreteCommandType, IObjectWithCustomizableIcon>, new()
		{
			protected override Boolean InnerAppliesTo(IObjectWithCustomizableIcon target)
			{
				return AppliesToFromContextMenu(target);
			}

			protected override CommandResult InnerExecute(IObjectWithCustomizableIcon target, IPresenter targetPresenter)
			{
				return SetIcon(target, targetPresenter, this.GetAttributeDisplayName());
			}

			protected override Icon GetIcon(IObjectWithCustomizableIcon target, IPresenter targetPresenter)
			{
				return Model.Image.Kind.Instance.Icon;
			}
		}

		/// <summary>
		/// Same flow as the toolbar base, but it is gated on the image property and on editability
		/// alone, with no debug-mode check.
		/// </summary>
		public abstract class AbstractSetIconFromProperty<ConcreteCommandType> : PropertyCommand<ConcreteCommandType, IObjectWithCustomizableIcon>
			where ConcreteCommandType : PropertyCommand<ConcreteCommandType, IObjectWithCustomizableIcon>, new()
		{
			protected override Boolean InnerAppliesTo(IObjectWithCustomizableIcon target, Model.PropertyDescriptors.PropertyDescriptor prop)
			{
				return ReferenceEquals(prop, target.ImagePropertyDescriptor) && AppliesToFromProperty(target);
			}

			protected override CommandResult InnerExecute(IObjectWithCustomizableIcon target, Model.PropertyDescriptors.PropertyDescriptor prop, IPresenter targetPresenter)
			{
				return SetIcon(target, targetPresenter, this.GetAttributeDisplayName());
			}

			protected override Icon GetIcon(IObjectWithCustomizableIcon obj, Model.PropertyDescriptors.PropertyDescriptor prop)
			{
				return Model.Image.Kind.Instance.Icon;
			}
		}

		/// <summary>
		/// BinaryMetadata targets are passed to helpers typed for IObjectWithCustomizableIcon, so
		/// BinaryMetadata must implement that interface for this code to compile.
		/// </summary>
		public abstract class AbstractSetIconMetadataFromProperty<ConcreteCommandType> : PropertyCommand<ConcreteCommandType, BinaryMetadata>
			where ConcreteCommandType : PropertyCommand<ConcreteCommandType, BinaryMetadata>, new()
		{
			protected override Boolean InnerAppliesTo(BinaryMetadata target, Model.PropertyDescriptors.PropertyDescriptor prop)
			{
				return AppliesToFromProperty(target);
			}

			protected override CommandResult InnerExecute(BinaryMetadata target, Model.PropertyDescriptors.PropertyDescriptor prop, IPresenter targetPresenter)
			{
				return SetIcon(target, targetPresenter, this.GetAttributeDisplayName());
			}

			protected override Icon GetIcon(BinaryMetadata obj, Model.PropertyDescriptors.PropertyDescriptor prop)
			{
				return Model.Image.Kind.Instance.Icon;
			}
		}

		private static Boolean AppliesToFromContextMenu(IObjectWithCustomizableIcon target)
		{
			// Both conditions must hold: a read-only object, or a session outside debug mode,
			// hides every toolbar entry.
			return !target.AsAbstractObject.IsReadOnly && Runtime.Instance.DebugMode;
		}

		private static Boolean AppliesToFromProperty(IObjectWithCustomizableIcon target)
		{
			return !target.AsAbstractObject.IsReadOnly;
		}

		/// <summary>
		/// Shared by all three set-icon bases. It opens a file dialog that starts from
		/// LastUsedFolder.OpenIcon, using the caller's display name as the dialog title.
		/// </summary>
		private static CommandResult SetIcon (IObjectWithCustomizableIcon target, IPresenter targetPresenter, String dialogTitle)
		{
			String fileName = Runtime.Instance.ShowOpenFileDialog(targetPresenter.Aggregator, dialogTitle, LastUsedFolder.OpenIcon, null, FileDialogFilter.Icon);
			// A cancelled or empty selection leaves Image unchanged.
			if (!fileName.IsEmpty())
			{
				Byte[] imageBytes = Runtime.Instance.ReadImageBinary(targetPresenter.Aggregator, dialogTitle, fileName);
				// A null result from ReadImageBinary leaves the existing image in place rather
				// than clearing it.
				if (imageBytes != null)
				{
					target.Image = imageBytes;
				}
			}

			return null;
		}
	}
}
