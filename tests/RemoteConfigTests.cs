/*
 * Checks RemoteConfig's fetch against a local HttpListener: how it reads the JSON answer, how it
 * retries once after an error or a timeout, and that it reports exactly one NetworkResult per
 * fetch. Server takes a free port, points RemoteConfig's private URL at it and answers each
 * request on a pool thread. Until lets real time pass in zero-time frames, and Frames then runs
 * the game timers. Dispose puts back the URL and the timeout captured when the test was
 * constructed.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class RemoteConfigTests : SceneTest, IDisposable
{
    /// <summary>
    /// Read before any test changes it, so Dispose can restore it.
    /// </summary>
    readonly object _url = typeof(RemoteConfig).GetField("URL", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
    readonly float _timeout = URLClient.timeout;

    public RemoteConfigTests() : base(false) { }
    public void Dispose() { SetStatic(typeof(RemoteConfig), "URL", _url); URLClient.timeout = _timeout; }

    // Serves RemoteConfig's URL on a free loopback port; answer gets the n-th request and may leave it unanswered.
    sealed class Server : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        public int requests;

        public Server(Action<int, HttpListenerResponse> answer)
        {
            // Port 0 lets the system choose a free port. The probe then releases it for
            // HttpListener to take.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            _listener.Prefixes.Add(url);
            _listener.Start();
            SetStatic(typeof(RemoteConfig), "URL", url);
            // Accepts requests until Close makes GetContextAsync fail. Requests are numbered
            // atomically, and each answer runs on its own task, so an answer held back does not
            // block the next request.
            Task.Run(async () => { while (true) { var c = await _listener.GetContextAsync(); var n = Interlocked.Increment(ref requests); _ = Task.Run(() => answer(n, c.Response)); } });
        }

        public void Dispose() { _listener.Close(); }
    }

    static void Reply(HttpListenerResponse r, string body, int status = 200)
    {
        var bytes = Encoding.UTF8.GetBytes(body);
        r.StatusCode = status;
        // Closing the response sends it.
        r.OutputStream.Write(bytes, 0, bytes.Length);
        r.Close();
    }

    // Real time for the HTTP threads, in frames of no game time, so that no timer fires meanwhile.
    static void Until(Func<bool> done, int tries = 1000)
    {
        // The default of 1000 tries at 5 ms waits about 5 s at most.
        for (var i = 0; i < tries && !done(); i++) { Host.Step(0); Thread.Sleep(5); }
    }

    static List<NetworkResult> Start()
    {
        var results = new List<NetworkResult>();
        // Results arrive only through the callback. IsFetching is already true as soon as Fetch
        // returns.
        RemoteConfig.Instance.Fetch(results.Add);
        Assert.True(RemoteConfig.Instance.IsFetching);
        return results;
    }

    // Waits for the answer, then lets the timers run out.
    static List<NetworkResult> Fetch()
    {
        var results = Start();
        Until(() => results.Count > 0);
        // 200 more frames let any pending retry or timeout timer fire, so a second report would
        // show up.
        Frames(200);
        Assert.False(RemoteConfig.Instance.IsFetching);
        return results;
    }

    [Fact]
    public void ResumeFetchesConfig()
    {
        // The version list mixes a non-number in with the current build.
        using (var server = new Server((n, r) => Reply(r, "{\"mandatoryUpdateVersions-android\":[0,\"x\"," + Global.BuildNumber + "],\"gamesPerInterstitial-android\":4}")))
        {
            AppController.OnApplicationPause(false); // the launch
            AppController.OnApplicationPause(false); // a resume fetches
            Assert.True(RemoteConfig.Instance.IsFetching);
            Until(() => !RemoteConfig.Instance.IsFetching);
            Assert.True(RemoteConfig.Instance.needsMandatoryUpdate); // "x" is skipped, not the end
            Assert.Equal(4, RemoteConfig.Instance.gamesPerInterstitial);
            // A success needs no retry, so there is one request.
            Assert.Equal(1, server.requests);
        }
    }

    [Fact]
    public void ListWithoutBuildClearsAndBadCountKeeps()
    {
        var config = RemoteConfig.Instance;
        config.needsMandatoryUpdate = true;
        config.gamesPerInterstitial = 4;
        // A list without the current build clears the flag. A count that is not a number keeps the
        // old 4.
        using (new Server((n, r) => Reply(r, "{\"mandatoryUpdateVersions-android\":[" + (Global.BuildNumber + 1) + "],\"gamesPerInterstitial-android\":\"many\"}")))
            Assert.Equal(new[] { NetworkResult.Success }, Fetch());
        Assert.False(config.needsMandatoryUpdate);
        Assert.Equal(4, config.gamesPerInterstitial);
    }

    [Fact]
    public void BodyNotAnObjectIsSuccessAndChangesNothing()
    {
        var config = RemoteConfig.Instance;
        config.needsMandatoryUpdate = true;
        config.gamesPerInterstitial = 4;
        using (new Server((n, r) => Reply(r, "<html>")))
            Assert.Equal(new[] { NetworkResult.Success }, Fetch());
        Assert.True(config.needsMandatoryUpdate);
        Assert.Equal(4, config.gamesPerInterstitial);
    }

    [Fact]
    public void ErrorAnswerRetriesOnceThenFails()
    {
        // The first 500 answer causes one retry, and the second 500 fails the fetch.
        using (var server = new Server((n, r) => Reply(r, "{}", 500)))
        {
            Assert.Equal(new[] { NetworkResult.Failure }, Fetch());
            Assert.Equal(2, server.requests);
        }
    }

    [Fact]
    public void NoAnswerRetriesOnceThenTimesOut()
    {
        // 24 frames make 0.4 s, so 31 frames pass the 0.5 s timeout.
        URLClient.timeout = 0.5f;
        // This answer never replies, so both requests hang.
        using (var server = new Server((n, r) => { }))
        {
            var results = Start();
            Frames(31);
            Until(() => server.requests == 2);
            Assert.Empty(results); // the retry gets its own 0.5 s
            Frames(31);
            Assert.Equal(new[] { NetworkResult.Timeout }, results);
            Assert.Equal(2, server.requests);
        }
    }

    [Fact]
    public void ErrorJustBeforeTimeoutGivesTheRetryItsOwnTime()
    {
        URLClient.timeout = 0.5f;
        var first = new TaskCompletionSource();
        var second = new TaskCompletionSource();
        // Request 1 answers 500 once first is released. Request 2 answers 200 once second is
        // released.
        using (var server = new Server((n, r) => (n == 1 ? first.Task : second.Task).ContinueWith(t => Reply(r, "{}", n == 1 ? 500 : 200))))
        {
            var results = Start();
            Until(() => server.requests == 1);
            // 24 frames are 0.4 s, just before the first timeout.
            Frames(24);
            first.SetResult();
            Until(() => server.requests == 2); // the error answer sends the retry at 0.4 s
            Frames(12); // past the first send's 0.5 s
            Assert.Empty(results);
            second.SetResult();
            Until(() => results.Count > 0);
            Frames(60);
            Assert.Equal(new[] { NetworkResult.Success }, results);
        }
    }

    [Fact]
    public void LateFirstAnswerAfterRetryIsReportedOnce()
    {
        URLClient.timeout = 0.5f;
        var release = new TaskCompletionSource();
        // The first request is held back while the retry is answered at once.
        using (var server = new Server((n, r) => (n == 1 ? release.Task : Task.CompletedTask).ContinueWith(t => Reply(r, "{}"))))
        {
            var results = Start();
            Until(() => server.requests == 1);
            Frames(31); // the retry goes out and is answered
            Until(() => results.Count > 0);
            release.SetResult();
            // Waits up to 100 tries for a second report that must never come.
            Until(() => results.Count > 1, 100);
            Assert.Equal(new[] { NetworkResult.Success }, results);
        }
    }
}
