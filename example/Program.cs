/*
 * Validates the sender and recipient given on the command line, then checks server availability
 * and sends one message with EmailHandler, printing each outcome and waiting for it before going
 * on.
 */
using System;
using System.ComponentModel;
using System.Threading;
using Email;

class Source : IEmailSource
{
    public string EmailSender { get; set; }
    public string EmailRecipient { get; set; }
}

class Program
{
    /// <summary>
    /// Usage: sender recipient title body
    /// </summary>
    static int Main(string[] args)
    {
        Source source = new Source() { EmailSender = args[0], EmailRecipient = args[1] };
        foreach (string address in new string[] { source.EmailSender, source.EmailRecipient })
        {
            if (!EmailHandler.validateEmailAddress(address))
            {
                Console.WriteLine("Not an e-mail address: " + address);
                return 1;
            }
        }

        EmailHandler handler = new EmailHandler(source.EmailSender, source.EmailRecipient);
        // The event returns to unsignalled after each WaitOne, so one event serves both waits, and
        // sendEmail starts only after the availability result is printed.
        AutoResetEvent done = new AutoResetEvent(false);
        RunWorkerCompletedEventHandler print = (sender, e) =>
        {
            Console.WriteLine(e.Error == null ? e.Result : e.Error.Message);
            done.Set();
        };
        handler.checkAvailability(print);
        done.WaitOne();
        handler.sendEmail(args[2], args[3], print);
        done.WaitOne();
        return 0;
    }
}
