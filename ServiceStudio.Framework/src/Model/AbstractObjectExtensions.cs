/*
 * Provides extension helpers for model objects. They cover a generic cast, a mapping of an
 * object's merge or import state and of refresh reasons onto plugin update reasons, and a check on
 * whether a web block instance's source block sits under a reference with one of two known keys.
 */
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static class AbstractObjectExtensions
    {
        /// <summary>
        /// The object seen as a T (a model object as one of its API interfaces, a parent as its
        /// known type); null stays null and an object of another type throws InvalidCastException.
        /// </summary>
        public static T As<T>(this object obj)
        {
            return (T)obj;
        }

        public static PluginAPI.UpdateReason GetUpdateReason(this AbstractObject obj)
        {
            // Merging is checked before importing, so an object that is doing both reports Merge.
            if (obj.IsMerging) return PluginAPI.UpdateReason.Merge;
            if (obj.IsImporting) return PluginAPI.UpdateReason.Import;
            return PluginAPI.UpdateReason.ModelHandling;
        }

        public static PluginAPI.UpdateReason ToUpdateReason(this RefreshReason reason)
        {
            switch (reason)
            {
                case RefreshReason.ImportedObject:
                    return PluginAPI.UpdateReason.Import;
                case RefreshReason.MergedObject:
                    return PluginAPI.UpdateReason.Merge;
                case RefreshReason.ChangedProperty:
                    return PluginAPI.UpdateReason.ModelHandling;
                // Any RefreshReason not listed above throws NotImplementedException.
                default:
                    throw new System.NotImplementedException();
            }
        }

        public static bool IsBridaNiaUIOrBridaNiaCharts(this AbstractObject obj)
        {
            // Null when the object is not a web block instance, has no source block, or that block
            // has no Reference parent; each of these cases returns false.
            var reference = (obj.GetSourceWebBlock()?.FindParent<Reference>());
            return reference != null &&
                   (reference.ReferenceKey.Equals(BridaNia.RuntimeCommon.Constants.SilkMobile) ||
                    reference.ReferenceKey.Equals(BridaNia.RuntimeCommon.Constants.MobileChartsESpaceKey));
        }

        public static AbstractObject GetSourceWebBlock(this AbstractObject obj)
        {
            var webblockInstanceWidget = obj as IWebBlockInstanceWidget;

            return webblockInstanceWidget?.SourceWebBlock?.AsAbstractObject;
        }
    }
}
