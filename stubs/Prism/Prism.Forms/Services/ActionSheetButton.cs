// Stand-in for Prism (Prism.Forms, Prism.Services): not the real library; action sheet buttons that carry what pressing them does.
using System;
using System.Windows.Input;

namespace Prism.Services
{
    public interface IActionSheetButton
    {
        bool IsCancel { get; }

        bool IsDestroy { get; }

        string Text { get; }

        void PressButton();
    }

    public class ActionSheetButton : IActionSheetButton
    {
        private readonly Action _press;

        protected ActionSheetButton(string text, Action press, bool isCancel = false, bool isDestroy = false)
        {
            Text = text;
            _press = press;
            IsCancel = isCancel;
            IsDestroy = isDestroy;
        }

        public bool IsCancel { get; }

        public bool IsDestroy { get; }

        public string Text { get; }

        public void PressButton() => _press?.Invoke();

        public static IActionSheetButton CreateButton(string text, Action action) => new ActionSheetButton(text, action);

        public static IActionSheetButton CreateButton<T>(string text, Action<T> action, T parameter) => new ActionSheetButton(text, () => action(parameter));

        public static IActionSheetButton CreateButton(string text, ICommand command) => new ActionSheetButton(text, () => Execute(command));

        public static IActionSheetButton CreateCancelButton(string text, Action action) => new ActionSheetButton(text, action, isCancel: true);

        public static IActionSheetButton CreateCancelButton(string text, ICommand command) => new ActionSheetButton(text, () => Execute(command), isCancel: true);

        /// <summary>A command runs only when it can execute.</summary>
        private static void Execute(ICommand command)
        {
            if (command.CanExecute(null))
            {
                command.Execute(null);
            }
        }
    }
}
