/*
 * Tests EmailHandler against the SMTP server that MailServer's Program.start runs in this process.
 * They cover address validation, the availability check with the server down and then up, and
 * sending with the server down and then up. The run helper turns each callback-based call into an
 * awaitable task, and each server is stopped by cancelling its token.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using MailServer;
using Xunit;

namespace Email.Tests
{
    public class EmailHandlerTests
    {
        /// <summary>
        /// The assertions at the end expect both of these addresses in every stored message.
        /// </summary>
        private EmailHandler handler = new EmailHandler("alice@example.org", "bob@localhost");

        /// <summary>
        /// Runs a job and waits for its RunWorkerCompleted target
        /// </summary>
        private static Task<RunWorkerCompletedEventArgs> run(Action<RunWorkerCompletedEventHandler> job)
        {
            // The callback handed to the job completes this task with its event args, so awaiting
            // the task yields the job's Result or Error.
            TaskCompletionSource<RunWorkerCompletedEventArgs> done = new TaskCompletionSource<RunWorkerCompletedEventArgs>();
            job((sender, e) => done.SetResult(e));
            return done.Task;
        }

        [Fact]
        public void validateEmailAddress()
        {
            Assert.True(EmailHandler.validateEmailAddress("bob@localhost"));
            Assert.False(EmailHandler.validateEmailAddress("bob.localhost"));
        }

        [Fact]
        public async Task checkAvailability()
        {
            Environment.SetEnvironmentVariable("SMTP_HOST", "127.0.0.1");
            // SMTP_HOST is set to the loopback address before either check, and with no server
            // running the first check must report ServerUnreachable.
            Assert.Equal(EmailResponse.ServerUnreachable, (await run(handler.checkAvailability)).Result);

            CancellationTokenSource stop = new CancellationTokenSource();
            Task server = Program.start(new Store(), stop.Token);
            Assert.Equal(EmailResponse.ServerReachable, (await run(handler.checkAvailability)).Result);
            stop.Cancel();
            // Waits for StartAsync to end after cancellation before the test returns.
            await server;
        }

        [Fact]
        public async Task sendEmail()
        {
            // With no server listening, the send fails, and the completion carries an Error rather
            // than a Result.
            Assert.NotNull((await run(target => handler.sendEmail("None", "Nobody", target))).Error);

            Store store = new Store();
            CancellationTokenSource stop = new CancellationTokenSource();
            Task server = Program.start(store, stop.Token);
            // Both sends start before either is awaited, so they may overlap, and Store locks its
            // list when it adds a message.
            Task<RunWorkerCompletedEventArgs> first = run(target => handler.sendEmail("First", "One", target));
            Task<RunWorkerCompletedEventArgs> second = run(target => handler.sendEmail("Second", "Two", target));
            Assert.Equal(EmailResponse.EmailSent, (await first).Result);
            Assert.Equal(EmailResponse.EmailSent, (await second).Result);
            stop.Cancel();
            await server;

            // Exactly two messages are expected, one from each send, read after the server task
            // has ended.
            Assert.Equal(2, store.messages.Count);
            Assert.Contains(store.messages, text => text.Contains("Subject: First") && text.Contains("One"));
            Assert.Contains(store.messages, text => text.Contains("Subject: Second") && text.Contains("Two"));
            Assert.All(store.messages, text => Assert.True(text.Contains("From: alice@example.org") && text.Contains("To: bob@localhost") && text.Contains("Importance: high")));
        }
    }
}
