// Stand-in for the ActiveUp.Net.Mail library, which no package registry serves: only the members
// that EmailHandler calls. DirectSend delivers through System.Net.Mail to port 25 of the domain of
// each recipient (no MX look-up).
using System.Collections.Generic;
using System.Net.Mail;

namespace ActiveUp.Net.Mail
{
    public enum MessagePriority
    {
        Normal,
        High
    }

    public enum BodyFormat
    {
        Text
    }

    public class Address
    {
        public string Email;

        public Address(string email)
        {
            Email = email;
        }
    }

    public class MimeBody
    {
        public string Text;

        public MimeBody(BodyFormat format)
        {
        }
    }

    public class Message
    {
        public Address From;
        public List<Address> To = new List<Address>();
        public string Subject;
        public MessagePriority Priority;
        public MimeBody BodyText;
    }

    public static class SmtpClient
    {
        public static void DirectSend(Message message)
        {
            foreach (Address to in message.To)
            {
                using (MailMessage mail = new MailMessage(message.From.Email, to.Email, message.Subject, message.BodyText.Text))
                using (System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient(to.Email.Split('@')[1], 25))
                {
                    if (message.Priority == MessagePriority.High)
                        mail.Priority = MailPriority.High;
                    client.Send(mail);
                }
            }
        }
    }
}
