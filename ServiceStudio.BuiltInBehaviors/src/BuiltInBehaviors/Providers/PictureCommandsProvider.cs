/*
 * Implements the plugin picture-commands interface by downcasting plugin API types to concrete
 * model types and delegating to PictureEntityCommands and LegacyWidgetDropHandler. Methods return
 * null or do nothing when the structure or field is not an entity or an entity attribute. In the
 * data-source methods, the owner node, source expression and context are cast directly, so other
 * implementations throw InvalidCastException. CreateChangePictureLink is the longest path. It
 * filters out unsupported targets, resolves the picture's source entity, gets an expression for
 * that entity's identifier, and builds the link on the widget's record.
 */
#pragma warning disable 1591
#pragma warning disable 1573
#pragma warning disable 0162
#pragma warning disable 0219
#pragma warning disable 0414
#pragma warning disable 0436
#pragma warning disable 1570
using BridaNia.Model.UI;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Services;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.Presenter;
using System.Linq;

namespace ServiceStudio.BuiltInBehaviors.Providers
{
    public sealed class PictureCommandsProvider : ServiceStudio.PluginAPI.Model.UI.IPictureCommandsProvider
    {
        ServiceStudio.PluginAPI.Model.IStructureField ServiceStudio.PluginAPI.Model.UI.IPictureCommandsProvider.GetPictureField(ServiceStudio.PluginAPI.Model.IStructureType structure)
        {
            var entity = structure as AbstractEntity;
            if (entity != null)
            {
                return PictureEntityCommands.GetPictureEntityPictureAttribute(entity);
            }
            
            return null;
        }
        
        ServiceStudio.PluginAPI.Model.IStructureField ServiceStudio.PluginAPI.Model.UI.IPictureCommandsProvider.TryGetPictureAttribute(ServiceStudio.PluginAPI.Model.IStructureType structure, ServiceStudio.PluginAPI.Model.UI.IContentNode owner)
        {
            var entity = structure as AbstractEntity;
            if (entity != null)
            {
                // The attribute is looked up with forEdit false. The change-picture path below
                // resolves its expression with forEdit true.
                return PictureEntityCommands.TryGetPictureAttribute(entity, owner.AsContentNode().CommonContentNodeKind, forEdit: false);
            }
            
            return null;
        }
        
        bool ServiceStudio.PluginAPI.Model.UI.IPictureCommandsProvider.CanDragPictureAttribute(ServiceStudio.PluginAPI.Model.IStructureField field, ServiceStudio.PluginAPI.Model.UI.IContentNode owner)
        {
            var attr = field as AbstractEntityAttribute;
            return attr != null && PictureEntityCommands.CanDragPictureAttribute(attr, owner.AsContentNode().CommonContentNodeKind, forEdit: false);
        }
        
        IImageSignature ServiceStudio.PluginAPI.Model.UI.IPictureCommandsProvider.GetDefaultImageForPictureAttribute(ServiceStudio.PluginAPI.Model.IStructureField pictureField)
        {
            var attr = pictureField as AbstractEntityAttribute;
            if (attr != null)
            {
                var parent = attr.ParentRecord as AbstractEntity;
                
                // Default images are matched by name. For an entity named Product, the image must
                // be called DefaultProduct. parent.Name is read without a null check, so the
                // attribute's parent record is expected to be an AbstractEntity. SingleOrDefault
                // throws InvalidOperationException if two images in one search share that name.
                IImageSignature defaultImage = attr.OwnerESpace.Images.SingleOrDefault(img => img.Name == "Default" + parent.Name);
                if (defaultImage == null)
                {
                    // Referenced images are searched only when the module itself has no match, so
                    // a local image shadows a referenced one with the same name.
                    defaultImage = attr.OwnerESpace.References.SelectMany(reference => reference.ReferenceImages).SingleOrDefault(img => img.Name == "Default" + parent.Name);
                }

                return defaultImage;
            }
            
            return null;
        }
        
