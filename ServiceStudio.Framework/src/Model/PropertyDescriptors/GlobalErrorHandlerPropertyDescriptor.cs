/*
 * Drives the global exception handler property of an ESpace. Its predefined values are the base
 * list plus, for eSpaces not on the new runtime, an entry that turns on the theme error handler.
 * Setting a concrete handler turns that flag off. While the flag is set and no handler is stored,
 * the property displays the theme label.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors.Properties;

namespace ServiceStudio.Model.PropertyDescriptors {
    public class GlobalErrorHandlerPropertyDescriptor : 
            ReferedByNamePropertyDescriptor<ESpace, IExceptionHandler>,
            IGlobalErrorHandlerPropertyDescriptor {
        public GlobalErrorHandlerPropertyDescriptor(PropertyDescriptorInfo info,
            Func<ESpace, PropertyMetadata> metadataGetter,
            Func<ESpace, IExceptionHandler> propertyGetter,
            Action<ESpace, IExceptionHandler> propertySetter, Func<ESpace, PreviousValue> previousValueGetter,
            Action<ESpace, PreviousValue> previousValueSetter) : base(info, metadataGetter, propertyGetter,
            propertySetter, previousValueGetter, previousValueSetter) {
        }

        protected override bool HasPredefinedValuesIgnoringProviders(IObject obj) {
            return true;
        }

        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(IObject obj, global::ServiceStudio.PluginAPI.Model.IContext context) {
            // The entry's value is an action, run with the presenter context, that sets
            // UseThemeErrorHandler inside a command named "Change Theme Error Handler". It does
            // not store a handler.
            var option = new PredefinedValue(useThemeErrorHandlerMessage, Icon.Empty, new Action<Presenter.PresenterContext>(presenterContext => {
                Command.Execute(presenterContext, "Change Theme Error Handler", () => {
                    obj.OwnerESpace.UseThemeErrorHandler = true;
                });
            }), false, false);
            var baseCollection = base.GetPredefinedValuesIgnoringProviders( obj, context);
            // eSpaces on the new runtime get only the base values.
            return !obj.OwnerESpace.IsNewRuntime ? 
                baseCollection.Concat(option) : 
                baseCollection;
        }

        protected override CommandResult SetValue(ESpace eSpace, object propValue) {
            // The flag is cleared before the value is stored, so picking any value through this
            // setter leaves the theme handler off.
            eSpace.UseThemeErrorHandler = false;
            return base.SetValue(eSpace, propValue);
        }
        
        protected override string GetStringRepresentation(IObject obj, object propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo) {
            // Both conditions are needed. A stored handler is shown normally even when the flag is
            // set.
            if(obj.OwnerESpace.UseThemeErrorHandler && propValue == null) {
                return useThemeErrorHandlerMessage;    
            }
            return base.GetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
        }
        
        /// <summary>
        /// The same text labels the predefined option and the displayed value, so the selected
        /// entry matches what is shown.
        /// </summary>
        private static string useThemeErrorHandlerMessage = "(Theme Exception Handler)";
    }
}
