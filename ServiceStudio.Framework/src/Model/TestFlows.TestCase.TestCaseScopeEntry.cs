/*
 * Declares a scope entry class nested privately in TestCase, so only TestCase code can create it;
 * in this part of the partial class it only adds a constructor and takes all other behaviour from
 * AbstractTestCaseScopeEntry.
 */
using BridaNia.Model;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;

namespace ServiceStudio.Model
{
    public static partial class TestFlows
    {
        public sealed partial class TestCase : AbstractTestCase, IObjectWithModelFolder, IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, PluginAPI.DragDrop.IDraggableType, PluginAPI.Commands.ICustomCommandTarget, IObjectSignature, IReferer
        {
            private partial class TestCaseScopeEntry : AbstractTestCaseScopeEntry
            {
                /// <summary>
                /// Passes parent, context and owner unchanged to the base constructor, with no
                /// checks or extra state here, so any null handling is left to the base class.
                /// </summary>
                public TestCaseScopeEntry(ScopeEntry parent, AbstractObject context, TestCase owner)
                    : base(parent, context, owner)
                {
                }
            }
        }
    }
}