        void ServiceStudio.PluginAPI.Model.UI.IPictureCommandsProvider.SetImageAsStructureDefaultPicture(ServiceStudio.PluginAPI.Model.UI.Legacy.IImage image, ServiceStudio.PluginAPI.Model.IStructureType structure)
        {
            var widgetImage = image as ServiceStudio.Model.WebWidgets.Image;
            var entity = structure as AbstractEntity;
            // The null check is on entity, so a non-entity structure never reaches the entity
            // lookup.
            if (widgetImage != null && entity != null)
            {
                // The given entity is treated as a picture entity. Its source entity is resolved
                // first, and that entity's default image becomes the widget's actual image.
                widgetImage.ActualImage = PictureEntityCommands.GetPictureEntityDefaultImage(PictureEntityCommands.GetSourceEntityFromPictureEntity(entity));
            }
        }
        
        string ServiceStudio.PluginAPI.Model.UI.IPictureCommandsProvider.GetPictureFieldExprAndEnsureQueryRecordExists(ServiceStudio.PluginAPI.Model.IStructureField pictureField, ServiceStudio.PluginAPI.Model.UI.IContentNode owner, ServiceStudio.PluginAPI.Model.IExpression sourceExpr, ServiceStudio.PluginAPI.Model.IContext context)
        {
            var attr = pictureField as AbstractEntityAttribute;
            if (attr != null)
            {
                var ownerNode = (AbstractWebContentNode)owner;
                // The arguments match the call in CreateChangePictureLink except that the
                // attribute itself is passed with forEdit false. The data set comes from the
                // source expression.
                return LegacyWidgetDropHandler.GetAttrExpressionAndEnsureDataSourceExists(ownerNode.GetThemeBeingUsed(), ownerNode, null, ((AbstractExpression)sourceExpr).TryGetDataSet(), ownerNode.AbstractContentNodeKind, (IBaseAggregatorPresenter)context, attr, false, false, true);
            }
            
            return null;
        }
        
        public void CreateChangePictureLink(string sourceWidgetName, ServiceStudio.PluginAPI.Model.IExpression sourceExpr, ServiceStudio.PluginAPI.Model.IStructureField field, ServiceStudio.PluginAPI.Model.UI.IContentNode owner, ServiceStudio.PluginAPI.Model.UI.Legacy.IImage image, ServiceStudio.PluginAPI.Model.IContext context)
        {
            var attr = field as AbstractEntityAttribute;
            if (attr == null)
            {
                return;
            }
            
            var ownerNode = (AbstractWebContentNode)owner;
            var targetTheme = ownerNode.GetThemeBeingUsed();
            // && binds tighter than ||, so the method stops when the theme is set and mobile, when
            // the module has IsServiceCenter set, or when the node kind is not interactive. A null
            // theme alone does not stop it.
            if (targetTheme != null && targetTheme.Mobile || attr.OwnerESpace.IsServiceCenter || !(ownerNode.AbstractContentNodeKind is AbstractWebInteractiveContentNodeKind))
            {
                return;
            }

            // The link is built around the source entity behind the attribute's parent picture
            // entity. The source entity's identifier, not the picture attribute, is resolved
            // against the data set.
            var parentEntity = PictureEntityCommands.GetSourceEntityFromPictureEntity(attr.GetParent());

            var presenter = (IBaseAggregatorPresenter)context;
            var expr = LegacyWidgetDropHandler.GetAttrExpressionAndEnsureDataSourceExists(targetTheme, ownerNode, null, ((AbstractExpression)sourceExpr).TryGetDataSet(), ownerNode.AbstractContentNodeKind, presenter, parentEntity.GetIdentifier(), forEdit: true, false, true);

            // The expression is prefixed with the widget's record path. For widget List1 and
            // expression Id, the link uses List1.Record.Id. The image is cast directly, so it must
            // be a web widget Image.
            PictureEntityCommands.CreateChangePictureLink(sourceWidgetName, attr, (ServiceStudio.Model.WebWidgets.Image)image, $@"{sourceWidgetName}.Record.{expr}", presenter);
        }
    }
}
