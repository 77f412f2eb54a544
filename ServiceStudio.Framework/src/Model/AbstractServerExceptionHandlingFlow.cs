/*
 * Base for server-side exception handling flows. Its Name is read-only, WebDestination is its
 * standard terminal node kind, and a start node is optional. It narrows the inherited kind
 * property to a server-specific kind that subclasses supply. Its constructors pass their arguments
 * to the base class.
 */
using BridaNia.ObjectKeys;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;

namespace ServiceStudio.Model {

public static partial class Flows {

public abstract partial class AbstractServerExceptionHandlingFlow : AbstractExceptionHandlingFlow {
	/// <summary>
	/// Only the Name descriptor is forced read-only; every other property gets the base answer.
	/// </summary>
	internal override bool PropertyIsReadOnly(PropertyDescriptor prop) {
		if (prop == NamePropertyDescriptor) {
			return true; // Name used to be editable here, but not anymore.
		}
		return base.PropertyIsReadOnly(prop);
	}

	/// <summary>
	/// Returns the singleton WebDestination kind.
	/// </summary>
	public override AbstractNodeKind GetStandardTerminalNodeKind() => global::ServiceStudio.Model.Nodes.WebDestination.Kind.Instance;

	protected override bool IsStartNodeMandatory => false;
	public abstract AbstractServerExceptionHandlingFlowKind AbstractServerExceptionHandlingFlowKind { get; }

	/// <summary>
	/// Sealed, so subclasses supply only the server-specific kind, and the inherited property
	/// returns that same value.
	/// </summary>
	public sealed override AbstractExceptionHandlingFlowKind AbstractExceptionHandlingFlowKind => AbstractServerExceptionHandlingFlowKind;

	static AbstractServerExceptionHandlingFlow() {
	}

	protected AbstractServerExceptionHandlingFlow(AbstractObject parent, string name) : base(parent, name) {
		// The write lock is released in the finally block, so it is freed even if the body throws.
		EnterWriteLock();
		try {
		} finally { ExitWriteLock(); }
	}

	protected AbstractServerExceptionHandlingFlow(ObjectKey key) : base(key) {
	}

	protected internal AbstractServerExceptionHandlingFlow(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name) {
		EnterWriteLock();
		try {
		} finally { ExitWriteLock(); }
	}

	protected AbstractServerExceptionHandlingFlow(IUndoDeserializer reader) : base(reader) {
	}
}

} // Flows

}
