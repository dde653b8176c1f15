/*
 * Builds the mail list footer: a 48-unit-high absolute layout that stacks three full-size
 * overlays, each shown or hidden by a view-model flag. The overlays are a load-more button, a "no
 * more old messages" label and a loading spinner. CreateSelectionModeTrigger gives the button and
 * spinner overlays a data trigger bound to the page that FindReference locates by name. The
 * trigger applies an offset of 56 while selection mode is on and runs its exit action when it
 * ends.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using BelriVo.Core.UI.CustomViews;
using BelriVo.Core.UI.Triggers;

namespace BelriVo.Core.UI.Views {
	public partial class MailListPage : global::Xamarin.Forms.ContentPage, global::Prism.Navigation.IDestructible, global::BelriVo.Core.UI.Views.INavigateUpHandler, global::BelriVo.Core.UI.Views.IPageChangedHandler, global::System.IDisposable, global::BelriVo.Core.UI.Views.ITabbedPageChild, global::Prism.Navigation.INavigationAware, global::Prism.Navigation.INavigatedAware, global::Prism.Navigation.INavigatingAware {

		private sealed partial class FooterTemplateLoader {
			internal object LoadDataTemplate ()
			{
				// Making the root headless lets Xamarin.Forms compress it out of the native view
				// tree, and the fixed height sets the footer's size.
				var xamlMainLayout = new AbsoluteLayout();
				CompressedLayout.SetIsHeadless(xamlMainLayout, true);
				xamlMainLayout.HeightRequest = 48d;

				var xamlLoadLayout = new AbsoluteLayout();
				// All flags with bounds (0, 0, 1, 1) make this child fill the whole footer. Every
				// overlay uses these bounds, so later children draw above earlier ones when
				// several are visible at once.
				AbsoluteLayout.SetLayoutFlags(xamlLoadLayout, AbsoluteLayoutFlags.All);
				AbsoluteLayout.SetLayoutBounds(xamlLoadLayout, new Rectangle(0d, 0d, 1d, 1d));
				// Each visibility flag is bound through its ".Value" member. The three overlays
				// are toggled independently, and nothing here makes them mutually exclusive.
				xamlLoadLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoadMoreButtonVisible.Value"));
				xamlLoadLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorContainer");
				// Each call builds a new trigger, because one trigger instance is attached to only
				// one layout here.
				xamlLoadLayout.Triggers.Add(CreateSelectionModeTrigger());

				var xamlLoadButton = new CustomBackgroundButton();
				AbsoluteLayout.SetLayoutFlags(xamlLoadButton, AbsoluteLayoutFlags.All);
				AbsoluteLayout.SetLayoutBounds(xamlLoadButton, new Rectangle(0d, 0d, 1d, 1d));
				xamlLoadButton.FontSize = 14d;
				xamlLoadButton.SetDynamicResource(Button.TextColorProperty, "ColorTextAction");
				xamlLoadButton.SetBinding(Button.TextProperty, new Binding("LoadMoreOldMessagesText.Value"));
				// Clicks run LoadMoreCommand from the footer's binding context.
				xamlLoadButton.SetBinding(Button.CommandProperty, new Binding("LoadMoreCommand"));
				xamlLoadButton.SetValue(CustomBackgroundButton.AndroidRippleEffectProperty, CustomBackgroundButton.AndroidRipple.Normal);
				xamlLoadLayout.Children.Add(xamlLoadButton);

				var xamlLoadedSeparator = new Separator();
				xamlLoadLayout.Children.Add(xamlLoadedSeparator);
				xamlMainLayout.Children.Add(xamlLoadLayout);

				var xamlNoMoreOldMessageContentView = new ContentView();
				AbsoluteLayout.SetLayoutFlags(xamlNoMoreOldMessageContentView, AbsoluteLayoutFlags.All);
				AbsoluteLayout.SetLayoutBounds(xamlNoMoreOldMessageContentView, new Rectangle(0d, 0d, 1d, 1d));
				xamlNoMoreOldMessageContentView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNoMoreOldMessageTextVisible.Value"));

				var xamlNoMoreOldMessageTextLabel = new Label
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Center,
					FontSize = 14d,
				};
				xamlNoMoreOldMessageTextLabel.SetDynamicResource(Label.TextColorProperty, "ColorTextSecondary");
				xamlNoMoreOldMessageTextLabel.SetBinding(Label.TextProperty, new Binding("NoMoreOldMessagesText.Value"));
				// The label fills and centers inside the content view, so its text sits in the
				// middle of the 48-unit band.
				xamlNoMoreOldMessageContentView.Content = xamlNoMoreOldMessageTextLabel;
				xamlMainLayout.Children.Add(xamlNoMoreOldMessageContentView);

				var xamlLoadingLayout = new AbsoluteLayout();
				AbsoluteLayout.SetLayoutFlags(xamlLoadingLayout, AbsoluteLayoutFlags.All);
				AbsoluteLayout.SetLayoutBounds(xamlLoadingLayout, new Rectangle(0d, 0d, 1d, 1d));
				xamlLoadingLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading.Value"));
				xamlLoadingLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorContainer");
				xamlLoadingLayout.Triggers.Add(CreateSelectionModeTrigger());

				// The indicator always spins; the visibility of its parent layout decides whether
				// it is seen.
				var xamlLoading = new ActivityIndicator { IsRunning = true };
				AbsoluteLayout.SetLayoutFlags(xamlLoading, AbsoluteLayoutFlags.PositionProportional);
				// With PositionProportional, x and y of 0.5 center the spinner, while 24 by 24
				// stays an absolute size.
				AbsoluteLayout.SetLayoutBounds(xamlLoading, new Rectangle(0.5, 0.5, 24d, 24d));
				xamlLoadingLayout.Children.Add(xamlLoading);

				var xamlLoadingSeparator = new Separator();
				xamlLoadingLayout.Children.Add(xamlLoadingSeparator);
				xamlMainLayout.Children.Add(xamlLoadingLayout);
				return xamlMainLayout;
			}

			private DataTrigger CreateSelectionModeTrigger ()
			{
				var mailListMultiActionTrigger = new DataTrigger(typeof(AbsoluteLayout))
				{
					Binding = new Binding("BindingContext.IsSelectionMode.Value", source: FindReference("mailListPage")),
					Value = "True",
				};
				mailListMultiActionTrigger.EnterActions.Add(new OffsetTriggerEnterAction { Offset = 56d });
				mailListMultiActionTrigger.ExitActions.Add(new OffsetTriggerExitAction());
				return mailListMultiActionTrigger;
			}

			private object FindReference (string name)
			{
				// With no parent values the lookup yields null, and the trigger binding gets a
				// null source.
				if (parentValues == null)
					return null;
				foreach (var parent in parentValues)
				{
					var bindable = parent as BindableObject;
					if (bindable == null)
						continue;
					// Elements without a name scope are skipped through the null-conditional. The
					// first parent in order that resolves the name wins.
					var value = NameScope.GetNameScope(bindable)?.FindByName(name);
					if (value != null)
						return value;
				}
				return null;
			}
		}
	}
}
