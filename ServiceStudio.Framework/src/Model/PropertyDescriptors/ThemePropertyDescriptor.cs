using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.PropertyDescriptors
{
	public class ThemePropertyDescriptor<ObjectType> : ReferedByNamePropertyDescriptor<ObjectType, AbstractTheme>
		where ObjectType : AbstractObject, IObjectWithPropertiesReferedByName
	{
		public ThemePropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter,
			Func<ObjectType, AbstractTheme> propertyGetter, Action<ObjectType, AbstractTheme> propertySetter,
			Func<ObjectType, PreviousValue> previousValueGetter, Action<ObjectType, PreviousValue> previousValueSetter) :
			base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter)
		{
		}

		/*
		 * If a theme changes, we want to replace all references to specific images and webblocks in referers that are inside the current element.
		 * Ex:
		 * A web screen named HomePage uses a theme named Theme;
		 * Theme contains an image named logo.
		 * In HomePage, there is an image widget that uses icons/logo as the source (image tag)
		 * If we change Theme to have a different logo image from the project (Theme2), when we set Theme2 in HomePage, the reference to the old 'logo' should be removed.
		 */
		protected override CommandResult SetValue(ObjectType obj, AbstractTheme newTheme)
		{
			// The old theme must be read before base.SetValue overwrites it; an unset value falls
			// back to the module default theme, since that is the one whose references are in use.
			var oldTheme = GetValue(obj) ?? obj.OwnerESpace.DefaultTheme;
			var commandResult = base.SetValue(obj, newTheme);

			// Clearing the theme leaves references unchanged, since there is no target to replace
			// them with.
			if (newTheme == null)
			{
				return commandResult;
			}

			var lProperties = newTheme.Properties.Where((prop) => prop is LayoutWebBlockPropertyDescriptor<IServerWebBlock>);
			var imageProperties = newTheme.Properties.Where((prop) => prop.PropertyCSharpType == typeof (AbstractImage));
			var roots = obj.ToEnumerable<AbstractObject>();

			// The theme affected by this change is the one in the 'base' of the chain, there are extra things we can do here
			if (obj is AbstractTheme theme && Name == AbstractTheme.BaseThemePropertyDescriptor.Name)
			{
				// ref. #138892 - layout is defined in the top most theme, reference stays after changing Base Theme
				lProperties = lProperties.Where((l) => l.GetValue(theme) == null);
				// Changing a base theme affects every web flow that uses this theme, so
				// replacement runs over those flows rather than the theme itself.
				roots = theme.GetAffectedWebFlows().Cast<AbstractObject>();
			}

			if (oldTheme != null && newTheme != null)
			{
				foreach (PropertyDescriptor prop in imageProperties)
				{
					// We ignore here category images because they're 'special', they're static definitions,
					// so we would never do that kind of change in the definition of the theme
					var oldImage = (AbstractImage)prop.GetValue(oldTheme);
					var newImage = (AbstractImage)prop.GetValue(newTheme);
					// No replacement when either theme lacks the image or both themes point to the
					// same image.
					if (oldImage != null && newImage != null && oldImage != newImage)
					{
						roots.Apply((root) => LocalizedReplaceAllReferences(root, oldImage, newImage));
					}
				}

				foreach (var prop in lProperties)
				{
					var oldWebBlock = GetEffectiveLayout(prop, oldTheme);
					var newWebBlock = GetEffectiveLayout(prop, newTheme);
					// Layouts are resolved through each theme's base chain, so a layout inherited
					// from a base theme counts too.
					if (oldWebBlock != null && newWebBlock != null && oldWebBlock != newWebBlock)
					{
						roots.Apply((root) => LocalizedReplaceAllReferences(root, oldWebBlock.AsAbstractObject,
							newWebBlock.AsAbstractObject));
					}
				}
			}

			return commandResult;
		}

		private static IWebBlock GetEffectiveLayout(PropertyDescriptor prop, AbstractTheme theme)
		{
			IWebBlock layout = null;
			// Walks up the base-theme chain until some theme defines the layout; the HasLoop check
			// stops the walk on a cyclic chain, which would otherwise never end.
			while (layout == null && theme != null && !theme.HasLoop)
			{
				layout = (IWebBlock)prop.GetValue(theme);
				theme = theme.BaseTheme;
			}
			return layout;
		}

		private static void LocalizedReplaceAllReferences(AbstractObject root, AbstractObject obj, AbstractObject toObject)
		{
			toObject.MustBeSet();
			// Replacement stays within one module: old and new objects must share an owner eSpace.
			toObject.OwnerESpace.MustBe(obj.OwnerESpace);

			while (true)
			{
				// Each pass looks up the first remaining referer inside root again, because
				// ReplaceReferences changes the Referers collection being searched. Themes are
				// skipped so that theme definitions keep their own images and layouts.
				var referer = (IReferer) obj.Referers.FirstOrDefault((r) => r.IsChildOf(root) && !(r is AbstractTheme));
				if (referer == null)
				{
					break;
				}

				// Every pass must remove obj from the referer, or the loop would find the same
				// referer forever.
				referer.ReferedObjects.Contains(obj).MustBeTrue();
				referer.ReplaceReferences(obj, toObject);
				referer.ReferedObjects.Contains(obj).MustBeFalse();
			}
		}

		#region Overrides of PropertyDescriptor<ObjectType,AbstractTheme>

		protected override bool ExcludeFromPredefinedValues(ObjectType obj, AbstractTheme value)
		{
			if (AsPropertyDescriptor == AbstractTheme.BaseThemePropertyDescriptor)
			{
				var otherTheme = (AbstractTheme) obj.AsAbstractObject;
				// A theme cannot be offered as its own base when it already derives from this
				// theme, and mobile and non-mobile themes cannot be mixed.
				return value.Mobile != otherTheme.Mobile || value.BaseTheme == otherTheme || value == otherTheme;
			}

			return value is ReferenceTheme && value.GetParent().Name == "RichWidgets";
		}

		protected override string GetStringRepresentation(IObject obj, object propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo)
		{
			// ref. #138605 - when no value is present for the theme property and it cannot be pre-resolved from the base theme - UI must reflect the 
			// actual theme being used out from the module or object defaults.
			if (propValue == NoValue.Object && GetPreviousValue((IObjectWithPropertiesReferedByName)obj)==null)
			{
				return GetEmptyValue(obj);
			}

			return base.GetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
		}

		private string GetEmptyValue(IObject obj)
		{
			var webFlow = obj as IWebFlow;
			// A web flow with no theme falls back to the module default when one exists; other
			// objects show "(None)".
			if (webFlow != null && webFlow.AsAbstractObject.OwnerESpace.DefaultTheme != null)
			{
				return "(Module Default Theme)";
			}

			return "(None)";
		}

		protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(ObjectType obj, global::ServiceStudio.PluginAPI.Model.IContext context)
		{
			var values = SortPredefinedValues(InnerGetPredefinedValues(obj)
					.Select((AbstractTheme value) => ToPresenter(obj, value, null)));

			if (obj.AsAbstractObject.PropertyIsOptional(this))
			{
				// Add (None) option
				var nonePredefinedValue = new PredefinedValue(GetEmptyValue(obj), Icon.Empty, null, true, false, null);
				// The empty option goes after the sorted themes, so it is always listed last.
				values = values.Concat(nonePredefinedValue);
			}

			return values;
        }

		#endregion
	}
}
