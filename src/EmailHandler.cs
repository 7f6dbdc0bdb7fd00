using System;
using System.Linq;
using ActiveUp.Net.Mail;
using System.ComponentModel;
using System.Net.Sockets;

namespace Email
{
    public enum EmailResponse
    {
        UserNotFound,
        PasswordNeeded,
        PasswordIncorect,
        CredentialsIncorrect,
        ServerUnreachable,
        ServerReachable,
        EmailSent
    }


    public class EmailHandler
    {

        private string from;
        private string to;

        public EmailHandler(string from, string to)
        {
            this.from = from;
            this.to = to;
        }

         /// <summary>
        /// Checks availability of current smtp client (asynchronously)
        /// </summary>
        /// <param name="target">RunWorkerCompleted event handler of calling form</param>
        public void checkAvailability(RunWorkerCompletedEventHandler target)
        {
            BackgroundWorker bw = new BackgroundWorker();

            bw.DoWork += new DoWorkEventHandler(checkAvailability);
            // The target runs when the worker finishes; when started from a UI thread it runs back
            // on that thread, so it may touch form controls.
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(target);

            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Checks availability of current smtp client (synchronously)
        /// </summary>
        /// <remarks>Should not be called from outside because it stalls UI thread</remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void checkAvailability(object sender, DoWorkEventArgs e)
        {
            try
            {

                // Reachability means only that a TCP connection to port 587 opens; no SMTP
                // handshake or login is attempted, so bad credentials still report
                // ServerReachable.
                // The host is read from SMTP_HOST where that is set, else smtp.gmail.com.
                TcpClient client = new TcpClient(Environment.GetEnvironmentVariable("SMTP_HOST") ?? "smtp.gmail.com", 587);
                client.Close();

                e.Result = EmailResponse.ServerReachable;

            }
            catch
            {
                e.Result = EmailResponse.ServerUnreachable;
            }


        }

        /// <summary>
        /// Sends email
        /// </summary>
        /// <param name="new_title">Email title subject</param>
        /// <param name="new_body">Email message body</param>
        /// <param name="target">RunWorkerCompleted event handler of calling form</param>
        public void sendEmail(string new_title, string new_body, RunWorkerCompletedEventHandler target)
        {
            BackgroundWorker bw = new BackgroundWorker();

            bw.DoWork += new DoWorkEventHandler(sendEmail);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(target);

            bw.RunWorkerAsync(new string[] { new_title, new_body });
        }

        /// <summary>
        /// Sends email  (synchronously)
        /// </summary>
        /// <remarks>Should not be called from outside because it stalls UI thread</remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sendEmail(object sender, DoWorkEventArgs e)
        {
            string[] text = (string[])e.Argument;
            Message message = new Message();
            message.From = new Address(from);
            message.To.Add(new Address(to));

            message.Subject = text[0];
            message.Priority = MessagePriority.High;

            MimeBody mb = new MimeBody(BodyFormat.Text);
            mb.Text = text[1];
        
            message.BodyText = mb;

            // Send the message 
            SmtpClient.DirectSend(message);

            // Reached only when DirectSend returned without throwing.
            e.Result = EmailResponse.EmailSent;
        }

        /// <summary>
        /// Checks if email address is valid
        /// </summary>
        /// <remarks>Checks if email only contains "@". Stupid, but works well and is better then nothing.</remarks>
        /// <param name="email">email address</param>
        /// <returns></returns>
        public static bool validateEmailAddress(string email)
        {
            // Throws on null. Any string holding "@" passes, so "@" alone or "a@b@c" count as
            // valid.
            if (email.Contains("@"))
                return true;

            return false;
        }

    }
}
