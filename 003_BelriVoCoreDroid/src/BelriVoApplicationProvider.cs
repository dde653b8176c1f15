/*
 * Lets Prism read and set the main page of the Xamarin.Forms application hosted by the Android
 * activity in use, falling back to Prism's default ApplicationProvider when none is found.
 */
using System.Linq;
using Android.App;
using Prism.Common;
using Xamarin.Forms;

namespace BelriVo.Core.Droid
{
    // Androidで遷移先を正常に返すための、IApplicationProvider実装クラス
    public class BelriVoApplicationProvider : IApplicationProvider
    {
        private readonly ApplicationProvider _applicationProvider;

        public Page MainPage
        {
            // Also falls back when the found application has no main page yet, whereas the setter
            // writes to that application regardless.
            get => GetFormsApplication()?.MainPage ?? _applicationProvider.MainPage;
            set
            {
                var formsApplication = GetFormsApplication();

                if (formsApplication is not null)
                    formsApplication.MainPage = value;
                else
                    _applicationProvider.MainPage = value;
            }
        }

        public BelriVoApplicationProvider()
        {
            _applicationProvider = new ApplicationProvider();
        }

        private static Xamarin.Forms.Application? GetFormsApplication()
        {
            // The last touched activity wins; the first resumed one is used only when none was
            // touched, and an activity that is not a FormsInitializeActivity gives null.
            var activity = BelriVoCoreApplication.Instance?.LastTouchedActivity
                                       ?? BelriVoCoreApplication.Instance?.GetResumedActivities()?.FirstOrDefault();

            return (activity as FormsInitializeActivity)?.FormsApp;
        }
    }
}
