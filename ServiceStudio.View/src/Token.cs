/*
 * Holds either a scope entry or a model object: each constructor sets one field and leaves the
 * other null.
 */
namespace ServiceStudio.View;

using ServiceStudio.Model;
using ServiceStudio.Scope;

public sealed class Token {
	public readonly ScopeEntry ScopeEntry;
	public readonly AbstractObject AbstractObject;

	public Token(ScopeEntry scopeEntry) {
		this.ScopeEntry = scopeEntry;
	}

	public Token(AbstractObject obj) {
		this.AbstractObject = obj;
	}
}
