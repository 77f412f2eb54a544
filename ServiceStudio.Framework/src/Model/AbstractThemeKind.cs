/*
 * Base for theme kinds: it has a fixed icon, is filed in the Themes folder of the Interface tab,
 * is shown in the tree and is a compilation unit. The base constructor records that folder-to-tab
 * mapping when a theme kind is created.
 */
using System;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Import;

namespace ServiceStudio.Model
{
    public abstract class AbstractThemeKind : AbstractObjectKind
    {
        protected AbstractThemeKind()
        {
        }
        protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
        {
            base.SetAdditionalData(self, additionalDataSetter, forReference);

            // ObjectOriginAdditionalData is added on import only while the
            // EnableTraditionalToReactiveMigration feature flag is on; otherwise themes carry just
            // the base data.
            if (FeaturesProvider.Values.EnableTraditionalToReactiveMigration)
            {
                additionalDataSetter(new ObjectOriginAdditionalData(self));
            }
        }
        private static Icon _icon = "ServiceStudio.Framework/Images/Theme.ico".ToIcon();
        public sealed override Icon Icon => _icon;

        protected override string ESpaceTreeFolder { get { return ModelFrameworkConstants.ESpaceTreeFoldersConstants.Themes; } }

        public override string ESpaceTreeTab { get { return ModelFrameworkConstants.ESpaceTreeTabsConstants.Interface; } }

        public override bool IsShownInESpaceTree { get { return true; } }

        public override bool IsCompilationUnit { get { return true; } }

        public override int PropertyHelpId { get { return 17140; } }

        public override int HelpId { get { return 17139; } }

    }
}
