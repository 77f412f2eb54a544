/*
 * Extends the test case's Subtree so that it yields every child the base class produces and then
 * the ScreenTemplate. The iterator is lazy, so nothing runs until a caller enumerates it.
 */
using System.Collections.Generic;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Common;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation;
using ObjectKeys = BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public static partial class TestFlows
    {
        public sealed partial class TestCase : AbstractTestCase, IObjectWithModelFolder
        {
            #region Children
            public override IEnumerable<AbstractObject> Subtree
            {
                get
                {
                    foreach (AbstractObject child in base.Subtree)
                    {
                        yield return child;
                    }
                    // ScreenTemplate always comes last, after all base children. Callers that walk
                    // the subtree therefore reach it only after the inherited objects.
                    yield return ScreenTemplate;
                }
            }
            #endregion
        }
    }
}
