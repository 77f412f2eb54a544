/*
 * Exposes one shared instance of a ModelElementsOrder. Each override (element order map, singleton
 * collection set, children to auto-create, and the two version GUIDs) simply returns its private
 * backing field.
 */
using System;
using System.Collections.Generic;

namespace BridaNia.Model.Implementation {

public class ModelCurrentElementsOrder : ModelElementsOrder {
	/// <summary>
	/// The shared instance is typed as the base ModelElementsOrder, so callers see it only through
	/// the base contract.
	/// </summary>
	public static readonly ModelElementsOrder Instance = new ModelCurrentElementsOrder();
	private readonly IDictionary<string, string[]> order;
	private HashSet<string> singletonCollections;
	private IDictionary<string, ChildToAutoCreate[]> childrenToAutoCreate;
	private readonly Guid elementsOrderVersion;
	private readonly Guid compilationUnitsListVersion;

	public override IDictionary<string, string[]> Order { get { return order; } }

	protected override HashSet<string> SingletonCollections { get { return singletonCollections; } }

	public override IDictionary<string, ChildToAutoCreate[]> ChildrenToAutoCreate { get { return childrenToAutoCreate; } }

	public override Guid ElementsOrderVersion { get { return elementsOrderVersion; } }

	public override Guid CompilationUnitsListVersion { get { return compilationUnitsListVersion; } }
}
}
