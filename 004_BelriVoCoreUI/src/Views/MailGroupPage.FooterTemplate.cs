/*
 * Builds the footer shown under the message list: a 48-unit-high root holding three full-size
 * layers for a load-more button, a no-more-messages label and a loading spinner. Which layers show
 * depends only on the bound flags IsLoadMoreButtonVisible, IsNoMoreOldMessageTextVisible and
 * IsLoading, so two layers can overlap if both flags are true. LoadDataTemplate calls
 * CreateSelectionModeTrigger once for each colored layer, so the button and spinner layers shift
 * by 56 while the page is in selection mode.
 */
using BelriVo.Core.UI.CustomViews;
using BelriVo.Core.UI.Services;
using BelriVo.Core.UI.Triggers;
using BelriVo.Core.UI.Utility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MailGroupPage : ContentPage, Prism.Navigation.IDestructible, INavigateUpHandler, IPageChangedHandler, System.IDisposable, ITabbedPageChild, Prism.Navigation.INavigationAware, Prism.Navigation.INavigatedAware, Prism.Navigation.INavigatingAware
	{
		/// <summary>
		/// Each call builds a new view tree; bindings without a source resolve against whatever
		/// BindingContext the returned root inherits.
		/// </summary>
		private object LoadDataTemplate()
		{
			var root = new AbsoluteLayout();
			// A headless root gets no native view of its own, so its children are placed directly;
			// this is possible because root sets no background.
			CompressedLayout.SetIsHeadless(root, true);
			root.HeightRequest = 48;

			var loadMoreLayout = new AbsoluteLayout();
			// Flags All with bounds (0, 0, 1, 1) stretch the layer over the whole footer; all
			// three layers do this, so later children draw on top of earlier ones.
			AbsoluteLayout.SetLayoutFlags(loadMoreLayout, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(loadMoreLayout, new Rectangle(0, 0, 1, 1));
			loadMoreLayout.SetBinding(VisualElement.IsVisibleProperty, "IsLoadMoreButtonVisible.Value");
			loadMoreLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorContainer");
			loadMoreLayout.Triggers.Add(CreateSelectionModeTrigger());

			var loadMoreButton = new CustomBackgroundButton();
			AbsoluteLayout.SetLayoutFlags(loadMoreButton, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(loadMoreButton, new Rectangle(0, 0, 1, 1));
			loadMoreButton.FontSize = 14;
			loadMoreButton.SetDynamicResource(Button.TextColorProperty, "ColorTextAction");
			loadMoreButton.SetBinding(Button.TextProperty, "LoadMoreOldMessagesText.Value");
			loadMoreButton.SetBinding(Button.CommandProperty, "LoadMoreCommand");
			loadMoreButton.SetValue(CustomBackgroundButton.AndroidRippleEffectProperty, CustomBackgroundButton.AndroidRipple.Normal);
			loadMoreLayout.Children.Add(loadMoreButton);
			loadMoreLayout.Children.Add(new Separator());
			root.Children.Add(loadMoreLayout);

			var noMoreMessagesView = new ContentView();
			AbsoluteLayout.SetLayoutFlags(noMoreMessagesView, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(noMoreMessagesView, new Rectangle(0, 0, 1, 1));
			noMoreMessagesView.SetBinding(VisualElement.IsVisibleProperty, "IsNoMoreOldMessageTextVisible.Value");

			var noMoreMessagesLabel = new Label
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 14
			};
			noMoreMessagesLabel.SetDynamicResource(Label.TextColorProperty, "ColorTextSecondary");
			noMoreMessagesLabel.SetBinding(Label.TextProperty, "NoMoreOldMessagesText.Value");
			noMoreMessagesView.Content = noMoreMessagesLabel;
			root.Children.Add(noMoreMessagesView);

			var loadingLayout = new AbsoluteLayout();
			AbsoluteLayout.SetLayoutFlags(loadingLayout, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(loadingLayout, new Rectangle(0, 0, 1, 1));
			loadingLayout.SetBinding(VisualElement.IsVisibleProperty, "IsLoading.Value");
			loadingLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorContainer");
			loadingLayout.Triggers.Add(CreateSelectionModeTrigger());

			var activityIndicator = new ActivityIndicator { IsRunning = true };
			AbsoluteLayout.SetLayoutFlags(activityIndicator, AbsoluteLayoutFlags.PositionProportional);
			// With PositionProportional the 24x24 spinner is centered; in a 360-wide footer, x =
			// (360 - 24) * 0.5 = 168.
			AbsoluteLayout.SetLayoutBounds(activityIndicator, new Rectangle(0.5, 0.5, 24, 24));
			loadingLayout.Children.Add(activityIndicator);
			loadingLayout.Children.Add(new Separator());
			root.Children.Add(loadingLayout);

			return root;
		}

		private DataTrigger CreateSelectionModeTrigger()
		{
			// The page is the binding source, so the trigger reads the page's BindingContext
			// rather than the footer's; it fires when the value matches "True".
			var trigger = new DataTrigger(typeof(AbsoluteLayout))
			{
				Binding = new Binding("BindingContext.IsSelectionMode.Value", source: this),
				Value = "True"
			};
			// On entering selection mode the layer is offset by 56, and the exit action undoes
			// this when the flag leaves "True".
			trigger.EnterActions.Add(new OffsetTriggerEnterAction { Offset = 56 });
			trigger.ExitActions.Add(new OffsetTriggerExitAction());
			return trigger;
		}
	}
}
