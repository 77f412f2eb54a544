/*
 * Gives test cases their own scope cache and scope entry types, built on the abstract test-case
 * versions. The cache fills its entries exactly as its base does. Each entry passes its parent
 * entry, context object and owning test case to the base constructor, and reads its owner back as
 * a TestCase.
 */
namespace ServiceStudio.Model
{
    using BridaNia.Model;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Properties;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;

    /// <summary>Holds test flows related classes.</summary>
    public static partial class TestFlows
    {
        public sealed partial class TestCase : AbstractTestCase, ITrackableObject, IObjectWithIdentifier, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IObjectWithModelFolder, IDraggableObject, IDraggableType, ICustomCommandTarget, IObjectSignature, IReferer
        {
            private partial class TestCaseScopeCache : AbstractTestCaseScopeCache
            {
                /// <summary>
                /// Adds no entries of its own, so the cache's contents come entirely from the base
                /// implementation.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private partial class TestCaseScopeEntry : AbstractTestCaseScopeEntry
            {
                /// <summary>
                /// This is a hard cast, so reading Owner throws InvalidCastException if the base's
                /// OwnerObject is not a TestCase.
                /// </summary>
                private TestCase Owner => (TestCase)OwnerObject;

                public TestCaseScopeEntry(ScopeEntry parent, AbstractObject context, TestCase owner)
                    : base(parent, context, owner) { }
            }

        }
    }
}
