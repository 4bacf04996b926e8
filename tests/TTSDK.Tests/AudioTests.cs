/*
 * Plays an MP3 through the SDK's inner audio context, fetched from an HttpListener on a free
 * loopback port that counts its requests so the download cache can be checked. The constructor
 * starts the server loop on a background task, then a host in play mode on a fresh temp folder.
 * Dispose quits the host before stopping the listener; stopping makes the pending GetContext
 * throw, which ends the loop. Contexts are created inside a posted frame, and every life-cycle
 * callback writes into one event list that FrameUntil polls frame by frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Example;
using TTSDK;
using UnityEngine;

namespace TTSDK.Tests
{
    /// <summary>
    /// Audio: TTAudioManager.CreateInnerAudioContext downloads src from a loopback server
    /// (UnityWebRequestMultimedia → HttpClient), decodes the MP3's length and plays it on the
    /// AudioSource stand-in on the frame clock.
    /// </summary>
    public class AudioTests : IDisposable
    {
        /// <summary>
        /// SilentMp3 builds this many frames, so playback runs long enough for time to advance over
        /// a few frames and still reaches ended well within FrameUntil's 500 frames.
        /// </summary>
        private const int Frames = 20; // 20 × 1152 samples at 44.1 kHz ≈ 0.52 s
        private readonly HttpListener _server = new HttpListener();
        private readonly string _prefix;
        /// <summary>
        /// Incremented from the server task with Interlocked. The cache test expects it to stay at
        /// 1 after a second context loads the same src.
        /// </summary>
        private int _requests;
        private readonly Host _host;
        private readonly List<string> _events = new List<string>();

        public AudioTests()
        {
            _prefix = $"http://127.0.0.1:{Loopback.FreePort()}/";
            _server.Prefixes.Add(_prefix);
            _server.Start();
            byte[] mp3 = SilentMp3(Frames);
            Task.Run(() =>
            {
                while (_server.IsListening)
                {
                    HttpListenerContext c;
                    // Once the listener stops, GetContext throws and the task returns.
                    try { c = _server.GetContext(); } catch { return; }
                    Interlocked.Increment(ref _requests);
                    // Only this path returns the bytes. Any other path gets 404, whose status line
                    // MissingSrcGivesOnError expects as the error text.
                    if (c.Request.Url.AbsolutePath == "/sfx/click.mp3") c.Response.OutputStream.Write(mp3);
                    else c.Response.StatusCode = 404;
                    c.Response.Close();
                }
            });
            _host = new Host(Path.Combine(Path.GetTempPath(), "audio-" + Guid.NewGuid().ToString("N")));
            _host.Play();
        }

        public void Dispose()
        {
            _host.Quit();
            _server.Stop();
        }

        /// <summary>MPEG-1 Layer III frames of silence: 32 kbit/s, 44.1 kHz, mono, 104 bytes each.</summary>
        private static byte[] SilentMp3(int frames)
        {
            // Only the first four bytes of each 104-byte frame are set; the rest of the frame
            // stays zero.
            var bytes = new byte[frames * 104];
            for (int i = 0; i < frames; i++)
            {
                bytes[i * 104] = 0xFF;
                bytes[i * 104 + 1] = 0xFB;
                bytes[i * 104 + 2] = 0x10;
                bytes[i * 104 + 3] = 0xC0;
            }
            return bytes;
        }

        /// <summary>Created on the main thread, in a frame, as a game script's Update would.</summary>
        private TTAudioManager.InnerAudioContext Create(string path, bool autoPlay)
        {
            TTAudioManager.InnerAudioContext ctx = null;
            // The handlers are attached in the same posted action as the creation. The Frame after
            // it runs that action, so ctx is set by the time it is returned.
            EngineLoop.Post(() =>
            {
                ctx = TTAudioManager.CreateInnerAudioContext(new TTAudioManager.InnerAudioContextOptions
                {
                    src = _prefix + path, autoPlay = autoPlay, needDownload = true,
                });
                ctx.onCanPlay = () => _events.Add("canPlay");
                ctx.onPlay = () => _events.Add("play");
                ctx.onPause = () => _events.Add("pause");
                ctx.onStop = () => _events.Add("stop");
                ctx.onEnded = () => _events.Add("ended");
                ctx.onError = msg => _events.Add("error " + msg);
            });
            _host.Frame();
            return ctx;
        }

        private void FrameUntil(string evt)
        {
            // Gives up after 500 frames. The assert after the loop turns a timeout into a failure
            // that shows the event list.
            for (int i = 0; i < 500 && !_events.Contains(evt); i++)
            {
                _host.Frame();
            }
            Assert.Contains(evt, _events);
        }

        private double CurrentTime(TTAudioManager.InnerAudioContext ctx)
        {
            // Keeps -1 if GetCurrentTime does not call back before returning, which makes the
            // positive and zero checks below fail.
            double t = -1;
            ctx.GetCurrentTime(v => t = v);
            return t;
        }

        [Fact]
        public void AutoplayPlaysToTheEndPausesStopsAndReusesTheCache()
        {
            var ctx = Create("sfx/click.mp3", autoPlay: true);
            FrameUntil("play");
            Assert.Equal(new[] { "canPlay", "play" }, _events);

            _host.Frame(3);
            double t1 = CurrentTime(ctx);
            Assert.True(t1 > 0, "time advances while playing");

            ctx.Pause();
            _host.Frame(5);
            // Compared to four decimal places: the paused time must not move across five frames.
            Assert.Equal(t1, CurrentTime(ctx), 4);
            ctx.Play();
            _host.Frame(2);
            Assert.True(CurrentTime(ctx) > t1);
            ctx.Stop();
            // Stop resets the time to zero at once, with no frame in between.
            Assert.Equal(0, CurrentTime(ctx));
            Assert.Equal(new[] { "canPlay", "play", "pause", "play", "stop" }, _events);

            ctx.Play();
            FrameUntil("ended");

            // needDownload kept the file under persistentDataPath/TTAudios; a second context reads it.
            Assert.Single(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "TTAudios"), "*.mp3"));
            _events.Clear();
            Create("sfx/click.mp3", autoPlay: false);
            FrameUntil("canPlay");
            // One request in total: the second context, also with needDownload, played from the
            // cached file instead of fetching it again.
            Assert.Equal(1, _requests);
        }

        [Fact]
        public void MissingSrcGivesOnError()
        {
            Create("sfx/missing.mp3", autoPlay: true);
            FrameUntil("error HTTP/1.1 404 Not Found");
            Assert.DoesNotContain("play", _events);
        }
    }
}
