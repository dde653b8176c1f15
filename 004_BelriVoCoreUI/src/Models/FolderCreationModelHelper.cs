/*
 * Creates a user-made folder for an account. The name is first cleaned, then checked by a
 * validator from the injected factory; on failure the validator's message is returned with a null
 * folder. Otherwise a folder is built through the data store's builder and saved, and the stored
 * folder comes back with a null message.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using BelriVo.Core.Common.Utility.FolderValidator;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Extensions;

using Unity;

namespace BelriVo.Core.UI.Models
{
    public class FolderCreationModelHelper : IFolderCreationModelHelper
    {
        private readonly CommonDataStore _dataStore;
        private readonly IFolderValidatorFactory _folderValidatorFactory;

        /// <summary>
        /// The default constructor uses a new data store and resolves the validator factory from
        /// the dependency container.
        /// </summary>
        public FolderCreationModelHelper() : this(new CommonDataStore())
        { }

        // For Unit Test
        internal FolderCreationModelHelper(CommonDataStore dataStore, IFolderValidatorFactory folderValidatorFactory = null)
        {
            _dataStore = dataStore;
            _folderValidatorFactory = folderValidatorFactory ?? DependencyManager.Instance.Container.Resolve<IFolderValidatorFactory>();
        }

        public async Task<(IFolder, string)> CreateUserFolderAsync(IAccount account, string folderName)
        {
            // Validation sees the cleaned name, e.g. "  Inbox\r\n " becomes "Inbox" before it is
            // checked and saved.
            folderName = RemoveWhiteSpaces(folderName);
            var result = await _folderValidatorFactory.GetFolderNameValidator(account, folderName).ValidateAsync();
            if (!result.IsValid)
            {
                return (null, result.Message);
            }

            var folder = _dataStore.GetFolderBuilder(account)
                .FolderName(folderName)
                .FolderType(FolderType.UserMade)
                .Build();

            // FirstOrDefault yields null if the store returns no folders, so a null folder with a
            // null message is possible.
            folder = (await _dataStore.CreateFolderAsync(account, new[] { folder }, true)).FirstOrDefault();
            return (folder, null);
        }

        public static string RemoveWhiteSpaces(string folderName)
        {
            if (folderName == null)
            {
                return null;
            }

            // CR, LF and tab are removed anywhere in the name, then Trim strips outer whitespace;
            // inner spaces stay, e.g. "My\tFolder " gives "MyFolder" and "My Folder" is unchanged.
            return Regex.Replace(folderName, "[\r\n\t]", string.Empty).Trim();
        }
    }
}
