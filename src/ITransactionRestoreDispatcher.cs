/// <summary>
/// Start and end of restoring store transactions; the end tells whether it succeeded.
/// </summary>
public interface ITransactionRestoreDispatcher
{
	void OnRestoreTransactionsStarted();
	void OnRestoreTransactionsFinished(bool success);
}
