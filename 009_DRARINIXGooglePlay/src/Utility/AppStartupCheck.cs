/*
 * Decides at launch whether to show an error page. It returns a navigation route when no account
 * exists yet and the other package is installed, and null otherwise. The context constructor wires
 * in the real checks, and the second constructor accepts any implementations.
 */
using Android.Content;
using BelriVo.Core.Logging;
using DRARINIX.Common.Droid.Utility;

namespace DRARINIX.GooglePlay.Utility
{
    /// <summary>
    /// アプリケーション起動時のチェックを管理する
    /// </summary>
    public class AppStartupCheck
    {

        private const string LogTag = "AppStartupCheck";
        private readonly IAppExistenceCheck _appExistenceCheck;
        private readonly IAppIsInUseCheck _appIsInUseCheck;

        public AppStartupCheck(Context context)
            : this(new AppExistenceCheck(context), new AppIsInUseCheck())
        {
        }

        public AppStartupCheck(IAppExistenceCheck appExistenceCheck, IAppIsInUseCheck appIsInUseCheck)
        {
            _appExistenceCheck = appExistenceCheck;
            _appIsInUseCheck = appIsInUseCheck;
        }

        public string ErrorPage
        {
            get
            {
                // Checked first, so a user with any account never gets the old-app page.
                if (_appIsInUseCheck.HasUserStartedUsing())
                {
                    Logging.WarningR(LogTag, "User has started using app!");
                    return null;
                }

                if (_appExistenceCheck.IsAppExist("com.drarinix.android.auemail"))
                {
                    return "/NavigationPage/OldAppExistsErrorPage";
                }

                return null;
            }
        }
    }
}
