/*
 * Gives lazy views over parts of the eSpace: the names kept by its previous-value holders, the
 * referenceable elements it owns, and the roles it can see. Each member is an iterator, so nothing
 * is gathered up front and the fields are read only when the caller enumerates, reflecting their
 * state at that moment.
 */
using System.Collections.Generic;
using BridaNia.Model.Applications;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject,
        IModule,
        IEspace,
        ICustomCommandTarget,
        IObjectWithDestinationProperty,
        IObjectWithPropertiesReferedByName,
        IObjectWithIdentifier,
        IDraggableType,
        ICompoundDataTypeProvider,
        ITopLevelReferenceableElementParent,
        IObjectWithDescription,
        IObjectWithInvisibleWebStyleSheet,
        IObjectWithCustomizableIcon,
        IObjectWithTopLevelJsController,
        IObjectWithJsController,
        IObjectWithJsModule,
        IObjectWithTopLevelJsModel,
        IObjectWithJsModel,
        IObjectWithServerSideController,
        IObjectWithScriptDependencies,
        IObjectWithClientEntities,
        IObjectWithClientVariables,
        IObjectWithWritableName,
        IObjectWithEntities
    {
        #region Previous Values

        /// <summary>
        /// Yields the PreviousName of each non-null holder in a fixed order: default theme,
        /// new-runtime default theme, default screen, splash screen, global error handler. With
        /// only the default screen and splash screen holders set, it yields two names, the screen's
        /// first.
        /// </summary>
        internal IEnumerable<string> PreviousNames
        {
            get
            {
                if (PreviousDefaultThemeValue != null)
                {
                    yield return PreviousDefaultThemeValue.PreviousName;
                }
                if (PreviousDefaultThemeNewRuntimeValue != null)
                {
                    yield return PreviousDefaultThemeNewRuntimeValue.PreviousName;
                }
                if (PreviousDefaultScreenValue != null)
                {
                    yield return PreviousDefaultScreenValue.PreviousName;
                }
                if (PreviousSplashScreenValue != null)
                {
                    yield return PreviousSplashScreenValue.PreviousName;
                }
                if (PreviousGlobalErrorHandlerValue != null)
                {
                    yield return PreviousGlobalErrorHandlerValue.PreviousName;
                }
            }
        }

        #endregion

        #region IEnumerable<AbstractObject>

        /// <summary>
        /// Metadata objects come first, then each non-null theme, screen or handler field; null
        /// fields are skipped, so an eSpace with no metadata and none of these set yields nothing.
        /// </summary>
        internal IEnumerable<AbstractObject> OwnedReferenceableElements
        {
            get
            {
                foreach (AbstractObject obj in GetMetadataObjects())
                {
                    yield return obj;
                }
                if (_defaultTheme != null)
                {
                    yield return _defaultTheme;
                }
                if (_defaultThemeNewRuntime != null)
                {
                    yield return _defaultThemeNewRuntime;
                }
                if (_defaultScreen != null)
                {
                    // The screen and error handler fields are cast to IObject to reach their
                    // AbstractObject form, while the two theme fields are yielded as they are.
                    yield return ((IObject)_defaultScreen).AsAbstractObject;
                }
                if (_splashScreen != null)
                {
                    yield return ((IObject)_splashScreen).AsAbstractObject;
                }
                if (_globalErrorHandler != null)
                {
                    yield return ((IObject)_globalErrorHandler).AsAbstractObject;
                }
            }
        }

        /// <summary>
        /// Returns Metadata as is, with no copy or filtering.
        /// </summary>
        private IEnumerable<AbstractMetadata> GetMetadataObjects()
        { return this.Metadata; }

        #endregion

        #region Roles

        /// <summary>
        /// Yields the eSpace's own roles first, then the ReferenceRoles of each reference in the
        /// order References lists them; a reference with no roles adds nothing.
        /// </summary>
        public IEnumerable<AbstractRole> GetAllRoles()
        {
            foreach (Role role in Roles)
            {
                yield return role;
            }

            foreach (Reference reference in References)
            {
                foreach (ReferenceRole role in reference.ReferenceRoles)
                {
                    yield return role;
                }
            }

        }
        #endregion
    }
}
