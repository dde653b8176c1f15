/*
 * Declares a disposable carousel view model with paired subscribe and unsubscribe calls.
 */
using System;

namespace BelriVo.Core.UI.ViewModels
{
    public interface IMailDetailCarouselPageViewModel : IDisposable
    {
        void OnSubscribe();

        void OnUnsubscribe();
    }
}
