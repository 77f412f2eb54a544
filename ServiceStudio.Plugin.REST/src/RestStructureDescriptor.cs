/*
 * Describes REST structures, the containers used for method input and output whose generic parent
 * descriptor is RestClientDescriptor. It adds no properties of its own, so its property lists,
 * update handling and validation come down to the base behavior and an early return for
 * uninitialized objects. It links the descriptor to the IRestStructure interface and the
 * RestStructure class, and it takes its eSpace tab from RestStructure's Kind singleton. The
 * attribute descriptor names this type as its parent structure descriptor.
 */
using System;
using System.Collections.Generic;


using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using UpdateReason = ServiceStudio.PluginAPI.UpdateReason;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Dialogs;

using BridaNia.Model.Plugins;
using BridaNia.Model;

using ServiceStudio.PluginAPI.Descriptors.Properties;

using BridaNia.Model.Data;
using BridaNia.Model.Types;
using BridaNia.Communication.Rest;
using BridaNia.MetaModel;
using ServiceStudio.Plugin.REST.Enumerations;

namespace ServiceStudio.Plugin.REST
{
    [CustomServiceStudioObject(
        DisplayName = "Structure",
        Description = "Structure used in input and output arguments of REST API Methods.",
        CommandsInGroupOrder = 1)]
    [CustomObject("{F77E6398-A153-4121-ABE5-0BAD28FA8628}")]
    internal sealed class RestStructureDescriptor : CustomStructureDescriptor<RestStructureDescriptor, RestClientDescriptor>
    {
        /// <summary>
        /// Returns a fixed help identifier for every structure, whatever object is passed.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj)
        {
            return "30057";
        }

        /// <summary>
        /// Yields nothing, so a structure has only the base properties and no extra ones.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield break;
        }

        /// <summary>
        /// Returns early until the object is initialized, so updates made during construction are
        /// ignored.
        /// </summary>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            if (!obj.IsInitialized)
            {
                return;
            }

            // The cast assumes the object implements IRestStructure; any other object throws
            // InvalidCastException.
            IRestStructure model = (IRestStructure)obj;

            switch (((AbstractProperty)property).Name)
            {
            }
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            IRestStructure model = (IRestStructure)obj;

            switch (((AbstractProperty)property).Name)
            {
            }
        }

        #region Helpers

        private String GetHelpUrl(IRestStructure obj)
        {
            return GetHelpUrl((ICustomObject)obj);
        }

        private String GetHelpUrlForProperties(IRestStructure obj, String propertyName)
        {
            return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        #endregion

        #region IHasObjectGroup

        /// <summary>
        /// This is the interface that OnPropertyUpdate and ValidateProperty cast objects to.
        /// </summary>
        public override Type ConcreteInterfaceType
        {
            get
            {
                return typeof(IRestStructure);
            }
        }

        /// <summary>
        /// RestStructure is the model class whose Kind singleton also supplies the tab below.
        /// </summary>
        public override Type ConcreteClassType
        {
            get
            {
                return typeof(RestStructure);
            }
        }

        /// <summary>
        /// The tab is read from RestStructure's Kind, so the descriptor and its model object always
        /// report the same tab.
        /// </summary>
        public override string GetESpaceTab()
        {
            return RestStructure.Kind.Instance.ESpaceTreeTab;
        }

        #endregion
    }
}
