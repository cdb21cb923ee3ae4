// Stand-in for the sign-in service (Azure B2C, which the plug-in reaches through MSAL): not
// rebuilt. It answers MSAL's token requests for the accounts in the data, over HTTPS as MSAL
// requires, with the certificate made at setup by stubs/certs.sh.
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace CloudServer
{
    public class SignInService
    {
        private readonly Server _server;
        private readonly X509Certificate2 _certificate;
        private TcpListener _listener;

        /// <summary>Host and port of the authority, as the B2C settings name it.</summary>
        public string Authority;

        public SignInService(Server server, string certificatePath)
        {
            _server = server;
            _certificate = new X509Certificate2(certificatePath, "");
        }

        /// <summary>Starts listening on the port; 0 picks a free one.</summary>
        public void Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Authority = "localhost:" + ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(Serve) { IsBackground = true, Name = "SignInService" }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(client));
            }
        }

        /// <summary>One request per connection: POST &lt;authority&gt;/oauth2/v2.0/token.</summary>
        private void Answer(TcpClient client)
        {
            try
            {
                using (client)
                using (SslStream ssl = new SslStream(client.GetStream()))
                {
                    ssl.AuthenticateAsServer(_certificate, false, SslProtocols.Tls12, false);
                    StreamReader reader = new StreamReader(ssl, Encoding.ASCII);
                    string[] requestLine = reader.ReadLine().Split(' ');
                    int length = 0;
                    for (string header = reader.ReadLine(); !string.IsNullOrEmpty(header); header = reader.ReadLine())
                    {
                        if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                        {
                            length = int.Parse(header.Substring(15).Trim());
                        }
                    }
                    char[] body = new char[length];
                    for (int read = 0; read < length;)
                    {
                        read += reader.Read(body, read, length - read);
                    }
                    Response response;
                    // Only the token endpoint is answered here; any other request, such as the
                    // authorize or OpenID configuration endpoints a real B2C tenant serves, gets a
                    // 404.
                    if (requestLine[0] == "POST" && requestLine[1].EndsWith("/oauth2/v2.0/token"))
                    {
                        lock (_server.State)
                        {
                            response = _server.Accounts.MsalToken(new string(body));
                        }
                    }
                    else
                    {
                        response = new Response { Status = 404, Body = "{\"error\":\"not_found\"}" };
                    }
                    byte[] data = Encoding.UTF8.GetBytes(response.Body);
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + response.Status + (response.Status == 200 ? " OK" : " Error") + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n");
                    ssl.Write(head);
                    ssl.Write(data);
                    ssl.Flush();
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("SignInService: " + ex.Message);
            }
        }
    }
}
