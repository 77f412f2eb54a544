/*
 * Restores a previously saved presenter layout when an eSpace is opened. If no layout can be
 * restored, it falls back to opening or selecting the object that was last in edition.
 * ResolveOpenESpaceResult parses the stored state and calls TryRestoreState inside
 * RunWithInstanceId, which sets a shared instance-id field for that scope only. While the field is
 * set, ApplyPresenterState and ApplyInstanceIdToIdentifier rebase saved identifiers onto that
 * eSpace instance. The nested presenter is rebuilt and processed through callbacks supplied by the
 * owner.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter;
using ServiceStudio.WeakReferences;
using System;

#pragma warning disable IDE0130

internal class PresenterStateManager {
	private readonly IAggregatorPresenter aggregator;
	private readonly IFeatureFlagged featureFlag;
	private readonly IPropertyEditPresenter propertyEditPresenter;
	private readonly Func<IESpaceTreePresenter> getESpaceTreePresenter;
	private readonly Func<IPresenterState, AbstractPresenter> deserializeNestedPresenter;
	private readonly Action<IPresenter> processNestedPresenter;
	/// <summary>
	/// Non-null only inside RunWithInstanceId; while set, identifiers read from saved state are
	/// rewritten to use this eSpace instance id.
	/// </summary>
	private Guid? presenterStateInstanceId;

	internal PresenterStateManager(IAggregatorPresenter aggregator, IFeatureFlagged featureFlag, IPropertyEditPresenter propertyEditPresenter,
		Func<IESpaceTreePresenter> getESpaceTreePresenter, Action<IPresenter> processNestedPresenter, Func<IPresenterState, AbstractPresenter> deserializeNestedPresenter) {
		this.aggregator = aggregator;
		this.featureFlag = featureFlag;
		this.propertyEditPresenter = propertyEditPresenter;
		this.getESpaceTreePresenter = getESpaceTreePresenter;
		this.processNestedPresenter = processNestedPresenter;
		this.deserializeNestedPresenter = deserializeNestedPresenter;
	}

	/// <summary>
	/// Any exception thrown while applying the state is swallowed and reported as false.
	/// IsRestoring is cleared for the duration of the call and put back in finally, so it keeps its
	/// earlier value even after a failure.
	/// </summary>
	public bool TryRestoreState(IPresenterState presenterState) {
		bool originalFlag = IsRestoring;
		try {
			IsRestoring = false;
			ApplyPresenterState(presenterState);
			return true;
		} catch {
			return false;
		} finally {
			IsRestoring = originalFlag;
		}
	}

	/// <summary>
	/// Starts as true; TryRestoreState is the only member that changes it, and only temporarily.
	/// </summary>
	public bool IsRestoring { get; private set; } = true;

	public CommandResult? ResolveOpenESpaceResult(ESpace eSpace) {
		// With the flag enabled nothing is restored or selected, and the caller gets no command.
		if (featureFlag.IsEnabled) {
			return null;
		}
		bool restored = false;
		// A null parse result skips the restore attempt, so the fallback below runs.
		var parsedPresenterState = AbstractPresenter.State.Parse(eSpace.PresenterState);
		if (parsedPresenterState != null) {
			Runtime.Instance.DoSlowOperation(aggregator, () => {
				RunWithInstanceId(eSpace.InstanceId, () => restored = TryRestoreState(parsedPresenterState));
			});
		}
		if (restored) {
			return null;
		}
		AbstractObject? objectInEdition;
		// An exception from the ObjectInEdition getter is treated the same as having no object in
		// edition.
		try {
			objectInEdition = eSpace.ObjectInEdition;
		} catch {
			objectInEdition = null;
		}
		aggregator.View.RefreshPanesInfo();
		// With no object in edition, the eSpace itself is shown in the property editor and
		// selected in the tree, if a tree presenter exists.
		if (objectInEdition is null) {
			var eSpaceTreePresenter = getESpaceTreePresenter();
			if (eSpaceTreePresenter != null) {
				propertyEditPresenter.TryEditProperty(eSpaceTreePresenter.AsPresenter, eSpace.ToEnumerable<AbstractObject>(), null, null, false);
				eSpaceTreePresenter.Selection = eSpace.ToEnumerable<ICommandTarget>();
			}
			return null;
		}
		// Flows and data sets are opened, other user-visible objects are only selected, and hidden
		// objects produce no command.
		if (objectInEdition is AbstractFlow || objectInEdition is AbstractDataSet) {
			return CommandResult.Open(objectInEdition).AllowingToChangeESpaceTreeTab();
		}
		if (objectInEdition.IsUserVisible) {
			return CommandResult.Select(objectInEdition).AllowingToChangeESpaceTreeTab();
		}
		return null;
	}

	public void ApplyPresenterState(IPresenterState presenterState) {
		var aggregatorState = presenterState as IAggregatorPresenterState;
		if (aggregatorState == null) {
			return;
		}
		// The override is applied synchronously, before the deferred work is queued, so the state
		// object already carries the new instance id.
		if (presenterStateInstanceId.HasValue) {
			aggregatorState.OverrideESpaceInstanceId(presenterStateInstanceId.Value);
		}
		// Rebuilding the nested presenter is deferred through the property edit presenter.
		// Activating the active editor runs only if deserialization returned a presenter.
		propertyEditPresenter.ExecuteDeferred(() => {
			var presenter = deserializeNestedPresenter(aggregatorState);
			if (presenter == null) {
				return;
			}
			processNestedPresenter(presenter);
			//Activate the currently active tool
			aggregator.ActiveEditor?.Activate();
		});
	}

	public void RunWithInstanceId(Guid eSpaceId, Action action) {
		// Calls cannot be nested: the field must be unset on entry. It is cleared in finally even
		// if the action throws.
		DebugExtensions.MustNotBeSet(presenterStateInstanceId);
		presenterStateInstanceId = eSpaceId;
		try {
			action();
		} finally {
			presenterStateInstanceId = null;
		}
	}

	/// <summary>
	/// For example, an identifier made of a prefix, the separator and a tail is handled like this:
	/// only the prefix is parsed, given the instance id and serialized again, then the separator
	/// and tail are appended unchanged. The input is returned as-is if no id is set or the prefix
	/// does not parse.
	/// </summary>
	public string ApplyInstanceIdToIdentifier(string identifier) {
		if (!presenterStateInstanceId.HasValue) {
			return identifier;
		}
		int separatorIndex = identifier.IndexOf(StringResources.LookupString(20697));
		string identifierPart;
		string remainder;
		if (separatorIndex == -1) {
			identifierPart = identifier;
			remainder = string.Empty;
		} else {
			identifierPart = identifier.Substring(0, separatorIndex);
			remainder = identifier.Substring(separatorIndex);
		}
		var objectIdentifier = AbstractObjectIdentifier.TryParse(identifierPart);
		if (objectIdentifier == null) {
			return identifier;
		}
		objectIdentifier.OverrideESpaceInstanceId(presenterStateInstanceId.Value);
		identifierPart = objectIdentifier.SerializeToString();
		return identifierPart + remainder;
	}
}
