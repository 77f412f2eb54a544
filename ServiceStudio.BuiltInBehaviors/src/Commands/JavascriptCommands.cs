/*
 * Two commands add a parameter to a JavaScript node. One creates a JSInputParameter and the other
 * a JSOutputParameter, each owned by the target node and given null as its second constructor
 * argument, and each returns a result that selects the new parameter. The AbstractObjectKind
 * override tells the shared base command which kind of child it creates.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands
{
    public sealed class AddJSNodeInputParameter : NewObjectChildWithFolderCommand<AddJSNodeInputParameter, JavascriptNode>
    {
        protected override AbstractObjectKind AbstractObjectKind => AbstractInputParameterKind<JSInputParameter.Kind>.Instance;

        protected override CommandResult InnerExecute(JavascriptNode target)
        {
            return CommandResult.SelectNew(new JSInputParameter(target, null));
        }
    }

    public sealed class AddJSNodeOutputParameter : NewObjectChildWithFolderCommand<AddJSNodeOutputParameter, JavascriptNode>
    {
        protected override AbstractObjectKind AbstractObjectKind => AbstractOutputParameterKind<JSOutputParameter.Kind>.Instance;

        protected override CommandResult InnerExecute(JavascriptNode target)
        {
            return CommandResult.SelectNew(new JSOutputParameter(target, null));
        }
    }
}
