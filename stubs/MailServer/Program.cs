// Stand-in for the mail servers: an SMTP server on this machine, on port 25 (where DirectSend
// delivers for ...@localhost) and 587 (the availability check). It keeps and prints each message.
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SmtpServer;
using SmtpServer.ComponentModel;
using SmtpServer.Protocol;
using SmtpServer.Storage;

namespace MailServer
{
    public class Store : MessageStore
    {
        public List<string> messages = new List<string>();

        public override Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction, ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
        {
            string text = Encoding.UTF8.GetString(buffer.ToArray());
            lock (messages)
                messages.Add(text);
            Console.WriteLine(text);
            return Task.FromResult(SmtpResponse.Ok);
        }
    }

    public class Program
    {
        /// <summary>
        /// Starts the server; it runs until token is cancelled
        /// </summary>
        public static Task start(Store store, CancellationToken token)
        {
            ISmtpServerOptions options = new SmtpServerOptionsBuilder().ServerName("localhost").Port(25, 587).Build();
            ServiceProvider provider = new ServiceProvider();
            provider.Add(store);
            return new SmtpServer.SmtpServer(options, provider).StartAsync(token);
        }

        public static void Main()
        {
            start(new Store(), CancellationToken.None).Wait();
        }
    }
}
