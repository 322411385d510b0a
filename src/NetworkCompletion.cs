/// <summary>
/// Callback signature that takes a single NetworkResult as its only argument.
/// </summary>
public delegate void NetworkCompletion(NetworkResult result);
