/*
 * Places emails in flows whose theme stylesheets stay within a size limit. A flow is compatible
 * when the UTF-8 byte count of its theme's stylesheet, plus those of its base themes, is at most
 * CssThreshold. If the target flow is too heavy, creation and instantiation move to the eSpace's
 * best compatible flow. Failing that, they use a new Emails flow, whose theme is a compatible
 * existing theme or a new EmailTheme with built-in CSS. One shared instance is built in the static
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.Enumerations;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Plugins.Templates.Common;
using ServiceStudio.Plugins.Templates.Common.Model;
using System.Text;

namespace ServiceStudio.Plugin.ScreenTemplates
{
    class EmailTemplatesManager : UIFlowNodeTemplatesManager<IEmail>
    {
        /// <summary>
        /// Shared instance, set once by the static constructor, since the constructor is protected.
        /// </summary>
        internal static EmailTemplatesManager Instance { get; }
        static EmailTemplatesManager()
        {
            Instance = new EmailTemplatesManager(new TemplatesService());
        }

        protected EmailTemplatesManager(TemplatesService service) : base(service, Assembly.GetCallingAssembly()?.GetName()?.Name) { }
        protected internal override string NodeName => "Email";

        /// <summary>
        /// A bundle is loaded only if it holds at least one email template.
        /// </summary>
        protected override bool CanLoadTemplateModule(TemplatesBundle templateBundle) =>
            templateBundle.EmailTemplates.Any();

        /// <summary>
        /// Creates the email in the given flow when compatible; otherwise in the eSpace's best
        /// compatible flow, or in a newly created Emails flow.
        /// </summary>
        protected internal override IEmail CreateNode(IUIFlow targetFlow, string name)
        {
            if (IsCompatible(targetFlow))
                return targetFlow.CreateEmail(name);
            var eSpace = targetFlow.GetESpace();
            targetFlow = GetCompatibleFlow(eSpace) ?? CreateCompatibleFlow(eSpace);
            return targetFlow.CreateEmail(name);
        }

        protected override IEnumerable<IEmail> InnerInstantiateTemplateNodes(IUIFlow targetFlow, IEnumerable<IEmail> templateNodes)
        {
            List<IEmail> result = new List<IEmail>();
            // After a switch, targetFlow holds the replacement, so later nodes are checked against
            // it rather than the flow passed in.
            foreach (var templateNode in templateNodes)
            {
                if (IsCompatible(targetFlow))
                    result.Add(targetFlow.Instantiate(templateNode));
                else
                {
                    var eSpace = targetFlow.GetESpace();
                    targetFlow = GetCompatibleFlow(eSpace) ?? CreateCompatibleFlow(eSpace);
                    result.Add(targetFlow.Instantiate(templateNode));
                }
            }

            return result;
        }

        /// <summary>
        /// Bundles are returned unchanged, whatever the segmentation kind.
        /// </summary>
        protected override IEnumerable<TemplatesBundle> ApplyFiltering(SegmentationKind kind, IList<TemplatesBundle> templatesBundle) => templatesBundle;

        /// <summary>
        /// Upper limit, in UTF-8 bytes, for a theme's stylesheet together with its base themes.
        /// </summary>
        internal const int CssThreshold = 14_164;
        private static int GetAggregatedStyleSheetSize(IThemeSignature theme)
        {
            var length = 0;
            // Walks up the base-theme chain and stops at the first null theme or null StyleSheet.
            // For example, a 10,000-byte theme over a 5,000-byte base totals 15,000, which is
            // above 14,164, so the theme is incompatible.
            for (; theme != null && theme.StyleSheet != null; theme = theme.BaseTheme)
            {
                length += GetStyleSheetSize(theme);
            }

            return length;
        }

        private static int GetStyleSheetSize(string stylesheet) => Encoding.UTF8.GetByteCount(stylesheet); 

        private static int GetStyleSheetSize(IThemeSignature theme) => GetStyleSheetSize(theme.StyleSheet);
        
        protected internal static bool IsCompatible(IThemeSignature theme) => GetAggregatedStyleSheetSize(theme) <= CssThreshold; 

        /// <summary>
        /// Uses the flow's own theme, or the applicable one when none is set; a null theme sums to
        /// zero bytes and so counts as compatible.
        /// </summary>
        protected internal static bool IsCompatible(IUIFlow flow) => IsCompatible(flow.Theme ?? flow.GetApplicableTheme());

        /// <summary>
        /// Themes whose names start with EmailTheme come first, because the descending sort on a
        /// bool puts true first. Ties go by name, and null is returned when no theme fits.
        /// </summary>
        protected internal static IThemeSignature GetCompatibleTheme(IESpace eSpace) => GetCompatibleThemes(eSpace)
            .OrderByDescending(theme => theme.Name.StartsWith(DefaultEmailThemeName))
            .ThenBy(theme => theme.Name)
            .FirstOrDefault();

        private static IEnumerable<IThemeSignature> GetCompatibleThemes(IESpace eSpace) => eSpace.GetAllDescendantsOfType<IThemeSignature>().Where(IsCompatible);

        /// <summary>
        /// Same ordering as for themes, favouring names that start with Emails.
        /// </summary>
        protected internal static IUIFlow GetCompatibleFlow(IESpace eSpace) => GetCompatibleFlows(eSpace)
            .OrderByDescending(flow => flow.Name.StartsWith(DefaultEmailFlowName))
            .ThenBy(flow => flow.Name)
            .FirstOrDefault();

        private static IEnumerable<IUIFlow> GetCompatibleFlows(IESpace eSpace) => eSpace.GetAllDescendantsOfType<IUIFlow>().Where(IsCompatible);

        private static IThemeSignature CreateCompatibleTheme(IESpace eSpace)
        {
            // The cast gives access to GridType; with no base theme, the new theme's size is the
            // built-in CSS alone.
            var theme = (IMobileTheme)eSpace.CreateMobileTheme(DefaultEmailThemeName);
            theme.BaseTheme = null;    // classes for email don't use a template theme
            theme.GridType = BridaNia.Model.Enumerations.GridType.Responsive;   // responsive should be used
            theme.StyleSheet = DefaultEmailThemeCss;
            return theme;
        }

        internal static IUIFlow CreateCompatibleFlow(IESpace eSpace)
        {
            var targetFlow = eSpace.CreateUIFlow(DefaultEmailFlowName);
            // An existing compatible theme is reused before a new EmailTheme is made.
            targetFlow.Theme = GetCompatibleTheme(eSpace) ?? CreateCompatibleTheme(eSpace);
            return targetFlow;
        }

        private const string DefaultEmailFlowName = "Emails";
        private const string DefaultEmailThemeName = "EmailTheme";
        private const string DefaultEmailThemeCss = "\r\n/* Widgets */\r\n.table {\r\n    background: #fff;\r\n    border: 1px solid #dee2e6;\r\n    border-radius: 4px;\r\n    border-spacing: 0;\r\n    display: block;\r\n    empty-cells: show;\r\n    overflow: auto;\r\n    position: relative;\r\n    white-space: nowrap;\r\n    width: 100%;\r\n    word-break: keep-all;\r\n}\r\n\r\n.table-header th {\r\n    border-bottom: 1px solid #dee2e6;\r\n    color: #4f575e;\r\n    font-weight: 400;\r\n    height: 48px;\r\n    padding: 0 24px;\r\n    text-align: left;\r\n    width: 100%;\r\n}\r\n\r\n.table-header th:first-child { border-radius: 4px 0 0 0; }\r\n.table-header th:last-child { border-radius: 0 4px 0 0; }\r\n\r\n.table-row td {\r\n    border-bottom: 1px solid #dee2e6;\r\n    height: 56px;\r\n    padding: 8px 24px;\r\n    vertical-align: inherit;\r\n}\r\n\r\n.table-row-small td { height: 48px; }\r\n.table-row-medium td { height: 64px; }\r\n.table-row-stripping:nth-child(even) td { background: #f8f9fa; }\r\n.table-row:hover td { background: #f1f3f5; }\r\n.table .table-row:last-child td:first-child { border-radius: 0 0 0 4px; }\r\n.table .table-row:last-child td:last-child { border-radius: 0 0 4px 0; }\r\n.table .table-row:last-child td { border-bottom: none; }\r\ntd:not([data-header]):before { display: none; }\r\n\r\n.list-item {\r\n    border-bottom: 1px solid #dee2e6;\r\n    padding: 24px;\r\n    position: relative;\r\n    overflow: hidden;\r\n}\r\n.list-item:last-of-type { border-bottom: none; }\r\n.list .list-item { background-color: #fff; }";
    }
}
