/*
 * A row view that can be removed with a collapse. QueryRemove first asks the bound QueryRemoveFunc
 * whether removal should go ahead. Collapse then hides the content and brings the height request
 * to 0. Finally the finished callback gets true and RemoveCommand runs. When the binding context
 * changes, the content is shown again and the height request reset, undoing an earlier collapse.
 * PerformTap runs TapCommand.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Utility;
using Unity;
using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    public class SwipeView : ContentView
    {
        public static BindableProperty IsSwipeEnabledProperty = BindableProperty.Create(
            nameof(IsSwipeEnabled),
            typeof(bool),
            typeof(SwipeView),
            true,
            BindingMode.OneWay
        );

        public static BindableProperty QueryRemoveFuncProperty = BindableProperty.Create(
            nameof(QueryRemoveFunc),
            typeof(Func<Task<bool>>),
            typeof(SwipeView),
            null,
            BindingMode.OneWay
        );

        public static BindableProperty RemoveCommandProperty = BindableProperty.Create(
            nameof(RemoveCommand),
            typeof(ICommand),
            typeof(SwipeView),
            null,
            BindingMode.OneWay
        );

        public static BindableProperty TapCommandProperty = BindableProperty.Create(
            nameof(TapCommand),
            typeof(ICommand),
            typeof(SwipeView),
            null,
            BindingMode.OneWay
        );

        private ISystemUtil _systemUtil;

        public bool IsSwipeEnabled
        {
            get
            {
                return (bool)GetValue(IsSwipeEnabledProperty);
            }
            set
            {
                SetValue(IsSwipeEnabledProperty, value);
            }
        }

        public Func<Task<bool>> QueryRemoveFunc
        {
            get
            {
                return (Func<Task<bool>>)GetValue(QueryRemoveFuncProperty);
            }
            set
            {
                SetValue(QueryRemoveFuncProperty, value);
            }
        }

        public ICommand RemoveCommand
        {
            get
            {
                return (ICommand)GetValue(RemoveCommandProperty);
            }
            set
            {
                SetValue(RemoveCommandProperty, value);
            }
        }

        public ICommand TapCommand
        {
            get
            {
                return (ICommand)GetValue(TapCommandProperty);
            }
            set
            {
                SetValue(TapCommandProperty, value);
            }
        }

        public SwipeView()
        {
            // Resolved from the dependency container once per view. It is used only to ask whether
            // animations are enabled.
            _systemUtil = DependencyManager.Instance.Container.Resolve<ISystemUtil>();
        }

        public void PerformTap()
        {
            // With no command, or when CanExecute(null) is false, a tap does nothing.
            ICommand command = TapCommand;
            if (command != null)
            {
                if (command.CanExecute(null))
                {
                    command.Execute(null);
                }
            }
        }

        protected override void OnBindingContextChanged()
        {
            // Undoes a collapse. A view reused for another item would otherwise keep hidden
            // content and a zero height.
            SetContentVisible(true);
            // Any non-negative request, including the 0 left by a collapse, is reset to -1 so the
            // view is sized from its content again.
            if (HeightRequest >= 0)
            {
                HeightRequest = -1;
            }
            // Exceptions thrown by the base handler are caught and dropped here.
            try
            {
                base.OnBindingContextChanged();
            }
            catch
            {
            }
        }

        public void QueryRemove(Action<bool> finished)
        {
            Func<Task<bool>> queryFunc = QueryRemoveFunc;
            if (queryFunc != null)
            {
                // The continuation is scheduled on the synchronization context current at this
                // call, so Collapse or the callback runs there. A false result reports false and
                // leaves the view as it is.
                queryFunc().ContinueWith(t =>
                {
                    if (t.Result)
                    {
                        Collapse(finished);
                    }
                    else
                    {
                        finished(false);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            else
            {
                // With no query function, removal goes ahead at once.
                Collapse(finished);
            }
        }

        private void Collapse(Action<bool> finished)
        {
            // Read before the content is hidden so the animation starts from the current height,
            // for example 60 down to 0.
            double height = Height;
            SetContentVisible(false);
            if (_systemUtil.IsAnimationEnabled())
            {
                // Steps HeightRequest from that height to 0 at a 16 ms rate over 300 ms with cubic
                // ease-out, then finishes the removal.
                this.Animate("collapse", val =>
                {
                    HeightRequest = val;
                }, height, 0, 16u, 300u, Easing.CubicOut, (_, __) =>
                {
                    OnCollapseFinished(finished);
                });
            }
            else
            {
                // With animations off, the height drops to 0 in one step.
                HeightRequest = 0;
                OnCollapseFinished(finished);
            }
        }

        private void OnCollapseFinished(Action<bool> finished)
        {
            // The caller learns of success before RemoveCommand runs. A null callback is allowed.
            finished?.Invoke(true);
            ICommand removeCommand = RemoveCommand;
            if (removeCommand != null)
            {
                if (removeCommand.CanExecute(null))
                {
                    removeCommand.Execute(null);
                }
            }
        }

        private void SetContentVisible(bool visible)
        {
            if (Content != null && Content.IsVisible != visible)
            {
                Content.IsVisible = visible;
            }
        }
    }
}
