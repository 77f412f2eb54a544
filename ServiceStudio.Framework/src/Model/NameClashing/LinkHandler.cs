using BridaNia.Model;
using BridaNia.Model.Implementation;
using static ServiceStudio.Model.Links;

namespace ServiceStudio.Model.NameClashing {
    /// <summary>
    /// Verifies names of Links  
    /// - Links
    /// </summary>
    /// <date>2012.02.06</date>
    /// <process>Model ESpace</process> 
    public class LinkHandler : UniqueObjectNameOfSameTypeInParentAbstractHandler<LinkHandler, Links.Named> {
        
    }
}
