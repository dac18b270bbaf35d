/// <summary>
/// Implements IGALogger with empty bodies, so every logging call is discarded and nothing is
/// recorded.
/// </summary>
public class GAEmptyLogger : IGALogger
{
	public GAEmptyLogger() {}
	
	public void log(string data) {}
	
	public void logStartRequest(string url) {}
	public void logSuccessfulRequest(string url) {}
	public void logFailedRequest(string url, string error) {}
}
