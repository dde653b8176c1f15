/*
 * Builds one recipient entry for the mail composer. The full constructor looks up the address in
 * the contacts cache to choose a display name, then builds a mail address from that name and
 * address and asks the given provider for its icon. The entry keeps only a weak link to its
 * composer, which it asks to remove the entry when its delete command runs.
 */
using System;
using System.ComponentModel;
using BelriVo.Core.Common.Contacts;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Extensions;
using Unity;
using Xamarin.Forms;
using BelriVo.Core.UI.ProfileIcon;

namespace BelriVo.Core.UI.Models
{
    public class AddressModel
    {
        /// <summary>
        /// Held weakly so that the entry does not by itself keep the composer alive.
        /// </summary>
        WeakReference<IMailComposerModel> _parent { get; }

        public AddressValidatedResult ValidatedResult { get; }

        public string DisplayName { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        public Command DeleteCommand { get; }

        public ImageSource ProfileIcon { get; }

        public AddressModel()
        {
        }

        public AddressModel(AddressValidatedResult validatedResult, IMailComposerModel parent)
        {
            _parent = new WeakReference<IMailComposerModel>(parent);
            ValidatedResult = validatedResult;
        }

        public AddressModel(AddressValidatedResult validatedResult, IMailComposerModel parent, string name, string address, IProfileIconProvider provider)
        {

            var contact = DependencyManager.Instance.Container
                                           .Resolve<ContactsCache>()
                                           .FindContactByMailAddress(address);
            // When there is no contact, or the contact has an empty display name, the raw address
            // is shown instead; for example, an address with no contact gets that same address as
            // its DisplayName.
            if (string.IsNullOrEmpty(contact?.DisplayName))
            {
                DisplayName = address;
            }
            else
            {
                DisplayName = contact.DisplayName;
            }
            ValidatedResult = validatedResult;
            Name = name;
            Address = address;
            // Only this constructor sets DeleteCommand; the other two constructors leave it null.
            DeleteCommand = new Command(DeleteSelf);
            _parent = new WeakReference<IMailComposerModel>(parent);

            var mailAddress = new MailAddressBuilder()
                        .DisplayName(DisplayName)
                        .Address(address)
                        .Build();
            ProfileIcon = provider.GetImageSource(mailAddress);
        }

        void DeleteSelf()
        {
            _parent.Use(p => p.DeleteDestination(this));
        }
    }
}
