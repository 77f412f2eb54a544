/*
 * Defines three fixed groups of how-to links for the view. Each group has an icon, a title and a
 * list of links. Every title, link name and link URL is looked up from string resources by numeric
 * key. All three groups are built together in the static constructor, before any of them is first
 * read.
 */
using ServiceStudio.View;

#nullable enable
namespace ServiceStudio.Presenter;

public class HowTosGroupsDefinitions
{
  public static readonly HowTosGroup LearnBridaNiaGroup;
  public static readonly HowTosGroup DataAndUIGroup;
  public static readonly HowTosGroup IntegrationsAndExtensibilityGroup;

  /// <summary>
  /// Runs once per application domain, before the first access to any of the three fields. Every
  /// resource lookup for every group therefore happens at that moment.
  /// </summary>
  static HowTosGroupsDefinitions()
  {
    // Uses the Learn icon and four links. Each link pairs a name resource with a URL resource.
    LearnBridaNiaGroup = new HowTosGroup()
    {
      icon = HowTosGroupIcon.Learn,
      title = StringResources.LookupString(58432),
      links = new HowTosLink[]
      {
        new HowTosLink() { name = StringResources.LookupString(58455), url = StringResources.LookupString(58480) },
        new HowTosLink() { name = StringResources.LookupString(58560), url = StringResources.LookupString(58595) },
        new HowTosLink() { name = StringResources.LookupString(59194), url = StringResources.LookupString(59229) },
        new HowTosLink() { name = StringResources.LookupString(59313), url = StringResources.LookupString(59368) }
      }
    };
    // Uses the Documentation icon and two links.
    DataAndUIGroup = new HowTosGroup()
    {
      icon = HowTosGroupIcon.Documentation,
      title = StringResources.LookupString(58950),
      links = new HowTosLink[]
      {
        new HowTosLink() { name = StringResources.LookupString(58962), url = StringResources.LookupString(58995) },
        new HowTosLink() { name = StringResources.LookupString(59110), url = StringResources.LookupString(57613) }
      }
    };
    // Also uses the Documentation icon, with three links.
    IntegrationsAndExtensibilityGroup = new HowTosGroup()
    {
      icon = HowTosGroupIcon.Documentation,
      title = StringResources.LookupString(57679),
      links = new HowTosLink[]
      {
        new HowTosLink() { name = StringResources.LookupString(57704), url = StringResources.LookupString(57743) },
        new HowTosLink() { name = StringResources.LookupString(57853), url = StringResources.LookupString(57371) },
        new HowTosLink() { name = StringResources.LookupString(57470), url = StringResources.LookupString(57473) }
      }
    };
  }
}
