/*
 * Holds shared request settings (user agent, timeout in seconds, retry on timeout) and passes each
 * request to UnityURLClient.
 */
using UnityEngine;
using System;

public static class URLClient
{        
    public static string userAgentString;
    
    public static float timeout = 3;
    
    public static bool shouldRetryOnTimeout = true;
    
    public static void MakeRequest(URLRequest urlRequest, System.Action<URLResponse> completion)
    {
        UnityURLClient.MakeRequest(urlRequest, shouldRetryOnTimeout, completion);
    }
}
