/// <summary>
/// Callback type taking one proceed flag and returning nothing.
/// </summary>
public delegate void TransactionPopupResultDelegate(bool proceed);
