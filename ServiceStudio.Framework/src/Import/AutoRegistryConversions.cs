/*
 * Adapts untyped conversions between text and model objects into typed ones. Each base-class entry
 * point takes an AbstractObject, casts it to the concrete target or source type, and forwards it
 * to a typed abstract method that concrete conversions implement. Only the to-text path checks the
 * object's kind before casting.
 */
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Import
{
    public abstract partial class AutoRegistryConversionFromText<ConcreteConversion, TargetType> : AutoRegistryConversionFromText<ConcreteConversion>
            where ConcreteConversion : AutoRegistryConversionFromText<ConcreteConversion, TargetType>, new()
            where TargetType : AbstractObject {
        /// <summary>
        /// Sealed, so subclasses implement only the typed overload; an object of another type fails
        /// here with InvalidCastException.
        /// </summary>
        protected sealed override void InnerConvert(AbstractObject obj, string text) => InnerConvert((TargetType)obj, text);

        protected abstract void InnerConvert(TargetType obj, string text);
    }

    public abstract partial class AutoRegistryConversionToText<ConcreteConversion, SourceType> : AutoRegistryConversionToText<ConcreteConversion>
            where ConcreteConversion : AutoRegistryConversionToText<ConcreteConversion, SourceType>, new()
            where SourceType : AbstractObject {
        public sealed override string Convert(AbstractObject obj) {
            // The object's kind is checked against SourceKind before the cast.
            obj.AbstractObjectKind.MustBe(SourceKind);
            return Convert((SourceType)obj);
        }

        protected abstract string Convert(SourceType obj);
    }
}
