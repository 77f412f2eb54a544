using ServiceStudio.PluginAPI.Model.UI.Legacy;
using BridaNia.Model.UI;
using BridaNia.Model.Plugins;
using System;
using System.Linq;

namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// Picture attribute support: finds the picture field on an entity, builds image expressions,
    /// and wires up default images and ChangePicture links. The IContext parameters group the
    /// resulting model changes into one operation.
    /// </summary>
    public interface IPictureCommandsProvider
    {
        /// <summary>
        /// Gets the Picture Attribute of a given structure.
        /// </summary>
        /// <param name="structure"></param>
        /// <returns>The Structure Field of the Entity that holds the Picture Attribute</returns>
        IStructureField GetPictureField(IStructureType structure);

        /// <summary>
        /// Gets the picture attribute for a structure if theres any.
        /// </summary>
        /// <param name="structure">The structure (entity) to look the attribute in.</param>
        /// <param name="owner">The general node where the search should be constrained to.</param>
        /// <returns>The first one of all the Picture Attributes found in this structure or its extended structures, null if none is found.</returns>
        IStructureField TryGetPictureAttribute(IStructureType structure, IContentNode owner);

        /// <summary>
        /// Gets the new image expression and ensures that the necessary query record exists, in case it doesn't.
        /// If the Structure owning the picture field doesn't have any data sources, its recommended to check Drag and Drop suggestions before calling this method, if needed.
        /// If its necessary, ask the user to create a query for the returned Structure.
        /// </summary>
        /// <param name="pictureField">The field which the image belongs to.</param>
        /// <param name="owner">The content node source of the entity.</param>
        /// <param name="sourceExpr">The expression where the image should come from.</param>
        /// <param name="aggregator">Aggregation context for operations.</param>
        /// <returns>An expression of a new image for the following situation: it could be a variable source, a full query (in case an existing one suits the needs) or an RBD query.</returns>
        string GetPictureFieldExprAndEnsureQueryRecordExists(IStructureField pictureField, IContentNode owner, IExpression sourceExpr, IContext aggregator);

        /// <summary>
        /// TrackIncompatibility is used to give error feedback to the user
        /// </summary>
        /// <param name="pictureField">Entity StructureField that has a Picture attribute</param>
        /// <param name="owner">Node where the field is</param>
        /// <returns>If the implementation of the dragging is verified and the compatibility is maintained (uses TrackIncompatibilitiy), returns true, false if not</returns>
        bool CanDragPictureAttribute(IStructureField pictureField, IContentNode owner);

        /// <summary>
        /// Asscociates image to structure
        /// </summary>
        /// <param name="image">Image to associate</param>
        /// <param name="structure">Structure on which it will be associated</param>
        void SetImageAsStructureDefaultPicture(Legacy.IImage image, IStructureType structure);

        /// <summary>
        /// Returns the default image that would be used on a given picture attribute
        /// </summary>
        /// <param name="pictureField">The picture attribute</param>
        /// <returns>Default image of picture attribute</returns>
        IImageSignature GetDefaultImageForPictureAttribute(IStructureField pictureField);

        /// <summary>
        /// Creates a link of the type ChangePicture. This link has a Source, an Attribute an Image and an Actions list.
        /// </summary>
        /// <param name="sourceWidgetName"> The name of the source widget. Used to create the Name of the link.</param>
        /// <param name="sourceExpr">The source expression to which the node reffers</param>
        /// <param name="field">The source field of the link</param>
        /// <param name="owner">The IContentNode where the Link should belong to</param>
        /// <param name="image">The Image of the link</param>
        /// <param name="aggregator">Aggregation context for operations.</param>
        void CreateChangePictureLink(string sourceWidgetName, IExpression sourceExpr, IStructureField field, IContentNode owner, Legacy.IImage image, IContext aggregator);
    }
}
