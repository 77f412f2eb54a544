/*
 * Lets code that holds BridaNia.Model signature types call plugin API model members. Each helper
 * casts the argument to the matching plugin API interface and forwards the call, and where needed
 * it casts the result back to a signature type. Two helpers stand apart: WaitFor is a polling
 * loop, and ParseEnum forwards to ReflectionExtensions.
 */
using BridaNia.FrameworkExtensions;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using System;
using System.Linq;
using System.Threading;
using IExpression = ServiceStudio.PluginAPI.Model.IExpression;

namespace ServiceStudio.PluginAPI
{
    /// <summary>
    /// Bridges from the BridaNia.Model signature interfaces to the plugin API interfaces. Each
    /// helper casts its argument, so an object that does not implement the target interface throws
    /// InvalidCastException.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// This is the only helper here that checks for null. A null type gives the default
        /// TypeKind, while the other helpers would throw on member access after casting null.
        /// </summary>
        public static BridaNia.Model.Plugins.TypeKind TypeKind(this BridaNia.Model.Types.ITypeSignature type)
        {
            if (type != null)
                return ((IType)type).TypeKind;

            return default(BridaNia.Model.Plugins.TypeKind);
        }

        /// <summary>
        /// The element type comes back from the plugin API expression and is cast back to the
        /// signature type, so it must also implement ITypeSignature.
        /// </summary>
        public static BridaNia.Model.Types.ITypeSignature GetFirstListElementType(this BridaNia.Model.IExpression expr)
        {
            return (BridaNia.Model.Types.ITypeSignature)((IExpression)expr).GetFirstListElementType();
        }

        public static IModelObject GetReferencedObject(this BridaNia.Model.IExpression expr)
        {
            return ((IExpression)expr).GetReferencedObject();
        }

        public static BridaNia.Model.Data.IEntityAttributeSignature LabelOrFirstAttribute(this BridaNia.Model.Data.IEntitySignature entity)
        {
            // The entity is read through IStructureType, and its LabelOrFirstAttribute result is
            // cast back to the attribute signature type.
            return (BridaNia.Model.Data.IEntityAttributeSignature)((IStructureType)entity).LabelOrFirstAttribute;
        }

        public static IModelObject GetAssociatedObject(this BridaNia.Model.IExpression expr)
        {
            return ((IExpression)expr).GetAssociatedObject();
        }

        public static string GetExpressionText(this IScreenDataElement elem, BridaNia.Model.IObjectSignature context, bool singleRecord = true)
        {
            return elem.GetExpressionText((IModelObject)context, singleRecord);
        }

        public static void ForceValidate(this BridaNia.Model.IObjectSignature obj)
        {
            ((IModelObject)obj).ForceValidate();
        }

        /// <summary>
        /// These three overloads let the expected type be a TypeKind, an IType or a signature. In
        /// every case the actual type is converted to IType before the call.
        /// </summary>
        public static void CreateInvalidTypesMessage(this IValidationMessageCreator messageCreator, BridaNia.Model.Plugins.TypeKind expectedType, BridaNia.Model.Types.ITypeSignature actualType)
        {
            messageCreator.CreateInvalidTypesMessage(expectedType, (IType)actualType);
        }

        public static void CreateInvalidTypesMessage(this IValidationMessageCreator messageCreator, IType expectedType, BridaNia.Model.Types.ITypeSignature actualType)
        {
            messageCreator.CreateInvalidTypesMessage(expectedType, (IType)actualType);
        }

        public static void CreateInvalidTypesMessage(this IValidationMessageCreator messageCreator, BridaNia.Model.Types.ITypeSignature expectedType, BridaNia.Model.Types.ITypeSignature actualType)
        {
            messageCreator.CreateInvalidTypesMessage((IType)expectedType, (IType)actualType);
        }

        /// <summary>
        /// The widget is cast first to ICustomWidget and then to IWidget to reach Owner, so it must
        /// implement both interfaces.
        /// </summary>
        public static IContentNode Owner(this BridaNia.Model.UI.IWidget widget)
        {
            return ((IWidget)(ICustomWidget)widget).Owner;
        }

        public static void SetValue(this BuiltInProperty prop, BridaNia.Model.UI.IWidget obj, object value)
        {
            prop.SetValue((ICustomObject)obj, value);
        }

        /// <summary>
        /// The new widget goes into the parent's first placeholder. First() throws
        /// InvalidOperationException if the parent has none, and indexInParent is passed through
        /// unchanged, including null.
        /// </summary>
        public static ICustomWidget CreateWidget<WidgetDescriptor>(this IWidgetFactory factory, BridaNia.Model.UI.IWidget parentWidget, int? indexInParent = null) where WidgetDescriptor : ICustomWidgetDescriptor
        {
            var first = ((ICustomWidget)parentWidget).Placeholders.First();
            return factory.CreateWidget<WidgetDescriptor>((IObjectWithWidgets)first, indexInParent);
        }

        /// <summary>
        /// This overload places the widget the same way as the one above and also returns the
        /// created descriptor through the out parameter.
        /// </summary>
        public static ICustomWidget CreateWidget<WidgetDescriptor>(this IWidgetFactory factory, BridaNia.Model.UI.IWidget parentWidget, out WidgetDescriptor descriptor, int? indexInParent = null) where WidgetDescriptor : ICustomWidgetDescriptor
        {
            var first = ((ICustomWidget)parentWidget).Placeholders.First();
            return factory.CreateWidget((IObjectWithWidgets)first, out descriptor, indexInParent);
        }

        public static bool IsValid(this BridaNia.Model.IExpression expr)
        {
            return ((IExpression)expr).IsValid;
        }

        public static IWidgetDataSource TryGetDataSource(this IDataSourceOperationsProvider provider, BridaNia.Model.IExpression expr)
        {
            return provider.TryGetDataSource((IExpression)expr);
        }

        public static bool? AsBoolean(this BridaNia.Model.IExpression expr)
        {
            return ((IExpression)expr).AsBoolean();
        }

        public static string TryGetPreviewText(this BridaNia.Model.IExpression expr)
        {
            return ((IExpression)expr).TryGetPreviewText();
        }

        /// <summary>
        /// The action runs at least once, even when the timeout is zero. The deadline is checked
        /// only after each sleep. With a 100 ms interval and a 250 ms timeout, the action runs at
        /// about 0, 100 and 200 ms, and the method returns false after about 300 ms.
        /// </summary>
        public static bool WaitFor(this Func<bool> action, TimeSpan poolingInterval, TimeSpan timeout)
        {
            var start = DateTime.Now;
            do
            {
                if (action())
                    return true;
                // The interval is clamped to the range Thread.Sleep accepts in milliseconds. A
                // negative TimeSpan becomes 0, and anything above int.MaxValue ms is capped.
                Thread.Sleep((int)Math.Max(0, Math.Min(int.MaxValue, poolingInterval.TotalMilliseconds)));
            } while (DateTime.Now - start < timeout);

            return false;
        }

        public static TEnum ParseEnum<TEnum>(this string value)
        {
            return ReflectionExtensions.ParseEnum<TEnum>(value);
        }
    }
}
