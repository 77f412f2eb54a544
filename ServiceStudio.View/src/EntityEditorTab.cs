/*
 * Lists entity editor tabs, each marked LocalizableForUser with a ResourcesKey into the Enums
 * resource type. The members number 0 to 3 in declaration order.
 */
using System.Runtime.CompilerServices;

using ServiceStudio.Properties;

namespace ServiceStudio.View
{
    public enum EntityEditorTab
    {
        [LocalizableForUser]
        [ResourcesKey("Attributes", typeof(Enums))]
        Attributes,
        [LocalizableForUser]
        [ResourcesKey("Indices", typeof(Enums))]
        Indices,
        [LocalizableForUser]
        [ResourcesKey("Records", typeof(Enums))]
        Records,
        [LocalizableForUser]
        [ResourcesKey("Advanced", typeof(Enums))]
        Advanced
    }
}
