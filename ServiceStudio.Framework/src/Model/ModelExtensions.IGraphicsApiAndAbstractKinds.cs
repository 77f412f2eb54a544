/*
 * Declares a graphics interface for measuring text and reading an image's format and measures from
 * a stream, plus abstract base classes for several object kinds. The index attribute, attribute
 * value, built-in widget event and extended property kinds implement IIntermediateObjectKind,
 * report a property group and whether it joins the name, and turn off scripting metadata. The
 * entity kind decides import checks, tree folder, default name, icon and runtime-kind admission,
 * and adds entity data when import additional data is collected.
 */
using System;
using System.IO;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class ModelExtensions
    {
        /// <summary>
        /// Text size is measured per node kind, so callers pass the kind of the node that shows the
        /// text.
        /// </summary>
        internal interface IGraphicsApi
        {
            StringSize MeasureString(string text, AbstractObjectKind nodeKind);

            ImageMetadata GetImageFormatAndMeasures(MemoryStream stream);
        }
    }

    #region SSObject Abstract Classes

    public abstract class AbstractEntityIndexAttributeKind : AbstractObjectKind, IIntermediateObjectKind
    {
        /// <summary>
        /// Index attributes always fall in the "Attributes" group, and that group is kept out of
        /// the object's name.
        /// </summary>
        string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj) => "Attributes";

        bool IIntermediateObjectKind.GroupIsPartOfName => false;

        public override string DocName => "IndexAttribute";

        public override bool GenerateScriptingMetadata => false;
    }

    public abstract class AbstractEntityKind : AbstractNamedRecordKind
    {
        /// <summary>
        /// Shared by every entity kind and loaded once when the type is first used;
        /// GetIconForEntity chooses among these three.
        /// </summary>
        private static Icon defaultServerEntityIcon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Entity.ico");
        private static Icon defaultClientEntityIcon = "ServiceStudio.Framework/Images/ClientEntity.ico".ToIcon();
        private static Icon defaultStaticEntityIcon = "ServiceStudio.Framework/Images/StaticEntity.ico".ToIcon();

		// (we DO NOT want to set this icon in Model.xml because of the "Open with context menu" result)
        private static Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Entity.ico");

        public virtual bool IsSyntheticEntityKind => false;

		public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<string, IImportAdditionalData> childAdditionalDataGetter)
		{			
			// A refusal from the base kind wins before any entity-specific check runs.
			if ( !base.AllowImportOf(self, childKind, childAdditionalDataGetter) )
				return false;

            // Entity objects are restricted, so they don't have a UniqueInScope. In this way, verification is moved to the Entity
            if (childKind is AbstractPredefinedRecordKind && 
                childAdditionalDataGetter("IsRootOfImport") != null)
            {
                // For a predefined record at the root of an import, the import is allowed only
                // when this entity is the owner recorded in the child's OwnerEntity data.
                var Data = (OwnerEntityAdditionalData)childAdditionalDataGetter("OwnerEntity");
                return self.GetAbsoluteKey() == Data.OwnerEntityKey;
            }
			
			return true;
		}
        
		public override string GetESpaceTreeFolderForObject(AbstractObject obj)
		{
			// An eSpace on the new runtime goes to "Database" before any entity check is made.
			if(obj is ESpace aESpace && aESpace.IsNewRuntime)	// newruntime
				return "Database";
			
			// Meta-object entities skip this branch and use the base folder.
			if(obj is AbstractEntity anEntity && ! anEntity.IsMetaObject)
				return anEntity.IsClientEntity ? "Local Storage" : "Database";
			
			return base.GetESpaceTreeFolderForObject(obj);
		}

        public override string GetDefaultName(AbstractObject obj)
        {
            var defaultName = base.GetDefaultName(obj);
            if (obj is AbstractEntity entity && entity.IsClientEntity)
            {
                // If the base returns a name N, a client entity gets "LocalN".
                defaultName = $"Local{defaultName}";
            }

            return defaultName;
        }

        /// <summary>
        /// Sealed, so the kind-level icon stays fixed; per-object icons come from GetIconForObject.
        /// </summary>
        public override sealed Icon Icon => _icon;

        public override Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false)
        {
            // Chooses by the object's IsInsideClientSide and always passes false for static, so
            // this path returns either the client icon or the server icon.
            return GetIconForEntity(sourceObject.IsInsideClientSide, false);
        }

        public Icon GetIconForEntity(bool isClientEntity, bool isStaticEntity)
        {
            // Client is checked first, so when both flags are true the client icon is returned.
            if (isClientEntity)
            {
                return defaultClientEntityIcon;
            }

            if (isStaticEntity)
            {
                return defaultStaticEntityIcon;
            }

            return defaultServerEntityIcon;
        }

        public bool IsAllowedInRuntimeKind(ESpace eSpace, bool isStaticEntity = false, bool isClientEntity = false, ObjectKey referenceKey = null)
        {
            if (eSpace == null) { return false; }

            // A client entity in a reactive, non-library eSpace with the ReactiveOffline feature
            // is admitted here without the runtime-kind checks below.
            if (isClientEntity && eSpace.IsReactiveEspace && !eSpace.IsLibraryEspace && ModelFeatures.ModelFeatures.CanBeUsedInServiceStudio(ModelFeatures.ModelFeatures.ReactiveOffline, eSpace)) { return true; }
            
            return IsAllowedInRuntimeKind(eSpace.RuntimeKind, eSpace.Key, isStaticEntity, isClientEntity, referenceKey);
        }

        public bool IsAllowedInRuntimeKind(RuntimeKind espaceRuntimeKind, ObjectKey espaceKey,  bool isStaticEntity = false, bool isClientEntity = false, ObjectKey referenceKey = null)
        {
            // HasFlag is called on the constant, so it asks whether every bit of espaceRuntimeKind
            // lies within Client or Container; a client entity needs an eSpace kind inside Client
            // and not inside Container.
            if (isClientEntity && (!RuntimeKind.Client.HasFlag(espaceRuntimeKind) || RuntimeKind.Container.HasFlag(espaceRuntimeKind))){ return false; }
            // A Container-kind eSpace admits only static entities, and only when neither the
            // reference key nor the eSpace key holds runtime definitions.
            if (RuntimeKind.Container.HasFlag(espaceRuntimeKind) && (!isStaticEntity || BridaNia.RuntimeCommon.Constants.IsEspaceContainingRuntimeDefinitions(referenceKey) || BridaNia.RuntimeCommon.Constants.IsEspaceContainingRuntimeDefinitions(espaceKey))) { return false; }

            return base.IsAllowedInRuntimeKind(espaceRuntimeKind);
        }

        protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
        {
            base.SetAdditionalData(self, additionalDataSetter, forReference);
            // Entity data is added after the base data, so it is always set last.
            additionalDataSetter(new EntityAdditionalData((AbstractEntity)self));
        }
        public override bool IsCompilationUnit => true;

        public override int PropertyHelpId => 15005;

        public override int HelpId => 17092;

        public override string DocName => "Entity";

        public override bool CountReferers => true;
    }

    public abstract class AbstractAttributeValueKind : AbstractObjectKind, IIntermediateObjectKind
    {
        string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj) => null;

        bool IIntermediateObjectKind.GroupIsPartOfName => false;

        public override bool GenerateScriptingMetadata => false;
    }

    public abstract class AbstractBuiltinWebWidgetEventKind : AbstractObjectKind, IIntermediateObjectKind
    {
        /// <summary>
        /// Subclasses choose the group, and for these events the group forms part of the name.
        /// </summary>
        public abstract string GetPropertyGroup(IIntermediateObject obj);

		bool IIntermediateObjectKind.GroupIsPartOfName => true;

		public override bool GenerateScriptingMetadata => false;
	}

	public abstract class AbstractExtendedPropertyKind: AbstractObjectKind, IIntermediateObjectKind
	{
		string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj) => null;

		bool IIntermediateObjectKind.GroupIsPartOfName => false;

		public override string DocName => "ExtendedProperty";

		public override bool GenerateScriptingMetadata => false;
	}

    #endregion // SSObject Abstract Classes
}
