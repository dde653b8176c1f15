using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Android.Runtime;
using BelriVo.Core;
using BelriVo.Core.Data.Models;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using Unity;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>M-IMAP: 010's MailerCore over the native engine (stubs/mailcore, whose server can't be reached).</summary>
    [Collection(nameof(MImapTests))]
    public class MImapTests : IClassFixture<MImapTests.Environment>
    {
        private readonly Environment _env;
        public MImapTests(Environment env) { _env = env; }

        [Fact]
        public async Task NewMailReceive_WhenTheServerCannotBeReached_ReportsReceiveTcpipOther_AndStoresNothing()
        {
            var proxy = DispatchProxy.Create<IAccount, AccountProxy>();
            var values = ((AccountProxy)(object)proxy).Values;
            values["AccountId"] = 1; values["ProtocolType"] = ProtocolType.MIMAP;
            values["MailAddress"] = MailServerEnvironment.Address; values["ReceiveUserName"] = "test";
            values["ReceiveServerAddress"] = "127.0.0.1"; values["SendServerAddress"] = "127.0.0.1";
            values["ReceivePort"] = MailServerEnvironment.ImapTls; values["SendPort"] = MailServerEnvironment.SubmissionTls;
            IAccount account = proxy;

            var task = new MImapTask().ReceiveNewMessage(account, new List<IFolder> { null }, TriggerType.UserOperation);
            // A task run directly reports to its own subscribers (ProtocolTaskManager's only hear the tasks it queues).
            task.Subscribe(_env.Results);
            await task.ExecuteAsync().WaitAsync(MailServerEnvironment.Timeout);

            Assert.Equal(ProtocolErrorCodes.RECEIVE_TCPIP_OTHER, await _env.Results.WaitAsync(account, SessionType.NewMailReceive));
            Assert.Equal(204, (int)ProtocolErrorCodes.RECEIVE_TCPIP_OTHER);
            Assert.Empty(await Task.Run(() => new AccountManager().GetAllAccountAsync()));
            Assert.Empty(await Task.Run(() => new CommonDataStore().GetFolderListAsync(account)));
        }

        public class AccountProxy : DispatchProxy
        {
            public Dictionary<string, object> Values = new Dictionary<string, object>();
            protected override object Invoke(MethodInfo m, object[] args)
            {
                var name = m.Name.StartsWith("get_") ? m.Name.Substring(4) : m.Name;
                if (Values.TryGetValue(name, out var v)) return v;
                return m.ReturnType.IsValueType ? Activator.CreateInstance(m.ReturnType) : null;
            }
        }

        /// <summary>The core environment, the application created with 008's M-IMAP registrations and its OnCreate run on a main looper.</summary>
        public sealed class Environment : IDisposable
        {
            public CoreEnvironment Core { get; } = new CoreEnvironment();
            public MailServerEnvironment.SessionResults Results { get; } = new MailServerEnvironment.SessionResults();
            private readonly UiEnvironment.MainLooper _mainThread = new UiEnvironment.MainLooper();

            public Environment()
            {
                _mainThread.Run(() =>
                {
                    new Android.App.Instrumentation().CallApplicationOnCreate(new MImapApplication());
                    return Task.CompletedTask;
                }).Wait();
            }

            public void Dispose()
            {
                Core.Dispose();
            }
        }

        private sealed class MImapApplication : BelriVo.Core.Droid.BelriVoCoreApplication
        {
            public MImapApplication() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { }
            protected override void RegisterDependencies(DependencyManager manager)
            {
                base.RegisterDependencies(manager);
                // 008 registers DrarinixAccountRecovererAndroid; the core's own recoverer answers the same "not recovering".
                manager.Container.RegisterSingletonInstance<IAccountRecoverer>(new AccountRecoverer());
                // As 008's AbstractDrarinixApplication registers them (MailerCore_Android : MailerCore).
                manager.Container.RegisterSingletonInstance<IMailerCore>(new DRARINIX.MImap.Droid.MailerCore());
                manager.Container.RegisterType<IProtocolTaskUtil, DrarinixProtocolTaskUtil>();
            }
        }
    }
}
