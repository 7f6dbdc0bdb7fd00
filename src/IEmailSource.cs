/*
 * Declares an interface with two readable and writable string properties, EmailSender and
 * EmailRecipient.
 */
namespace Email
{
    public interface IEmailSource
    {
        string EmailSender { get; set; }
        string EmailRecipient { get; set; }
    }
}
