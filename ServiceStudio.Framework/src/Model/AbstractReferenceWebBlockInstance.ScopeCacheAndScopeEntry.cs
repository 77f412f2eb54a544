/*
 * Provides the web block instance's scope cache and entry on top of the top-level widget versions,
 * and adds its argument helper. The cache and entry forward to their bases without adding entries
 * or changing arguments. AddArgument creates the Arguments collection when needed and then appends
 * one argument, using the same pattern as the other reference collections.
 */
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region AbstractReferenceWebBlockInstance
        public abstract partial class AbstractReferenceWebBlockInstance : AbstractReferenceTopLevelWidget, IAbstractWebBlockInstance
        {
            #region Nested classes
            protected class AbstractReferenceWebBlockInstanceScopeCache : AbstractReferenceTopLevelWidgetScopeCache
            {
                /// <summary>
                /// Casts the base owner field to the block instance type passed to the constructor.
                /// </summary>
                private AbstractReferenceWebBlockInstance Owner => (AbstractReferenceWebBlockInstance)owner;

                public AbstractReferenceWebBlockInstanceScopeCache(AbstractReferenceWebBlockInstance owner)
                    : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    // The block instance's scope entries come entirely from the top-level widget
                    // cache.
                    base.AddEntries();
                }
            }

            protected class AbstractReferenceWebBlockInstanceScopeEntry : AbstractReferenceTopLevelWidgetScopeEntry
            {
                private AbstractReferenceWebBlockInstance Owner => (AbstractReferenceWebBlockInstance)OwnerObject;

                public AbstractReferenceWebBlockInstanceScopeEntry(ScopeEntry parent, AbstractObject context, AbstractReferenceWebBlockInstance owner) :
                    base(parent, context, owner)
                {
                }
            }
            #endregion
            /// <summary>
            /// Because the partial method has explicit private accessibility, it must have an
            /// implementation, and the one below provides it.
            /// </summary>
            private partial void AddArgument(ReferenceArgument child);

            private partial void AddArgument(ReferenceArgument child)
            {
                // Storing the result of Initialize back into Arguments makes sure the collection
                // exists before the first Add.
                Arguments = Collections.Initialize(Arguments, this, ArgumentsCollectionMetadata);
                // The fully qualified global:: name sends the check to the runtime-common
                // DebugExtensions, whatever other names are in scope.
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(Arguments.Add(child));
            }
        }
        #endregion
    }
}
