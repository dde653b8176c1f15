using System.Threading.Tasks;
using Prism.Navigation;

namespace BelriVo.Core.UI
{
    /// <summary>
    /// Picks the page that follows a finished startup step and navigates there.
    /// </summary>
    public interface INavigationHandler
    {
        Task<NavigationInfo> GetNextPage(LaunchAction lastAction);

        Task GotoNextPageAsync(LaunchAction lastAction, INavigationService navigationService);

        void GotoNextPage(LaunchAction lastAction, INavigationService navigationService);
    }

    /// <summary>
    /// The step of the startup chain that has just finished.
    /// </summary>
    public enum LaunchAction
    {
        Initialize,
        AgreeEula,
        IgnoringBatteryOptimizations,
        AcceptPermissions,
        CreateAccount,
        ShowWelcomeMessage,
        ShowAnalyticsAgreement,
        ShowUpdateInfo,
        Normal,
        Main,
        AccountList,
        Migration,
        TELNumberInput,
        DrarinixAccountRestoration,
        // The product's handler reads each step under its own name.
        Initial = Initialize,
        Accounts = Main,
        MailPriority = ShowAnalyticsAgreement,
        Widget = TELNumberInput,
        Share = IgnoringBatteryOptimizations,
        Wizard = Normal,
        Camera = Migration,
        DrarinixAccountAutoSetPage = DrarinixAccountRestoration,
        MailboxDropped = AccountList,
        MailboxDroppedV2 = CreateAccount,
    }
}
