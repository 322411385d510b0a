/*
 * Request and response objects: URLRequest.Send hands itself to URLClient, and the completion
 * receives a URLResponse.
 */
using System.Collections.Generic;

public class URLRequest
{
    public string url;
    
    public URLRequest()
    {
    }
    
    public void Send(System.Action<URLResponse> completion)
    {
        URLClient.MakeRequest(this, completion);
    }
}

public class URLGetRequest : URLRequest
{
    /// <summary>
    /// Appended directly after url with no separator, so it must carry any leading "?".
    /// </summary>
    public string parameters;
    
    public URLGetRequest(string url)
    {
        this.url = url;
    }
    
    public URLGetRequest(string url, string parameters)
    {
        this.url = url;
        this.parameters = parameters;
    }
    
    public URLGetRequest(string url, Dictionary<string, object> prams)
    {
        this.url = url;
        // Builds the query string from the dictionary through the ToURLString extension.
        this.parameters = prams.ToURLString();
    }
}

public class URLPostRequest : URLRequest
{
	public byte[] postBody;
	public Dictionary<string, string> headers;

	public URLPostRequest(string url, byte[] postBody, Dictionary<string, string> headers)
	{
		this.url = url;
		this.postBody = postBody;
		this.headers = headers;
	}
}

public class URLResponse
{
    public string url;
    public string responseText;
    public string error;
    /// <summary>
    /// True only for a timeout result, whose responseText and error are both null.
    /// </summary>
    public bool didTimeOut;
    
    public URLResponse(string url, string responseText, string error, bool didTimeOut)
    {
        this.url = url;
        this.responseText = responseText;
        this.error = error;
        this.didTimeOut = didTimeOut;
    }
}
