/*
 * Shows a read-only URL pattern property on reactive web screens. The pattern is built from the
 * page name and the input parameters, and the property is placed right after the URL structure
 * property. The pattern is recomputed from the screen each time it is read, through one shared
 * descriptor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyExtenders
{
    public sealed class URLPatternPropertyExtender : AutoRegistryPropertyExtender<URLPatternPropertyExtender, WebScreen>
    {
        /// <summary>
        /// Recurses over the parameters, so the depth equals the parameter count. Each call renders
        /// the first parameter and appends the result for the rest. An empty sequence returns an
        /// empty string.
        /// </summary>
        private static string  GetURLpattern(WebScreen screen, IEnumerable<SerializableInputParameter> inputParams)
        {
            if (inputParams.IsEmpty())
            {
                return "";
            }
            var inputParam = inputParams.First();
            string restOfparams = GetURLpattern(screen, inputParams.Skip(1));
            // The looked-up resource text follows a parameter only when later parameters produce
            // output.
            string template = restOfparams.IsNullOrEmpty() ? "" : StringResources.LookupString(201675);
            string str   = inputParam.Name;
            string value = PresenterConstants.URLPatternExtenderFormats.RawValuePrefix + inputParam.Name + PresenterConstants.URLPatternExtenderFormats.RawValueSuffix;
            // With a query string the parameter name, the query control and the wrapped raw value
            // are written. Otherwise only the query-only control and the raw value are written.
            string text  = screen.URLStructure == BridaNia.Model.Implementation.Enumerations.URLStructure.QueryString ? (str + PresenterConstants.URLPatternExtenderFormats.QueryControl + value + template) : (PresenterConstants.URLPatternExtenderFormats.QueryOnlyControl + value);
            string text2;
            // Only optional parameters outside the query-string structure get the separator
            // prefix.
            if (screen.URLStructure == BridaNia.Model.Implementation.Enumerations.URLStructure.QueryString || inputParam.IsMandatory)
            {
                text2 = "";
            }
            else
            {
                text2 = PresenterConstants.URLPatternExtenderFormats.Separator;
            }
            // The empty suffix comes after the rest of the pattern, so the later parameters sit
            // inside the optional part. For example, with optional a then b, a's prefix opens,
            // then b's part, then b's suffix, then a's suffix.
            string suffix = screen.URLStructure != BridaNia.Model.Implementation.Enumerations.URLStructure.QueryString && !inputParam.IsMandatory ? PresenterConstants.URLPatternExtenderFormats.EmptySuffix : "";
            return text2 + text + restOfparams + suffix;
        }

        private static string ConstructUrlPattern(WebScreen screen)
        {
            // Falls back to the screen name when no page name is set.
            string screenPageName = screen.PageName ?? screen.Name;
            string inputParams = GetURLpattern(screen, screen.InputParameters);
            // The empty control goes between the page name and the parameters only in the
            // query-string structure, and only when there is at least one parameter.
            string emptyControl = inputParams.IsNullOrEmpty() ? "" : screen.URLStructure == BridaNia.Model.Implementation.Enumerations.URLStructure.QueryString ? PresenterConstants.URLPatternExtenderFormats.EmptyControl : "";
            return screenPageName + emptyControl + inputParams;
        }

        /// <summary>
        /// One shared descriptor serves every screen. Its getter rebuilds the pattern for whichever
        /// screen it is read from.
        /// </summary>
        private static PropertyDescriptor URLPattern = new StringPropertyDescriptor<WebScreen>(new ReadOnlyPropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.AdvanceableText, PresenterConstants.PropertyDescriptions.URLPatternTitle, PresenterConstants.PropertyDescriptions.URLPatternDescription, true), null, webScreen => URLPatternPropertyExtender.ConstructUrlPattern(webScreen), null);

        protected override IEnumerable<PropertyDescriptor> GetProperties(WebScreen screen, MergeContext mergeContext, bool forFindText)
        {
            // The property is offered only when the SEO reactive feature is usable for the
            // screen's module and that module is reactive. Otherwise the method yields nothing.
            if (ModelFeaturesExtensions.CanBeUsedInServiceStudio(ModelFeatures.ModelFeatures.SEOReactive, ServiceStudio.Runtime.Instance.GetAggregator(screen.OwnerESpace)) && (screen.OwnerESpace.IsReactiveEspace))
            {
                PropertyDescriptor propertyDescriptor = URLPatternPropertyExtender.URLPattern;
                yield return propertyDescriptor;
            }
            yield break;
        }

        protected override IEnumerable<IPropertyDescriptor> CustomizePropertiesOrder(WebScreen screen, List<IPropertyDescriptor> properties)
        {
            // The check is needed because the property is absent when GetProperties yielded
            // nothing.
            if (properties.Contains(URLPatternPropertyExtender.URLPattern))
            {
                properties.MoveAfter(URLPatternPropertyExtender.URLPattern, WebScreen.URLStructurePropertyDescriptor);
            }
            return properties;
        }
    }
}
