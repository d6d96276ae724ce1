/// <summary>
/// Reply of one game server call: the call's error code (0 on success) and its value, turned into
/// the Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, bool or number that callers cast it to.
/// </summary>
public class ServerResult
{
    public ServerResult(int errorCode, object value)
    {
        ErrorCode = errorCode;
        Value = value;
    }

    public int ErrorCode { get; private set; }

    public object Value { get; private set; }
}
