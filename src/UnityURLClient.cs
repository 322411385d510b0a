using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public static class UnityURLClient
{
    /// <summary>
    /// One request with its own timer. The transaction is resent at most once, either after an
    /// error or after a timeout.
    /// </summary>
    class Transaction
    {
        // Whether the transaction has timed out
        private bool _hasTimedOut;
        // Whether the transaction has completed
        private bool _hasCompleted;
        // Whether it should retry this transaction once if it fails on timeout.
        public bool retryOnTimeout;
        // A boolean to make sure we don't retry repeatedly;
        private bool _didRetry;
        // The running send's timer, cancelled when the next send starts its own.
        private Coroutine _timer;
        
        // The URlRequest object that contains the details of this request
        private URLRequest _urlRequest;
        // What to call when the request is done.
        private System.Action<URLResponse> _completion;
        
        public Transaction(URLRequest urlRequest, System.Action<URLResponse> completion)
        {
            _urlRequest = urlRequest;
            _completion = completion;
        }
        
        public void Send()
        {
            // Reset so a retry starts clean, with a fresh timer and a new request.
            _hasCompleted = false;
            _hasTimedOut = false;
            StartTimeout();
            CoroutineProxy.Instance.StartCoroutine(MakeRequest());
        }
        
        private IEnumerator MakeRequest()
        {
            WWW www = GetWWW();
            // Waits until the download finishes or fails.
            yield return www;
            
            // If the timer already reported a timeout, or the other send already answered, this
            // late result is dropped.
            if (_hasTimedOut || _hasCompleted)
            {
                www.Dispose();
                yield break;
            }
            
            // Set before anything else so that a timer firing afterwards does nothing.
            _hasCompleted = true;
            
            string responseText = null;
            // Any error uses up the single retry, whatever retryOnTimeout says. Once the retry is
            // spent, completion gets null text and the error.
            if (!string.IsNullOrEmpty(www.error))
            {
                // There was an error from the URL, check if we should retry first;
                if (Retry())
                {
                    www.Dispose();
                    yield break;
                }
            }
            else
            {
                responseText = www.text;
            }
            
            // Call the callback with the response.
        
            URLResponse response = new URLResponse(_urlRequest.url, responseText, www.error, false);
            _completion(response);
            
            // Disposed after the callback, so the callback must take what it needs from the
            // response.
            www.Dispose();
        }
        
        private WWW GetWWW()
        {
            if (_urlRequest is URLGetRequest)
            {
                return GetGetWWW();
            }
            if (_urlRequest is URLPostRequest)
            {
                return GetPostWWW();
            }
            
            return null;
        }
        
        private WWW GetGetWWW()
        {
            URLGetRequest getRequest = _urlRequest as URLGetRequest;
            
            // The two parts are joined with no separator.
            string fullURLString = string.Format("{0}{1}", getRequest.url, getRequest.parameters);
            
            WWW www = new WWW(fullURLString, null, GetHeaders(null));
            return www;
        }
        
        private WWW GetPostWWW()
        {
            URLPostRequest postRequest = _urlRequest as URLPostRequest;
            WWW www = new WWW(postRequest.url, postRequest.postBody, GetHeaders(postRequest.headers));
            return www;
        }
        
        /// <summary>
        /// A null dictionary is replaced with a new one. A given dictionary is changed in place,
        /// and any User-Agent it already has is kept.
        /// </summary>
        private Dictionary<string, string> GetHeaders(Dictionary<string, string> headers)
        {
            // Create the headers if they were null.
            if (headers == null)
            {
                headers = new Dictionary<string, string>();
            }
            
            // Set the good user-agent string if we weren't given one but have one to give
            if (!headers.ContainsKey("User-Agent") && URLClient.userAgentString != null)
            {
                headers.Add("User-Agent", URLClient.userAgentString);
            }
            
            return headers;
        }
        
        private void StartTimeout()
        {       
            // Each Send cancels the previous send's timer and starts a new one; the _hasCompleted
            // flag is what stops it once a response arrives.
            if (_timer != null)
                CoroutineProxy.Instance.StopCoroutine(_timer);
            _timer = CoroutineProxy.Instance.DoDelay(URLClient.timeout, delegate()
            {
                // Shoudn't ever be true...but just in case the waitforsecond delay didn't cancel before the request completed.
                if (_hasCompleted)
                    return;
                
                // If a retry is left, send again instead of reporting the timeout.
                if (retryOnTimeout && Retry())
                    return;
                
                // Marks the transaction so the request's own result is ignored when it finally
                // arrives.
                _hasTimedOut = true;
                
                URLResponse response = new URLResponse(_urlRequest.url, null, null, true);
                _completion(response);
            });
        }
        
        /// <summary>
        /// _didRetry is never cleared, so only the first call resends.
        /// </summary>
        private bool Retry()
        {
            if (!_didRetry)
            {
                _didRetry = true;
                Send();
                return true;
            }
            return false;
        }
    }
    
    public static void MakeRequest(URLRequest urlRequest, bool retryOnTimeout, System.Action<URLResponse> completion)
    {
        new Transaction(urlRequest, completion){retryOnTimeout = retryOnTimeout}.Send();
    }
}
