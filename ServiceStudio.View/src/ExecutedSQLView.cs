/*
 * Delegate through which the view pulls executed SQL info from its owner.
 */
using ServiceStudio.Commands;

namespace ServiceStudio.View {
	public delegate ExecutedSQLInfo ExecutedSQLViewGetExecutedSQLInfoEventHandler();
}
