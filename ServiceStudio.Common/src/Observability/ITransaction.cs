namespace ServiceStudio.Common.Observability
{
	public interface ITransaction
	{
		// Transaction Id
		object TransactionId { get; }

		// Parent transaction Id
		object ParentTransactionId { get; }
	}
}
