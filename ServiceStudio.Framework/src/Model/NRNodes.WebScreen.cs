/*
 * Adds screen behaviour to the partial WebScreen class, covering verification, parameter wiring,
 * property visibility, import fix-up and translations. Verification flags a duplicate when a
 * screen with a custom URL has the same page name, ignoring case, as another screen in the same
 * module. When a property is created on a widget inside iterated lists, entity identifier input
 * parameters are created or reused. Their arguments under that widget are then bound to the list's
 * current record identifier. Property visibility and import fix-up depend on whether the owning
 * module is reactive and on the DynamicTitles model feature, and translations are kept in step
 * between Title and TitleExpression.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Serialization;
using System.Xml.Serialization;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        /// <summary>
        /// This class represents a web screen in ODC Studio.
        /// </summary>
        public sealed partial class WebScreen : AbstractWebInteractiveContentNode, BridaNia.Model.UI.IScreen, BridaNia.Model.UI.Mobile.IMobileScreen,
            ServiceStudio.Model.Interfaces.IWebScreenWithCustomURL, ServiceStudio.Model.Interfaces.IWebScreen,
            ServiceStudio.Model.Interfaces.IObjectWithCustomCreateForProperty, ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning
        {
            private void CheckDuplicatedPageNameValues(Action<VerifyMessage> addMessage)
            {
                // The check applies only when a custom URL is on and a page name is set, so
                // screens that use their default name never raise this message themselves.
                if (!CustomURL || PageName.IsNullOrEmpty()) return;
                
                // Own messages already cached with the duplicate page name id mean the scan over
                // all screens is skipped, so the message is not added a second time.
                var errorsAlreadyInCache = VerifyCache.OwnMessages?.Where(e => e.Id.Equals(VerifyMessageId.SEODuplicatedPageName.Id));
                if (errorsAlreadyInCache.IsNullOrEmpty())
                {
                    // Every WebScreen in the owning module is compared, whether or not it has a
                    // custom URL.
                    var screens = OwnerESpace.GetAllChildrenOfType<WebScreen>();
                    foreach (var s in screens)
                    {
                        // The screen itself is skipped by key, so it is never reported as its own
                        // duplicate.
                        if (s.Key == Key) continue;

                        // Because of the guard at the top, myURL here is always PageName; the
                        // other screen uses its PageName only when its custom URL is on and the
                        // page name is set, and its Name otherwise. For example, PageName "Orders"
                        // matches another screen named "orders" that has no custom URL.
                        string myURL = CustomURL && !PageName.IsNullOrEmpty() ? PageName : Name;
                        string other = s.CustomURL && !s.PageName.IsNullOrEmpty() ? s.PageName : s.Name;
                        if (StringUtils.EqualsIgnoreCase(myURL, other))
                        {
                            // One message is added for each clashing screen, so two clashes give
                            // two messages on this screen's PageName property.
                            addMessage(new VerifyMessage(this, PageNamePropertyDescriptor, VerifyMessageId.SEODuplicatedPageName, Name));
                        }
                    }
                }
            }
            #region IObjectWithCustomCreateForProperty

            void IObjectWithCustomCreateForProperty.CustomizeAfterCreateAndSetProperty(AbstractObject targetObj, PropertyDescriptor prop)
            {
                // Creating a property by drag and drop finishes by wiring identifier parameters to
                // the target widget.
                CreateIdParameterIfNeeded(targetObj, prop);
            }

            /// <summary>
            /// If the new Input has the same type as an existing Id, create the new input as its pair
            /// </summary>
            private void CreateIdParameterIfNeeded(AbstractObject targetObj, PropertyDescriptor prop)
            {
                NRWebWidgets.AbstractTopLevelWidget topLevel;
                // Nothing happens unless the target is a top-level widget or sits inside one.
                if ((topLevel = targetObj.FindParentOrSelf<NRWebWidgets.AbstractTopLevelWidget>()) != null)
                {
                    // Get lists being iterated
                    var lists = topLevel.GetListsBeingIterated();

                    // Set pretty name if widget is not inside multiple nested lists
                    bool setPrettyName = lists.Count == 1;

                    // Case when list is being iterated by a data source
                    foreach (var list in lists)
                    {
                        // With this feature on and input parameters present, each list goes
                        // through the existing-parameter path, and the continue skips the data-set
                        // path below.
                        if (FeaturesProvider.Values.PGE_CreateDetailsScreenFromExistingDataSource && InputParameters != null)
                        {
                            UpdateIdParametersFromExistingDataSource(list, topLevel, setPrettyName);
                            continue;
                        }
                        
                        // The associated object is preferred, and the referenced object is used
                        // when there is none.
                        var associatedObjFromList = list.GetAssociatedObject() ?? list.GetReferencedObject();
                        if (associatedObjFromList != null)
                        {
                            // Case when list is being iterated by a data set, action or aggregate. Get master entity
                            if (associatedObjFromList is Nodes.AbstractDataSet dsFromList)
                            {
                                var entity = dsFromList.GetMasterEntity();
                                // A null parameter is passed, so a new identifier input is created
                                // for the data set's master entity.
                                CreateOrUpdateIdParameter(entity, null, list, topLevel, setPrettyName);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Set the Current.Id parameters to DS rec.Id and list being iterated.
            /// </summary>
            private void UpdateIdParametersFromExistingDataSource(ServiceStudio.PluginAPI.Model.IExpression list, NRWebWidgets.AbstractTopLevelWidget widget, bool setPrettyName)
            {
                foreach (var inputVar in this.InputParameters)
                {
                    // Only inputs typed as an entity identifier are handled; the parent of that
                    // type is cast to the entity whose identifier it is.
                    if (inputVar.Type is EntityIdentifierType)
                    {
                        var parent = (AbstractEntity)inputVar.Type.GetParent();
                        CreateOrUpdateIdParameter(parent, inputVar, list, widget, setPrettyName);
                    }
                }
            }

            /// <summary>
            /// Does nothing when the entity is null or has no identifier attribute; otherwise it
            /// may rename the screen, creates the parameter if none was given, and sets argument
            /// values.
            /// </summary>
            private void CreateOrUpdateIdParameter(AbstractEntity entity, Variables.SerializableInputParameter inputVar, ServiceStudio.PluginAPI.Model.IExpression list,  NRWebWidgets.AbstractTopLevelWidget widget, bool setPrettyName)
            {
                if (entity != null)
                {
                    var idAttribute = entity.GetIdentifier();
                    if (idAttribute != null)
                    {
                        // The rename happens only when exactly one list is iterated and the screen
                        // still has its default name, so a name the user chose is kept.
                        if (setPrettyName && HasDefaultName())
                        {
                            // Base on the master entity, set the name of the Web Screen.
                            // The list being iterated may not be the master entity, but to avoid changing the name repeatedly we use the entity
                            SetName(entity.PrettyName);
                        }

                        // Whether reused or new, each Argument referring to the parameter inside
                        // this same widget gets the list's display text without whitespace plus
                        // ".Current.Entity.Identifier"; for list "GetCustomers.List" with entity
                        // Customer and identifier Id this gives
                        // "GetCustomers.List.Current.Customer.Id".
                        if (inputVar == null)
                        {
                            // A new parameter is named entity name plus identifier name, e.g.
                            // "CustomerId", put first among the inputs, typed as the entity
                            // identifier and not mandatory.
                            inputVar = new Variables.SerializableInputParameter(this, entity.Name + idAttribute.Name);
                            inputVar.MoveToNewAbsoluteIndex(0);
                            inputVar.Type = entity.IdentifierType;
                            inputVar.IsMandatory = false;
                        }
                        
                        // Find argument referrers. If argument was created with drag and drop, the referrer parent will be a widget
                        // If argument is explicitly used somewhere else (ex: parameter is being used by two widgets, screen is a Master) 
                        // then we won't add the value automatically
                        inputVar.ReferersOfType<Argument>()
                            .Where(r => r.FindParent<NRWebWidgets.AbstractTopLevelWidget>() == widget)
                            .Apply(refr => {refr.SetValue(list.DisplayValue.WithoutWhiteSpace() + ".Current." + entity.Name + "." + idAttribute.Name); });
                    }
                }
            }

            #endregion
            
            internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
            {
                // Title and TitleExpression are mutually exclusive: Title shows only when
                // DynamicTitles cannot be loaded, and TitleExpression only when it can.
                if (prop == TitlePropertyDescriptor)
                {
                    return !ModelFeatures.ModelFeatures.CanBeLoaded(ModelFeatures.ModelFeatures.DynamicTitles) && base.PropertyIsUserVisible(prop);
                }

                if (prop == TitleExpressionPropertyDescriptor)
                {
                    return ModelFeatures.ModelFeatures.CanBeLoaded(ModelFeatures.ModelFeatures.DynamicTitles) && base.PropertyIsUserVisible(prop);
                }

                return base.PropertyIsUserVisible(prop);
            }

            internal override bool PropertyIsVisibleInProperties(PropertyDescriptor prop)
            {
                if (prop == PublicPropertyDescriptor)
                {
                    // Public shows in reactive modules, or anywhere when MobilePublicNRScreens can
                    // be loaded.
                    return (this.OwnerESpace.IsReactiveEspace || ModelFeatures.ModelFeatures.CanBeLoaded(ModelFeatures.ModelFeatures.MobilePublicNRScreens)) && base.PropertyIsVisibleInProperties(prop);
                }

                if (prop == CustomURLPropertyDescriptor)
                {
                    return OwnerESpace.IsReactiveEspace && base.PropertyIsVisibleInProperties(prop);
                }

                if (prop == PageNamePropertyDescriptor 
                    || prop == URLStructurePropertyDescriptor)
                {
                    // PageName and URLStructure also need CustomURL on, so turning it off hides
                    // them.
                    return OwnerESpace.IsReactiveEspace
                        && CustomURL
                        && base.PropertyIsVisibleInProperties(prop);
                }

                return base.PropertyIsVisibleInProperties(prop);
            }

            /// <summary>
            /// The help id key page of this object.
            /// </summary>
            /// <value>The help id.</value>
            public override int HelpId => 30078;
            public override int PropertyHelpId => 30079;
            /// <summary>
            /// Exposes AllWidgets through the IWebScreen interface.
            /// </summary>
            IEnumerable<ServiceStudio.Model.Interfaces.IWidget> ServiceStudio.Model.Interfaces.IWebScreen.AllWidgets { get { return AllWidgets; } }

            /// <summary>
            /// Fixes details on the method after importing.
            /// </summary>
            /// <param name="importer">The importer.</param>
            /// <param name="target">The target.</param>
            internal override void FixOnImport(Importer importer, IImportTarget target)
            {
                base.FixOnImport(importer, target);
                
                // In a non-reactive module all four URL-related properties are reset to their
                // defaults, so imported values that those modules do not show are not kept.
                if (!OwnerESpace.IsReactiveEspace)
                {
                    Public = false;
                    CustomURL = false;
                    PageName = null;
                    URLStructure = URLStructure.Default;
                }
            }

            /// <summary>
            /// Adds the model features usages.
            /// </summary>
            /// <param name="addUsage">The add usage.</param>
            internal override void AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
            {
                base.AddModelFeaturesUsages(addUsage);
                // DynamicTitles is reported as used only when TitleExpression exists and is not a
                // plain text literal.
                if (TitleExpression != null && !TitleExpression.IsTextLiteral())
                {
                    addUsage(ModelFeatures.ModelFeatures.DynamicTitles,
                        TitleExpressionPropertyDescriptor);
                }
            }

            public override bool CreateOrUpdateTranslation(CultureInfo culture, string resourceName, string value)
            {
                // A literal TitleExpression text with DynamicTitles loadable is also written to
                // "Title". The recursive call cannot loop back, since its "Title" branch requires
                // DynamicTitles not to be loadable.
                if (resourceName.StartsWith("TitleExpression") && TitleExpression.IsTextLiteral() &&
                    ModelFeatures.ModelFeatures.CanBeLoaded(ModelFeatures.ModelFeatures.DynamicTitles))
                {
                    CreateOrUpdateTranslation(culture, "Title", value);
                }
                else if (resourceName.Equals("Title") && TitleExpression != null &&
                         !ModelFeatures.ModelFeatures.CanBeLoaded(ModelFeatures.ModelFeatures.DynamicTitles))
                {
                    // With DynamicTitles not loadable, a "Title" translation is copied to every
                    // TitleExpression text resource; those calls fail the first branch's feature
                    // test, so they do not recurse again.
                    TitleExpression.ApplyToTextResources((resName, type, defaultValue) =>
                    {
                        if (resName.StartsWith("TitleExpression"))
                        {
                            CreateOrUpdateTranslation(culture, resName, value);
                        }
                    });
                }

                // The translation requested is always also passed to the base class, after any
                // mirroring above.
                return base.CreateOrUpdateTranslation(culture, resourceName, value);
            }
        }
    }
}
