/*
 * Probes the network endpoints listed in a component's CDEDetail. Each PortToUri entry maps a port
 * to a host name: a nonzero port is tried on its own, while port 0 means the host is tried on
 * every port in AllPorts. ValidateTCPConnection only opens plain TCP connections to the first
 * resolved address. ValidateTLSChannel instead runs a TLS handshake through RunClient, sends a
 * short test message and reads the reply. Any resolution, connection or handshake failure
 * propagates to the caller and stops the remaining probes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Collections;
using System.Net;

namespace DispatchValidator
{
   public static class CDEValidator
   {
       public static void ValidateTCPConnection(ComponentDetail componentDetail)
       {
           TcpClient tcpClient = new TcpClient();
           try
           {
               foreach (KeyValuePair<int, string> portWithUri in componentDetail.CDEDetail.PortToUri)
               {
                   tcpClient = new TcpClient();
                   // 15000 ms, or 15 s, for socket reads and writes. These values do not bound the
                   // Connect call itself.
                   tcpClient.ReceiveTimeout = 15000;
                   tcpClient.SendTimeout = 15000;
                   // An unresolvable host name makes GetHostAddresses throw, which ends the whole
                   // loop. Only the first returned address is dialed.
                   IPAddress[] ipAdresses = Dns.GetHostAddresses(portWithUri.Value.ToString());
                   // Port key 0 is the wildcard: the same host is tried on each entry of AllPorts
                   // in list order.
                   if (portWithUri.Key != 0)
                   {
                       Console.WriteLine("Establishing Connection to {0}", portWithUri.Value.ToString());
                       tcpClient.Connect(ipAdresses[0], portWithUri.Key);
                       Console.WriteLine("Connection established");
                   }
                   else
                   {
                       foreach (var port in componentDetail.CDEDetail.AllPorts)
                       {
                           tcpClient = new TcpClient();
                           Console.WriteLine("Establishing Connection to {0}", portWithUri.Value.ToString());
                           tcpClient.Connect(ipAdresses[0], port);
                           Console.WriteLine("Connection established");
                       }
                   }
                   tcpClient.Connected.ToString();
               }

           }
           catch (Exception ex)
           {
               throw;
           }
           finally
           {              
               tcpClient.Close();  
           }
       }


       public static void ValidateTLSChannel(ComponentDetail componentDetail)
       {
           try
           {
               foreach (KeyValuePair<int, string> portWithUri in componentDetail.CDEDetail.PortToUri)
               {
                   IPAddress[] ipAdresses = Dns.GetHostAddresses(portWithUri.Value.ToString());
                   if (portWithUri.Key != 0)
                   {
                       Console.WriteLine("Establishing Connection to {0}", portWithUri.Value.ToString());
                       // RunClient connects by host name rather than by the resolved address, so
                       // the name is also what the certificate is checked against.
                       RunClient(portWithUri.Value.ToString(), portWithUri.Key);
                       Console.WriteLine("Connection established");
                   }
                   else
                   {
                       foreach (var port in componentDetail.CDEDetail.AllPorts)
                       {
                           Console.WriteLine("Establishing Connection to {0}", portWithUri.Value.ToString());
                           RunClient(portWithUri.Value.ToString(), port);
                           Console.WriteLine("Connection established");
                       }
                   }
               }
           }
           catch (Exception ex)
           {
               throw;
           }
       }

       private static Hashtable certificateErrors = new Hashtable();
       
       /// <summary>
       /// Accepts the server certificate only when the platform found no policy error. Any error
       /// value, such as a name mismatch, an untrusted chain or no certificate, is printed and
       /// rejected, which makes AuthenticateAsClient throw AuthenticationException.
       /// </summary>
       public static bool ValidateServerCertificate(
       object sender,
       X509Certificate certificate,
       X509Chain chain,
       SslPolicyErrors sslPolicyErrors)
       {
           if (sslPolicyErrors != SslPolicyErrors.None)
           {
               Console.WriteLine("Certificate error: {0}", sslPolicyErrors);
               return false;
           }
           return true;
       }

       /// <summary>
       /// Connects to serverName:port, authenticates the server over TLS, then sends one test
       /// message and prints the reply. A handshake failure closes the connection and rethrows.
       /// </summary>
       public static void RunClient(string serverName, int port)
       {
           // Create a TCP/IP client socket.
           TcpClient client = new TcpClient(serverName, port);
           client.ReceiveTimeout = 15000;
           client.SendTimeout = 15000;                      
           Console.WriteLine("Client connected.");
           // Create an SSL stream that will close the client's stream.
           SslStream sslStream = new SslStream(
               client.GetStream(),
               false,
               new RemoteCertificateValidationCallback(ValidateServerCertificate),
               null
               );
           // The same 15 s limits are applied to the SSL stream, so a silent server ends the read
           // with an exception instead of blocking forever.
           sslStream.ReadTimeout = 15000;
           sslStream.WriteTimeout = 15000;
           try
           {
               // serverName is the name the server certificate must match, so an endpoint reached
               // by IP address fails unless its certificate lists that address.
               sslStream.AuthenticateAsClient(serverName);
           }
           catch (AuthenticationException e)
           {
               Console.WriteLine("Exception: {0}", e.ToString());
               Console.WriteLine("Authentication failed - closing the connection.");               
               client.Close();
               throw;
           }
           // Encode a test message into a byte array.
           // Signal the end of the message using the "<EOF>".
           byte[] messsage = Encoding.UTF8.GetBytes("Hello from the client.<EOF>\r\n");
           // Send hello message to the server. 
           sslStream.Write(messsage);
           sslStream.Flush();
           // Read message from the server.
           string serverMessage = ReadMessage(sslStream);
           Console.WriteLine("Server says: {0}", serverMessage);

           client.Close();
           Console.WriteLine("Client closed.");
       }

       /// <summary>
       /// Reads 2048-byte chunks and appends their UTF-8 text until the accumulated text contains
       /// &lt;EOF&gt; or Read returns 0 at end of stream. For example, a 3000-byte reply ending in
       /// &lt;EOF&gt; takes two passes: 2048 bytes, then 952.
       /// </summary>
       static string ReadMessage(SslStream sslStream)
       {
           byte[] buffer = new byte[2048];
           StringBuilder messageData = new StringBuilder();
           int bytes = -1;
           do
           {
               bytes = sslStream.Read(buffer, 0, buffer.Length);
               Decoder decoder = Encoding.UTF8.GetDecoder();
               char[] chars = new char[decoder.GetCharCount(buffer, 0, bytes)];
               decoder.GetChars(buffer, 0, bytes, chars, 0);
               messageData.Append(chars);
           } while (messageData.ToString().IndexOf("<EOF>") == -1 && bytes != 0);
           return messageData.ToString();
       }
   }
}
