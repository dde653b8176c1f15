/*
 * Extends the Xamarin.Forms Label with bindable settings for a line limit, a background image, tap
 * handling, a pressed colour and a minimum width counted in characters. Each value lives in the
 * bindable property store behind a plain wrapper property; the only logic is the change handler
 * that ties MinimumWidthByCharLength to IsForceWrapContent. Setting the minimum width to anything
 * other than -1 turns IsForceWrapContent on, and setting it back to -1 turns it off again.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    public class CustomLabel : Label
    {
        /// <summary>
        /// Defaults to int.MaxValue, the largest int, so no smaller line limit is in force until
        /// one is assigned.
        /// </summary>
        public static BindableProperty MaxLinesProperty = BindableProperty.Create(
            propertyName: "MaxLines",
            returnType: typeof(int),
            declaringType: typeof(CustomLabel),
            defaultValue: int.MaxValue,
            defaultBindingMode: BindingMode.OneWay
        );

        public int MaxLines
        {
            get => (int)GetValue(MaxLinesProperty);
            set => SetValue(MaxLinesProperty, value);
        }

        /// <summary>
        /// No default is given, so it starts as null.
        /// </summary>
        public static readonly BindableProperty BackgroundSourceProperty =
                                                    BindableProperty.Create(
                                                                nameof(BackgroundSource), typeof(FileImageSource),
                                                                typeof(CustomLabel));

        /// <summary>
        /// Starts false; it is also written by the MinimumWidthByCharLength change handler, so a
        /// value set here directly is overwritten by the next change of that property.
        /// </summary>
        public static readonly BindableProperty IsForceWrapContentProperty =
                                                        BindableProperty.Create(
                                                                    nameof(IsForceWrapContent), typeof(bool), typeof(CustomLabel));

        /// <summary>
        /// -1 marks the unset state; the change handler compares against this registered default,
        /// so the two stay in step only through DefaultValue.
        /// </summary>
        public static readonly BindableProperty MinimumWidthByCharLengthProperty =
                                                        BindableProperty.Create(
                                                                    nameof(MinimumWidthByCharLength),
                                                                    typeof(int),
                                                                    typeof(CustomLabel),
                                                                    defaultValue: -1,
                                                                    propertyChanged: MinimumWidthByCharLengthPropertyChanged);

        /// <summary>
        /// Runs only when the value actually changes, so the initial -1 never calls it and
        /// IsForceWrapContent keeps its own false default. Example: setting 5 compares -1 with 5,
        /// Equals is false, and IsForceWrapContent becomes true; setting -1 again makes Equals true
        /// and turns it back to false.
        /// </summary>
        static void MinimumWidthByCharLengthPropertyChanged(BindableObject bindable,
                                                            object oldValue,
                                                            object newValue)
        {
            // The as cast yields null for any other bindable type, which is then ignored.
            var label = bindable as CustomLabel;
            if (label != null)
            {
                label.IsForceWrapContent = !MinimumWidthByCharLengthProperty.DefaultValue.Equals(newValue);
            }
        }

        /// <summary>
        /// Defaults to Number; it is stored alongside MinimumWidthByCharLength and AdditionalWidth,
        /// but this class does not combine them.
        /// </summary>
        public static readonly BindableProperty CharTypeProperty =
                                                BindableProperty.Create(
                                                            nameof(CharType), typeof(CharacterType),
                                                            typeof(CustomLabel), defaultValue: CharacterType.Number);

        public static readonly BindableProperty AdditionalWidthProperty =
                                                BindableProperty.Create(
                                                    nameof(AdditionalWidth),
                                                    typeof(int), typeof(CustomLabel), defaultValue: 0);

        public enum CharacterType
        {
            Number,
            Alphabet,
            TwoByteCharacter
        }

        public FileImageSource BackgroundSource
        {
            get => (FileImageSource)GetValue(BackgroundSourceProperty);
            set => SetValue(BackgroundSourceProperty, value);
        }

        public bool IsForceWrapContent
        {
            get => (bool)GetValue(IsForceWrapContentProperty);
            set => SetValue(IsForceWrapContentProperty, value);
        }

        public int MinimumWidthByCharLength
        {
            get => (int)GetValue(MinimumWidthByCharLengthProperty);
            set => SetValue(MinimumWidthByCharLengthProperty, value);
        }

        public CharacterType CharType
        {
            get => (CharacterType)GetValue(CharTypeProperty);
            set => SetValue(CharTypeProperty, value);
        }

        public int AdditionalWidth
        {
            get => (int)GetValue(AdditionalWidthProperty);
            set => SetValue(AdditionalWidthProperty, value);
        }

        /// <summary>
        /// No default, so the command starts null; ClickCommandParameter is a separate untyped
        /// value kept beside it.
        /// </summary>
        public static readonly BindableProperty ClickCommandProperty =
            BindableProperty.Create(
                nameof(ClickCommand), typeof(ICommand), typeof(CustomLabel));

        public ICommand ClickCommand
        {
            get => (ICommand)GetValue(ClickCommandProperty);
            set => SetValue(ClickCommandProperty, value);
        }

        public static readonly BindableProperty ClickCommandParameterProperty =
            BindableProperty.Create(
                nameof(ClickCommandParameter), typeof(object), typeof(CustomLabel));

        public object ClickCommandParameter
        {
            get => GetValue(ClickCommandParameterProperty);
            set => SetValue(ClickCommandParameterProperty, value);
        }

        /// <summary>
        /// Starts as Color.Transparent until another colour is set.
        /// </summary>
        public static readonly BindableProperty PressedBackgroundColorProperty =
            BindableProperty.Create(
                nameof(PressedBackgroundColor), typeof(Color), typeof(CustomLabel), defaultValue: Color.Transparent);

        public Color PressedBackgroundColor
        {
            get => (Color)GetValue(PressedBackgroundColorProperty);
            set => SetValue(PressedBackgroundColorProperty, value);
        }
    }
}
