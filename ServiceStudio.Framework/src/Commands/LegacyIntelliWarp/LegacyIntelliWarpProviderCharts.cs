/*
 * Supplies the chart-specific lookups for the legacy IntelliWarp provider. It finds the eSpace's
 * reference named "Charts" and that reference's "Charts" web flow, and maps each chart template
 * item to an eSpace, flow and block name. It also resolves template actions, screens, screen
 * actions and strings from the eSpace returned by GetTemplatesESpace. Both block lookup and block
 * reference creation go through the item mapping. Mobile themes prefer a "_Mobile" variant of
 * screens and strings.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Commands.LegacyIntelliWarp
{
  internal class LegacyIntelliWarpProviderCharts : LegacyIntelliWarpProvider
  {
    public LegacyIntelliWarpProviderCharts(ESpace eSpace) : base(eSpace) { }

    /// <summary>
    /// Matches the name exactly and takes the first hit, returning null when no reference is named
    /// "Charts".
    /// </summary>
    public Reference GetChartsReference() => eSpace.References.FirstOrDefault((Reference reference) => reference.Name == "Charts");

    public ReferenceWebFlow GetChartsFlow()
    {
      Reference chartsReference = GetChartsReference();
      // Callers get null both when the reference is absent and when it has no flow whose
      // OriginalName is "Charts".
      if (chartsReference == null)
        return null;
      else
        return chartsReference.ReferenceWebFlows.FirstOrDefault((ReferenceWebFlow flow) => flow.OriginalName == "Charts");
    }

    /// <summary>
    /// Chart library scripts map to the ChartLibrariesJS flow, HighCharts-specific chart blocks to
    /// Internal, and the plain chart blocks to the Charts flow.
    /// </summary>
    protected override TemplateReference GetTemplateReference(LegacyIntelliWarpTemplateItem item)
    {
      switch (item)
      {
        case LegacyIntelliWarpTemplateItem.HighCharts:
          return new()
          {
            ESpaceName = "Charts",
            FlowName = "ChartLibrariesJS",
            BlockName = "HighCharts"
          };
        case LegacyIntelliWarpTemplateItem.OSHighCharts:
          return new()
          {
            ESpaceName = "Charts",
            FlowName = "ChartLibrariesJS",
            BlockName = "OSHighCharts"
          };
        case LegacyIntelliWarpTemplateItem.BarColumnChartHighCharts:
          return new()
          {
            ESpaceName = "Charts",
            FlowName = "Internal",
            BlockName = "BarColumnChart_HighCharts"
          };
        case LegacyIntelliWarpTemplateItem.LineAreaChartHighCharts:
          return new()
          {
            ESpaceName = "Charts",
            FlowName = "Internal",
            BlockName = "LineAreaChart_HighCharts"
          };
        case LegacyIntelliWarpTemplateItem.PieChartHighCharts:
          return new()
          {
            ESpaceName = "Charts",
            FlowName = "Internal",
            BlockName = "PieChart_HighCharts"
          };
        case LegacyIntelliWarpTemplateItem.AreaChart:
          return new()
          {
            ESpaceName = "Charts",
            FlowName = "Charts",
            BlockName = "AreaChart"
          };
        case LegacyIntelliWarpTemplateItem.BarChart:
          return new()
          {
            ESpaceName = "Charts",
            FlowName = "Charts",
            BlockName = "BarChart"
          };
        case LegacyIntelliWarpTemplateItem.ColumnChart:
          return new()
          {
            ESpaceName = "Charts",
            FlowName = "Charts",
            BlockName = "ColumnChart"
          };
        case LegacyIntelliWarpTemplateItem.LineChart:
          return new()
          {
            ESpaceName = "Charts",
            FlowName = "Charts",
            BlockName = "LineChart"
          };
        case LegacyIntelliWarpTemplateItem.PieChart:
          return new()
          {
            ESpaceName = "Charts",
            FlowName = "Charts",
            BlockName = "PieChart"
          };
        // An enum value with no case throws, so TryGetHighCharts and AddBlockReference fail with
        // the item's name instead of using a wrong block.
        default:
          throw new InvalidOperationException("There's a missing case in the switch: " + item.ToString());
      }
    }

    /// <summary>
    /// Uses the same mapping as AddBlockReference, but calls GetBlockReference with only the
    /// current eSpace, while AddBlockReference also passes the templates eSpace to
    /// EnsureBlockReference.
    /// </summary>
    public virtual ReferenceWebBlock TryGetHighCharts() => GetTemplateReference(LegacyIntelliWarpTemplateItem.HighCharts).GetBlockReference(eSpace);

    public void AddBlockReference(LegacyIntelliWarpTemplateItem item) => GetTemplateReference(item).EnsureBlockReference(eSpace, GetTemplatesESpace());

    /// <summary>
    /// Template actions carry a "Template_" prefix, so name "X" matches the action "Template_X";
    /// First throws if no such action exists.
    /// </summary>
    public override AbstractUserAction GetTemplateAction(string name) => GetTemplatesESpace().GetAllChildrenOfType<AbstractUserAction>().First<AbstractUserAction>((AbstractUserAction action) => action.Name == "Template_" + name);

    public override WebScreen GetTemplateScreen(string name, ITheme theme)
    {
      IEnumerable<WebScreen> webScreens = GetTemplatesFlow().GetDirectChildrenOfType<WebScreen>();
      // For a mobile theme and name "List", a screen "List_Mobile" is preferred and "List" is the
      // fallback; a null or non-mobile theme uses only "List", and First throws when it is
      // missing.
      if (theme != null && theme.Mobile)
        return webScreens.FirstOrDefault((WebScreen screen) => screen.Name == name + "_Mobile") ?? webScreens.First((WebScreen screen) => screen.Name == name);
      else
        return webScreens.First((WebScreen screen) => screen.Name == name);
    }

    /// <summary>
    /// Screen actions are held by a block named "ScreenActions" in the templates flow, and a
    /// missing block or action throws.
    /// </summary>
    public override WebScreenAction GetTemplateScreenAction(string name) => GetTemplatesFlow().GetDirectChildrenOfType<WebBlock>().First((WebBlock block) => block.Name == "ScreenActions").ScreenActions
      .First((WebScreenAction screenAction) => screenAction.Name == name);

    public override string GetTemplateString(string name, ITheme theme)
    {
      ISSCollection<SiteProperty> templateSiteProperties = GetTemplatesESpace().SiteProperties;
      SiteProperty siteProperty;
      if (theme != null && theme.Mobile)
        siteProperty = templateSiteProperties.FirstOrDefault((SiteProperty siteProp) => siteProp.Name == name + "_Mobile") ?? templateSiteProperties.First((SiteProperty screen) => screen.Name == name);
      else
        siteProperty = templateSiteProperties.First((SiteProperty siteProp) => siteProp.Name == name);
      // Uses the same "_Mobile" preference as GetTemplateScreen, then returns the property's
      // default value as a text literal.
      return siteProperty.DefaultValue.AsTextLiteral();
    }

    public override WebFlow GetTemplatesFlow() => GetTemplatesESpace().WebFlows.First((WebFlow flow) => flow.Name == "Templates");

    /// <summary>
    /// The body is empty, so no export-to-Excel elements are added for charts.
    /// </summary>
    public override void AddExportToExcel(AbstractWebInteractiveContentNode screen, AbstractObject root, string entityPrettyNamePlural, string entityPrettyNamePluralAllowingInvalidChars) { }
  }
}
