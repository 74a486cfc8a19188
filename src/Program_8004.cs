/*
 * Runs a WebSocket relay until Enter is pressed: each message a client sends to the canvas-bounds
 * endpoint is printed and rebroadcast to every session on that endpoint.
 */
using System;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace CsharpServer_wifi_0_123_8004
{
    class Program_8004
    {
        static void Main(string[] args)
        {
            string hostAdress = "203.0.113.1";
            string hostPrefix = "ws://" + hostAdress + ":" ;
            bool escapeCrossNetworkFirewall = true;
            if (escapeCrossNetworkFirewall) {
                hostPrefix = "ws://127.0.0.1:";
            }

            string port = "6999";
            string socketAddrString = hostPrefix + port;

            var socketServer = new WebSocketServer(socketAddrString); 
            socketServer.AddWebSocketService<RemoSharpCanvasBounds>("/RemoSharpCanvasBounds"); 
            socketServer.Start();

            Console.WriteLine("WS server startd on " + socketAddrString + "/RemoSharpCanvasBounds");

            //To stop the web socket server
            Console.ReadLine();    
            // ReadLine blocks the main thread while the server works; Stop runs afterwards.
            socketServer.Stop(); 
        }

        public class RemoSharpCanvasBounds : WebSocketBehavior 
        {
            protected override void OnMessage(MessageEventArgs e) 
            { 
                Console.WriteLine("Received message from GH_Canvas client: " + e.Data);

                // Broadcast includes the sender's own session.
                Sessions.Broadcast(e.Data); 
            }
        }
        
    }
}
