/*
 * Launches the compiled server under mono, waits for its startup line, then drives it with
 * WebSocket clients on the local port. One test checks that each message from either of two
 * clients reaches both clients and is logged to standard output. The other checks that an empty
 * line on standard input closes a connected client cleanly and ends the process with exit code 0.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using WebSocketSharp;
using Xunit;

namespace CsharpServer_wifi_0_123_8004
{
    public class Program_8004Tests
    {
        const string Url = "ws://127.0.0.1:6999/RemoSharpCanvasBounds";

        static Process Start()
        {
            var server = Process.Start(new ProcessStartInfo("mono", "Program_8004.exe")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            // ReadLine blocks until the server prints this line, so clients connect only after the
            // listener is up.
            Assert.Equal("WS server startd on " + Url, server.StandardOutput.ReadLine());
            return server;
        }

        [Fact]
        public void RelaysEachMessageToEveryClientAndPrintsIt()
        {
            var server = Start();
            // Four signals are expected: each of the two clients receives both messages.
            var done = new CountdownEvent(4);
            var received = new[] { new List<string>(), new List<string>() };
            for (int i = 0; i < 2; i++)
            {
                var list = received[i];
                var client = new WebSocket(Url);
                client.OnMessage += (s, e) => { list.Add(e.Data); done.Signal(); };
                client.Connect();
                client.Send("from " + i);
            }
            Assert.True(done.Wait(10000));
            // The empty line starts the server's shutdown; the two receive log lines are the next
            // lines on standard output.
            server.StandardInput.WriteLine();
            var lines = new[] { server.StandardOutput.ReadLine(), server.StandardOutput.ReadLine() };
            for (int i = 0; i < 2; i++)
            {
                // The two senders' messages may arrive in either order, so the lists are sorted
                // before comparing.
                received[i].Sort();
                Assert.Equal(new[] { "from 0", "from 1" }, received[i]);
                Assert.Contains("Received message from GH_Canvas client: from " + i, lines);
            }
        }

        [Fact]
        public void EnterClosesEachClientAndExits()
        {
            var server = Start();
            var closed = new ManualResetEvent(false);
            var client = new WebSocket(Url);
            // Only a clean close sets the event, so a dropped connection makes the wait time out.
            client.OnClose += (s, e) => { if (e.WasClean) closed.Set(); };
            client.Connect();
            server.StandardInput.WriteLine();
            Assert.True(closed.WaitOne(10000));
            Assert.True(server.WaitForExit(10000));
            Assert.Equal(0, server.ExitCode);
        }
    }
}
