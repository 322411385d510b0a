/// <summary>
/// Three outcomes a network call can report: success, failure or timeout.
/// </summary>
public enum NetworkResult {
    Success,
    Failure,
    Timeout
}
