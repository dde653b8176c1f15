/*
 * Static accessors let the page's bindings read and write members of its mail detail carousel view
 * model. Each Get method returns a tuple of the value and a flag that is true only when every link
 * of the path was non-null, so a null view model yields (default, false) instead of throwing. Each
 * Set method walks the same path and does nothing when a link is null. The Source methods return
 * the object whose change notifications should refresh a binding: the view model for its own
 * members, and the Position ReactiveProperty for its Value.
 */
using System;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using Reactive.Bindings;

namespace DRARINIX.Views
{
	public partial class MailDetailCarouselPage : ContentPage, IDestructible
		, INavigateUpHandler, IDisposable
	{
		/// <summary>
		/// Reads the detail view model collection through the BelriVo
		/// MailDetailCarouselPageViewModel type; the cast throws InvalidCastException if the view
		/// model is not that type.
		/// </summary>
		private static System.ValueTuple<Reactive.Bindings.ReactiveCollection<global::BelriVo.Core.UI.ViewModels.IMailDetailPageViewModel>, bool> GetDetailPageViewModels(global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel viewModel)
		{
			var source = viewModel;
			if ((object)viewModel != null)
				return new System.ValueTuple<Reactive.Bindings.ReactiveCollection<global::BelriVo.Core.UI.ViewModels.IMailDetailPageViewModel>, bool>(((global::BelriVo.Core.UI.ViewModels.MailDetailCarouselPageViewModel)source).DetailPageViewModels, true);
			else
				return default(System.ValueTuple<Reactive.Bindings.ReactiveCollection<global::BelriVo.Core.UI.ViewModels.IMailDetailPageViewModel>, bool>);
		}

		/// <summary>
		/// Returns the view model as the object whose property changes refresh the
		/// DetailPageViewModels binding.
		/// </summary>
		private static object DetailPageViewModelsSource(global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel viewModel)
		{
			return viewModel;
		}

		/// <summary>
		/// Follows two links, from the view model to its Position ReactiveProperty and then to
		/// Value. A null view model or a null Position both give (0, false), so a caller can tell a
		/// missing path apart from a real position of 0.
		/// </summary>
		private static System.ValueTuple<int, bool> GetPosition(global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel viewModel)
		{
			var source = (object)viewModel;
			if ((object)viewModel != null)
				if ((source = (object)((global::BelriVo.Core.UI.ViewModels.MailDetailCarouselPageViewModel)source).Position) != null)
					return new System.ValueTuple<int, bool>(((global::Reactive.Bindings.ReactiveProperty<int>)source).Value, true);
			return default(System.ValueTuple<int, bool>);
		}

		/// <summary>
		/// Writes the carousel position into Position.Value, for example 3 after a swipe to the
		/// fourth item; either null link turns the write into a no-op.
		/// </summary>
		private static void SetPosition(global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel viewModel, int value)
		{
			var source = (object)viewModel;
			if ((object)viewModel != null)
				if ((source = (object)((global::BelriVo.Core.UI.ViewModels.MailDetailCarouselPageViewModel)source).Position) != null)
					((global::Reactive.Bindings.ReactiveProperty<int>)source).Value = value;
		}

		private static object PositionSource(global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel viewModel)
		{
			return viewModel;
		}

		/// <summary>
		/// Returns the Position ReactiveProperty rather than the view model, because changes to
		/// Value are raised by that property object.
		/// </summary>
		private static object PositionPropertySource(global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel viewModel)
		{
			return (object)((global::BelriVo.Core.UI.ViewModels.MailDetailCarouselPageViewModel)viewModel).Position;
		}

		/// <summary>
		/// Hands the binding the current command together with a true flag, or (null, false) when
		/// there is no view model.
		/// </summary>
		private static System.ValueTuple<Prism.Commands.DelegateCommand, bool> GetPageScrollCompletedCommand(global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel viewModel)
		{
			var source = viewModel;
			if ((object)viewModel != null)
				return new System.ValueTuple<Prism.Commands.DelegateCommand, bool>(((global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel)source).PageScrollCompletedCommand, true);
			else
				return default(System.ValueTuple<Prism.Commands.DelegateCommand, bool>);
		}

		/// <summary>
		/// Replaces the command on the view model, so a value written back by a binding changes
		/// which DelegateCommand runs when scrolling completes.
		/// </summary>
		private static void SetPageScrollCompletedCommand(global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel viewModel, Prism.Commands.DelegateCommand value)
		{
			var source = viewModel;
			if ((object)viewModel != null)
				((global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel)source).PageScrollCompletedCommand = value;
		}

		/// <summary>
		/// The view model's own property changes signal a new PageScrollCompletedCommand.
		/// </summary>
		private static object PageScrollCompletedCommandSource(global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel viewModel)
		{
			return viewModel;
		}

		/// <summary>
		/// Same read pattern as the other command getters, applied to CreateReplyMailCommand.
		/// </summary>
		private static System.ValueTuple<Prism.Commands.DelegateCommand, bool> GetCreateReplyMailCommand(global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel viewModel)
		{
			var source = viewModel;
			if ((object)viewModel != null)
				return new System.ValueTuple<Prism.Commands.DelegateCommand, bool>(((global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel)source).CreateReplyMailCommand, true);
			else
				return default(System.ValueTuple<Prism.Commands.DelegateCommand, bool>);
		}

		/// <summary>
		/// Swaps the reply command on a non-null view model.
		/// </summary>
		private static void SetCreateReplyMailCommand(global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel viewModel, Prism.Commands.DelegateCommand value)
		{
			var source = viewModel;
			if ((object)viewModel != null)
				((global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel)source).CreateReplyMailCommand = value;
		}

		private static object CreateReplyMailCommandSource(global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel viewModel)
		{
			return viewModel;
		}

		/// <summary>
		/// Reads FlagMailCommand, flagging false when the view model is null.
		/// </summary>
		private static System.ValueTuple<Prism.Commands.DelegateCommand, bool> GetFlagMailCommand(global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel viewModel)
		{
			var source = viewModel;
			if ((object)viewModel != null)
				return new System.ValueTuple<Prism.Commands.DelegateCommand, bool>(((global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel)source).FlagMailCommand, true);
			else
				return default(System.ValueTuple<Prism.Commands.DelegateCommand, bool>);
		}

		/// <summary>
		/// Swaps the flag command on a non-null view model.
		/// </summary>
		private static void SetFlagMailCommand(global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel viewModel, Prism.Commands.DelegateCommand value)
		{
			var source = viewModel;
			if ((object)viewModel != null)
				((global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel)source).FlagMailCommand = value;
		}

		private static object FlagMailCommandSource(global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel viewModel)
		{
			return viewModel;
		}

		/// <summary>
		/// Reads DeleteMailCommand, flagging false when the view model is null.
		/// </summary>
		private static System.ValueTuple<Prism.Commands.DelegateCommand, bool> GetDeleteMailCommand(global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel viewModel)
		{
			var source = viewModel;
			if ((object)viewModel != null)
				return new System.ValueTuple<Prism.Commands.DelegateCommand, bool>(((global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel)source).DeleteMailCommand, true);
			else
				return default(System.ValueTuple<Prism.Commands.DelegateCommand, bool>);
		}

		/// <summary>
		/// Swaps the delete command on a non-null view model.
		/// </summary>
		private static void SetDeleteMailCommand(global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel viewModel, Prism.Commands.DelegateCommand value)
		{
			var source = viewModel;
			if ((object)viewModel != null)
				((global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel)source).DeleteMailCommand = value;
		}

		private static object DeleteMailCommandSource(global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel viewModel)
		{
			return viewModel;
		}

		/// <summary>
		/// OthersMenuCommand is only read and observed; no Set accessor accompanies it, so a
		/// binding cannot write a command back to the view model.
		/// </summary>
		private static System.ValueTuple<Prism.Commands.DelegateCommand, bool> GetOthersMenuCommand(global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel viewModel)
		{
			var source = viewModel;
			if ((object)viewModel != null)
				return new System.ValueTuple<Prism.Commands.DelegateCommand, bool>(((global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel)source).OthersMenuCommand, true);
			else
				return default(System.ValueTuple<Prism.Commands.DelegateCommand, bool>);
		}

		/// <summary>
		/// The view model is the object observed for OthersMenuCommand changes.
		/// </summary>
		private static object OthersMenuCommandSource(global::DRARINIX.ViewModels.MailDetailCarouselPageViewModel viewModel)
		{
			return viewModel;
		}
	}
}
