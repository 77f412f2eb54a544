/*
 * Adjusts the shared entity editor for database entities. It turns off the import-from-database
 * action, shows the multi-tenant options only when allowed, and adds four database-only properties
 * (update behaviour, destroyed-on-publish, multi-tenant, tenant identifier) on top of the base
 * selection. These properties go both into the filter that loads properties and into the view
 * model that the base builds.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.View;
using PropertyConstants = BridaNia.Model.Implementation.PropertyConstants;

#nullable disable
namespace ServiceStudio.Presenter;

public class DatabaseEntityEditorPresenter : StaticEntityEditorPresenter
{
  public DatabaseEntityEditorPresenter(
    string id,
    IPresenter parentPresenter,
    MergeContext mergeContext,
    IEntityEditorView view,
    AbstractEntity entity)
    : base(id, parentPresenter, mergeContext, view, entity)
  {
  }

  /// <inheritdoc />
  private protected override EntityEditorViewInfo OnGetEntityEditorInfo()
  {
    EntityEditorViewInfo editorInfo = base.OnGetEntityEditorInfo();
    // The view receives the same answer that IsMultiTenantAllowed gives, recomputed each time the
    // view asks for editor info.
    editorInfo.displayMultiTenantProps = this.IsMultiTenantAllowed();
    return editorInfo;
  }

  internal bool IsMultiTenantAllowed()
  {
    // Any recorded model-feature usage on this entity is enough to allow the options, even when
    // the server check below fails.
    bool isUsed = ModelFeatures.ModelFeatures.GetModelFeaturesUsages(this.Entity.AsAbstractObject()).Any();
    bool canBeUsedInServer = ModelFeatures.ModelFeatures.MultiTenant.CanBeUsedInServer(this.GetPresenterContext().SourceTopLevelPresenter);
    return isUsed || canBeUsedInServer;
  }

  /// <inheritdoc />
  protected override bool IsImportFromDatabaseEnabled => false;

  /// <inheritdoc />
  private protected override EntityType ViewEntityType => EntityType.Database;

  /// <inheritdoc />
  private protected override bool PropertiesFilter(AbstractObject obj, PropertyDescriptor prop)
  {
    // The base filter runs first, so these four names only widen what it accepts and never remove
    // a property from it.
    return base.PropertiesFilter(obj, prop) || (prop.Name == PropertyConstants.UpdateBehaviour || prop.Name == PropertyConstants.IsDestroyedOnPublish || prop.Name == PropertyConstants.IsMultiTenant || prop.Name == PropertyConstants.ShowTenantIdentifier);
  }

  /// <inheritdoc />
  private protected override ViewEntityProperties ConvertToView(
    IDictionary<string, Property> properties)
  {
    // A null dictionary gives an empty view model and skips the base conversion as well.
    if (properties == null)
      return new ViewEntityProperties();
    ViewEntityProperties viewEntityProperties = base.ConvertToView(properties);
    viewEntityProperties.updateBehaviour = this.GetViewProperty(PropertyConstants.UpdateBehaviour);
    // The view field exposeProcessEvents is filled from the IsDestroyedOnPublish property.
    viewEntityProperties.exposeProcessEvents = this.GetViewProperty(PropertyConstants.IsDestroyedOnPublish);
    viewEntityProperties.isMultiTenant = this.GetViewProperty(PropertyConstants.IsMultiTenant);
    viewEntityProperties.showTenantIdentifier = this.GetViewProperty(PropertyConstants.ShowTenantIdentifier);
    return viewEntityProperties;
  }
}
