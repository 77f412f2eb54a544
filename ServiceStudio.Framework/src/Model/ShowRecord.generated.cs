/*
 * Holds ShowRecord's child handling and its fixed description "Show Record". Children are added to
 * and removed from the Rows collection while model events are suppressed.
 */
using System;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region Child Class

        public sealed partial class ShowRecord : global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IShowRecord
        {
            /// <summary>
            /// Rows is initialized just before each add, which reuses the existing collection if
            /// there is one. The child must be a ShowRecordRow or the cast throws, and the result
            /// of Add is passed to AndCheckResult.
            /// </summary>
            protected override void AddConcreteChild(AbstractObject child)
            {
                ExecuteWithSuppressModelEvents(delegate()
                {
                    Rows = Collections.Initialize(Rows, this, ShowRecord.RowsCollectionMetadata, null);
                    DebugExtensions.AndCheckResult(Rows.Add((ShowRecordRow)child));
                });
            }

            #region Collection Properties

            #region Row
            #endregion

            #endregion

            #region Description
            public override string Description
            {
                get { return "Show Record"; }
            }
            #endregion
        }
        #endregion
    }

    #region Serialization
    public static partial class WebWidgets
    {
        public sealed partial class ShowRecord : global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IShowRecord
        {
            #region RemoveChild
            /// <summary>
            /// Removes by position only, so indexInParent must be the child's index within Rows.
            /// Unlike the add path, this does not initialize Rows.
            /// </summary>
            protected override void RemoveChild(AbstractObject child, int indexInParent)
            {
                ExecuteWithSuppressModelEvents(delegate()
                {
                    Rows.RemoveAt(indexInParent);
                });
            }
            #endregion
        }
    }

    #endregion
}
