/*
 * Writes a tutorial's own properties as attributes of its XML open tag, after the attributes the
 * base class writes. The tutorial's private constructor reads the same attributes back.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using Enumerations = BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
	    partial class Tutorial
	    {
			#region ISSSerializable implementation

			/// <summary>
			/// Each property is written under the FileSerializer constant that the private
			/// constructor in ScriptFlows.Types.cs reads back. Renaming an attribute here without
			/// changing that reader would make a reload fall back to the default value.
			/// </summary>
			protected override void SerializeOpenTag(Serialization.IssWriter writer)
			{
                // The base tag is written first, so inherited attributes come before the
                // tutorial-specific ones.
                base.SerializeOpenTag(writer);

                writer.WriteOptionalAttributeName(Serialization.FileSerializer.TutorialTypeAttribute, this.TutorialType);
                writer.WriteOptionalAttributeName(Serialization.FileSerializer.OpenInBrowserAttribute, this.OpenInBrowser);
                writer.WriteOptionalAttributeName(Serialization.FileSerializer.TutorialColumnAttribute, this.TutorialColumn);
                writer.WriteOptionalAttributeName(Serialization.FileSerializer.CategoryAttribute, this.Category);
                writer.WriteOptionalAttributeName(Serialization.FileSerializer.KeywordsAttribute, this.Keywords);
                writer.WriteOptionalAttributeName(Serialization.FileSerializer.IsReadOnlyTutorialAttribute, this.IsReadOnlyTutorial);
                writer.WriteOptionalAttributeName(Serialization.FileSerializer.PDFResourceNameAttribute, this.PDFResourceName);
                writer.WriteOptionalAttributeName(Serialization.FileSerializer.ForumTopicAttribute, this.ForumTopic);
                writer.WriteOptionalAttributeName(Serialization.FileSerializer.ComponentIdAttribute, this.ComponentId);
                writer.WriteOptionalAttributeName(Serialization.FileSerializer.HelpTopicIdAttribute, this.HelpTopicId);
                writer.WriteOptionalAttributeName(Serialization.FileSerializer.BaselineTypeAttribute, this.BaselineType);
                writer.WriteOptionalAttributeName(Serialization.FileSerializer.BaselineResourceNameAttribute, this.BaselineResourceName);
                writer.WriteOptionalAttributeName(Serialization.FileSerializer.BaselineESpaceNameAttribute, this.BaselineESpaceName);
                writer.WriteOptionalAttributeName(Serialization.FileSerializer.BaselineESpaceInitialObjectAttribute, this.BaselineESpaceInitialObject);
                writer.WriteOptionalAttributeName(Serialization.FileSerializer.BaselineSolutionNameAttribute, this.BaselineSolutionName);
                // The solution resource name goes under BaselineSolutionResgistryAttribute, the
                // constant the constructor reads it from.
                writer.WriteOptionalAttributeName(Serialization.FileSerializer.BaselineSolutionResgistryAttribute, this.BaselineSolutionResourceName);
                // The folder is stored by its label, looked up through AssetDAO from the folder's
                // ID. When no folder is set, null is passed as the value.
                writer.WriteOptionalAttributeName(BridaNia.Model.Implementation.ModelSerializeHelper.Constants.XML_ATTRIBUTE_FOLDER, this.Folder == null ? null : DataAccess.AssetDAO.GetLabel(this.Folder.ID));
			}

			#endregion
		}
	}
}
