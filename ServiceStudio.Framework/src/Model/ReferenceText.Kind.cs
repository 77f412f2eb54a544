using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Import;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile.Widgets;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class ReferenceText
        {
            /// <summary>
            /// The metatype
            /// </summary>
            public sealed partial class Kind
            {
                private static readonly Icon _icon;
                #region Properties

                /// <summary>
                /// The name of the widget in the ESM
                /// </summary>
                public override string TagName => "NRWebWidgets.ReferenceText";

                /// <summary>
                /// The name of the widget that is displayed in the Properties window
                /// </summary>
                public override string DisplayName => "Text";
                
                /// <summary>
                /// Icon metadata information used to show the TreeView icon for the element.
                /// </summary>
                public override Icon Icon => _icon;
                #endregion

                #region Methods
                /// <summary>
                /// Creates an instance of the Reference object
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // Called when a stored model is read. The object is rebuilt from its saved
                    // key, so references to it still resolve after loading.
                    return new ReferenceText(key);
                }
                
                /// <summary>
                /// Creates an instance of the Reference object
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // Merging produces the same concrete type as loading, so a merged text behaves
                    // like a loaded one.
                    return new ReferenceText(key);
                }
                
                /// <summary>
                /// Creates an instance of the reference widget in the given parent
                /// </summary>
                public override AbstractReferenceTopLevelWidget CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget> parent)
                {
                    // The parent must accept top-level reference widgets. Texts are created there
                    // rather than under a plain reference web widget.
                    return new ReferenceText(parent);
                }
                /// <summary>
                /// Indicates if the Ok To Allow Re Parent element inside a new parent kind 
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Widens the base rule by one case: a text is also allowed directly inside a
                    // reference link. Other placements still depend on the base check alone.
                    return base.IsAllowedInKind(parentKind) 
                        || parentKind == WebWidgets.ReferenceLink.Kind.Instance;
                }
                
                /// <summary>
                /// Indicates whether this widget is allowed inside a reactive email container
                /// </summary>
                public override bool AllowedInReactiveEmails
                {
                    // This is a constant true, so texts can always be placed in reactive emails
                    // whatever their content.
                    get { return true; }
                }
                
                /// <summary>
                /// The HelpID for each widget that appears in the property bar
                /// </summary>
                public override int PropertyHelpId => 17064;
                

                /// <summary>
                /// The HelpID for each widget that appears in the label section of the property bar
                /// </summary>
                public override int HelpId => 17070;

                /// <summary>
                /// Represents the Document 's DocName
                /// </summary>
                public override string DocName => "Text";
                
                /// <summary>
                /// The type of meta class
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.Text;

                #endregion
            }
        }
   }
}
