/*
 * Empty view object whose protected constructor allows construction only by derived types.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Model;

namespace ServiceStudio.View {
public class StructureFromJsonEditorVO {
protected StructureFromJsonEditorVO () : 
		base() {
}
}
}
