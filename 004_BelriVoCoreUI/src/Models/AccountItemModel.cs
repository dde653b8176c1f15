/*
 * Immutable entry for one account choice: a display title, a type key such as Gmail or Imap, and
 * optional navigation parameters that default to null.
 */
using Prism.Navigation;
using System;

namespace BelriVo.Core.UI.Models
{
    public class AccountItemModel
    {
        public string Title { get; }
        public string Type { get; }
        public NavigationParameters Parameter { get; }

        public AccountItemModel(
            string title,
            string type,
            NavigationParameters parameter = null)
        {
            this.Title = title;
            this.Type = type;
            this.Parameter = parameter;
        }
    }
}
