/*
 * Makes a tutorial block report every object from the base flow's contents and then its model
 * folder, adding the folder only when one is set, so a block without a folder reports exactly the
 * base contents.
 */
namespace ServiceStudio.Model
{
    using System.Collections.Generic;

    using Interfaces;

    public static partial class ScriptFlows
    {
        public sealed partial class TutorialBlock : AbstractTaskFlow, IReferedByName, IObjectWithWritableName,
            IObjectWithModelFolder
        {
            #region Private members

            public override IEnumerable<AbstractObject> Contents
            {
                get
                {
                    foreach (AbstractObject content in base.Contents)
                        yield return content;

                    if (_folder != null)
                    {
                        yield return _folder;
                    }
                }
            }
            #endregion
        }
    }
}
