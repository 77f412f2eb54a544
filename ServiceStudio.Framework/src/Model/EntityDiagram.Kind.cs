/*
 * Decides which objects may be imported into an entity diagram and supplies the metadata that
 * loading, merging, the eSpace tree, help and documents use for diagrams. Loading and merging both
 * create a new EntityDiagram from the given key. For imports, a nested child passes through
 * unchecked, while a root import is refused when the simple record it came from already appears on
 * this diagram.
 */
using System;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

using BridaNia.ObjectKeys;
using System.ComponentModel;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Commands;
using System.Linq;

using System.IO;

namespace ServiceStudio.Model {
  public static partial class Flows {

    #region Entity Diagram

    public sealed partial class EntityDiagram : AbstractFlow, IObjectWithDescription, IReferer {
      #region Kind

      public sealed partial class Kind : AbstractFlowKind<EntityDiagram.Kind> {
        private static readonly Icon _icon;

        #region Import, copy and paste, drag n drop

        public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<string, IImportAdditionalData> childAdditionalDataGetter) {
          if (!base.AllowImportOf(self, childKind, childAdditionalDataGetter)) {
            return false;
          }

          var entityDiagram = (EntityDiagram)self;

          // A null "IsRootOfImport" entry marks a nested child, so the duplicate check is left to
          // the top-level object.
          if (childAdditionalDataGetter("IsRootOfImport") == null) {
            // If the source object is not the top most object, return true, since its parent will check for repeated simple records
            return true;
          }

          var simpleRecordOriginAdditionalData = SimpleRecordOriginAdditionalData.Get(childAdditionalDataGetter);
          // A root import that carries no simple-record origin data is always refused.
          if (simpleRecordOriginAdditionalData == null) {
            return false;
          }

          // Resolves the origin record against the destination eSpace; a null result means the
          // record is absent there.
          var entity = (AbstractEntity)simpleRecordOriginAdditionalData.TryGetSimpleRecordIfPresent(self.OwnerESpace);
          if (entity == null) {
            // If the source SimpleRecord does not exist in destination, import must be allowed since its needed for the Query to be successfully imported
            return true;
          }

          // Refuses only when one of this diagram's direct DiagramEntity children already
          // references the resolved entity. For example, if the record resolves to entity X and
          // the diagram shows X, the result is false; if the diagram does not show X, the import
          // is allowed.
          return !entityDiagram.GetDirectChildrenOfType<Nodes.DiagramEntity>()
            .Any(de => de.Entity == entity);
        }



        #endregion Import, copy and paste, drag n drop

        #region Localization and help IDs

        public override string DisplayName { get { return "Entity Diagram"; } }
        public override Icon Icon { get { return _icon; } }

        #endregion Localization and help IDs

        #region Stream methods

        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new EntityDiagram(key); }
        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new EntityDiagram(key); }

        #endregion Stream methods

        protected override string ESpaceTreeFolder { get { return "Entity Diagrams"; } }

        public override string ESpaceTreeTab { get { return "Data"; } }

        /// <summary>
        /// The argument is ignored, so every object of this kind goes to the Data tab.
        /// </summary>
        public override string GetESpaceTreeTabForObject (AbstractObject obj) {
          return ESpaceTreeTab;
        }

        public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
          // Both conditions must hold, so an entity diagram is accepted only as a direct child of
          // an eSpace.
          return BaseIsAllowedInKind(parentKind)
            && parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
        }

        public override bool HasExtendedName {
          get { return true; }
        }

        public override string DefaultName { get { return "Diagram"; } }

        #region Localization and help IDs

        public override int HelpId { get { return 1016; } }

        #endregion Localization and help IDs

        public override string TagName {
          get { return "Flows.EntityDiagram"; }
        }

        #region Document

        public override string DocName { get { return "EntityDiagram"; } }

        #endregion Document

        #region Target file generation

        public override SoftwareUnitClass SoftwareUnitClass {
          get { return SoftwareUnitClass.Diagram; }
        }

        #endregion Target file generation
      }
      #endregion
    }
    #endregion
  }
}
