using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Data;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Data.Models.Data;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>The local store's rules, on the service as AccountManager and LocalDataStore build it, after the start.</summary>
    public class LocalDataServiceTests : IClassFixture<AppStart>
    {
        private readonly LocalDataService _service = new LocalDataService(BelriVo.Core.Common.Encryption.EncryptionKeyProvider.Instance,
            (IHtmlUtilityProxy)typeof(LocalDataService).Assembly.GetType("BelriVo.Core.Datastore.HtmlUtilityProxy")
                .GetProperty("Instance", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).GetValue(null));

        public LocalDataServiceTests(AppStart app) { }

        private static FilterConditionContainer NoFilters(params long[] folders) => new FilterConditionContainer
        {
            SearchTargetFolderIds = folders, RegisterdAddresses = new string[0], FromAddresses = new string[0],
        };

        private static MessageData Message(long folderId, int accountId, string subject, string from, bool read = false)
        {
            var m = new MessageData
            {
                FolderId = folderId, AccountId = accountId, Subject = subject, Read = read, Date = 1700000000000,
                From = new AddressData { Address = from, DisplayName = "Sender" }, BodyData = "Body of " + subject,
            };
            m.To.Add(new AddressData { Address = "test@localhost" });
            return m;
        }

        private async Task<long> NewFolderAsync(int accountId, string name)
            => (await _service.CreateFolderAsync(new List<FolderData> { new FolderData { AccountId = accountId, FolderName = name, FolderType = 0 } })).Single().FolderId;

        [Fact]
        public async Task CreateFolderAsync_SameKeyTwice_KeepsOneFolder()
        {
            // ILocalDataService: a folder whose key (account, parent, server name) exists is not created again.
            var folder = new FolderData { AccountId = 901, FolderName = "Work" };
            await _service.CreateFolderAsync(new List<FolderData> { folder });
            await _service.CreateFolderAsync(new List<FolderData> { new FolderData { AccountId = 901, FolderName = "Work" } });

            Assert.Single(await _service.GetFolderListAsync(901));
        }

        [Fact]
        public async Task UpdateAccountAsync_StoresTheNewSettings_AndAnswersNullForAnUnknownAccount()
        {
            var account = await _service.CreateAccountAsync(new AccountData { AccountName = "Before", MailAddress = "test@localhost", ReceivePort = 143 });
            account.AccountName = "After";
            account.ReceivePort = 10143;
            account.PollingInterval = 15;
            await _service.UpdateAccountAsync(account);

            var stored = (await _service.GetAccountListAsync()).Single(a => a.AccountId == account.AccountId);
            Assert.Equal(("After", 10143, 15L), (stored.AccountName, stored.ReceivePort, stored.PollingInterval));
            Assert.Null(await _service.UpdateAccountAsync(new AccountData { AccountId = 987654, AccountName = "Nobody" }));
        }

        [Fact]
        public async Task DeleteAccountAsync_RemovesTheAccount_AndAnswersMinusOneForAnUnknownId()
        {
            var account = await _service.CreateAccountAsync(new AccountData { AccountName = "Gone", MailAddress = "gone@localhost" });

            Assert.Equal(account.AccountId, await _service.DeleteAccountAsync(account.AccountId));
            Assert.Equal(-1, await _service.DeleteAccountAsync(account.AccountId));
            Assert.DoesNotContain(await _service.GetAccountListAsync(), a => a.AccountId == account.AccountId);
        }

        [Fact]
        public async Task AddMessageRx_SkipsAMessageWhoseFolderIsMissing()
        {
            var folder = await NewFolderAsync(902, "Unread");
            var added = await _service.AddMessageRx(new List<MessageData>
            {
                Message(folder, 902, "Unread one", "a@example.com"),
                Message(folder, 902, "Read one", "a@example.com", read: true),
                Message(987654, 902, "No folder", "a@example.com"),
            }, NoFilters(folder)).ToList();

            Assert.Equal(new[] { "Unread one", "Read one" }, added.Select(m => m.Subject));
            Assert.Equal(2, await _service.GetMessageCountAsync(folder));
        }

        [Fact]
        public async Task Filter_TakesMatchingMessagesOnAdd_AndDropsOneMarkedRead()
        {
            var folder = await NewFolderAsync(903, "Filtered");
            var condition = new OperateConditionData { OperateType = (int)RealmOperateType.And };
            condition.FieldConditionList.Add(new FieldConditionData { FieldType = (int)RealmFieldType.IsUnread });
            condition.FieldConditionList.Add(new FieldConditionData { FieldType = (int)RealmFieldType.Subject, stringValue = "Invoice" });
            var filter = await _service.CreateFilterAsync(new FilterData { FilterName = "Unread invoices", OperateCondition = condition });

            var added = await _service.AddMessageRx(new List<MessageData>
            {
                Message(folder, 903, "Invoice 1", "a@example.com"),
                Message(folder, 903, "Invoice 2", "a@example.com"),
                Message(folder, 903, "Hello", "a@example.com"),
            }, NoFilters(folder)).ToList();
            await _service.UpdateMessageFlagsRx(new List<FlagsContainer> { new FlagsContainer(903, added[0].MessageId, folder) { Read = true } }, NoFilters(folder)).ToList();

            var inFilter = await _service.GetMessageListByFilterIdRx(filter.FilterId, 10, null, null, 0).ToList();
            Assert.Equal(new[] { "Invoice 2" }, inFilter.Select(m => m.Subject));
        }

        [Fact]
        public async Task SearchMessageRx_Keyword_FindsBodyText_InTargetFoldersOnly()
        {
            var searched = await NewFolderAsync(904, "Searched");
            var other = await NewFolderAsync(904, "Other");
            var target = Message(searched, 904, "Report", "b@example.com");
            target.BodyData = "The quarterly budget is attached.";
            var elsewhere = Message(other, 904, "Report", "b@example.com");
            elsewhere.BodyData = "The quarterly budget is attached.";
            await _service.AddMessageRx(new List<MessageData> { target, Message(searched, 904, "Lunch", "c@example.com") }, NoFilters(searched)).ToList();
            await _service.AddMessageRx(new List<MessageData> { elsewhere }, NoFilters(other)).ToList();

            var condition = new OperateConditionData();
            condition.FieldConditionList.Add(new FieldConditionData { FieldType = (int)RealmFieldType.Keyword, stringValue = "budget" });
            var found = await _service.SearchMessageRx(condition, NoFilters(searched), 10, null, null).ToList();

            Assert.Equal(new[] { (searched, "Report") }, found.Select(m => (m.FolderId, m.Subject)));
        }

        [Fact]
        public async Task UpdateSettingsDataAsync_StoresGivenValues_AndLeavesUnsetOnesAlone()
        {
            await _service.UpdateSettingsDataAsync(new SettingsContainer { SignatureText = "-- Test", IsUseSignature = true });
            await _service.UpdateSettingsDataAsync(new SettingsContainer { IsShowAds = false });

            var settings = await _service.GetSettingsDataAsync();
            Assert.Equal(("-- Test", true, false), (settings.SignatureText, settings.IsUseSignature, settings.IsShowAds));
        }

        [Fact]
        public async Task MoveMessageAsync_MovesToTheDestination_AndClearsTheUidWhenAsked()
        {
            var inbox = await NewFolderAsync(905, "Move from");
            var trash = await NewFolderAsync(905, "Move to");
            var message = Message(inbox, 905, "Old", "a@example.com");
            message.Uid = 42;
            var id = (await _service.AddMessageRx(new List<MessageData> { message }, NoFilters(inbox)).ToList()).Single().MessageId;

            var moved = (await _service.MoveMessageAsync(new List<long> { id }, trash, true, NoFilters(inbox, trash))).Single();

            Assert.Equal((trash, -1L), (moved.FolderId, moved.Uid)); // -1: no UID in the new folder
            Assert.Equal((0, 1), (await _service.GetMessageCountAsync(inbox), await _service.GetMessageCountAsync(trash)));
        }

        [Fact]
        public async Task DeleteMessagesAsync_ReturnsOnlyTheIdsItDeleted()
        {
            var folder = await NewFolderAsync(906, "Delete");
            var id = (await _service.AddMessageRx(new List<MessageData> { Message(folder, 906, "Bye", "a@example.com") }, NoFilters(folder)).ToList()).Single().MessageId;

            Assert.Equal(new[] { id }, await _service.DeleteMessagesAsync(new List<long> { id, 987654 }));
            Assert.Empty(await _service.GetMessageRx(new List<long> { id }, null).ToList());
            Assert.Equal(0, await _service.GetMessageCountAsync(folder));
        }

        [Fact]
        public async Task CopyFileAsync_OntoALongerFile_LeavesOnlyTheSourceBytes()
        {
            foreach (var (path, text) in new[] { ("copy/short.txt", "New"), ("copy/long.txt", "Old and longer") })
                using (var stream = await LocalStorage.GetWritableStreamAsync(path))
                    stream.Write(System.Text.Encoding.UTF8.GetBytes(text));

            Assert.True(await LocalStorage.CopyFileAsync("copy/short.txt", "copy/long.txt"));
            using (var reader = new System.IO.StreamReader(await LocalStorage.GetReadableStreamAsync("copy/long.txt")))
                Assert.Equal("New", reader.ReadToEnd());
        }
    }
}
