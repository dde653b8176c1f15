/*
 * A web view that asks listeners to load a named asset file. Whenever AssetsFileName or a property
 * named Renderer changes and the name is not empty, the LoadAssetsFile event is raised with that
 * name. ScrolledEnd runs ScrolledEndCommand with a null parameter.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    public class AssetsLoadWebView : WebView
    {
        public delegate void LoadAssetsFileHandler(string fileName);
        public event LoadAssetsFileHandler LoadAssetsFile;

        public static BindableProperty AssetsFileNameProperty = BindableProperty.Create(nameof(AssetsFileName), typeof(string), typeof(AssetsLoadWebView), string.Empty, BindingMode.TwoWay);
        public static readonly BindableProperty ConverterProperty = BindableProperty.Create("Converter", typeof(IValueConverter), typeof(AssetsLoadWebView));
        public static readonly BindableProperty ScrolledEndCommandProperty = BindableProperty.Create(nameof(ScrolledEndCommand), typeof(ICommand), typeof(AssetsLoadWebView));

        public string AssetsFileName
        {
            get
            {
                // When Converter is set, the stored name is passed through it with target type
                // object, no parameter and the current culture. OnPropertyChanged reads this
                // converted value too.
                if (Converter != null)
                {
                    return (string)Converter.Convert(GetValue(AssetsFileNameProperty), typeof(object), null, CultureInfo.CurrentCulture);
                }
                return (string)GetValue(AssetsFileNameProperty);
            }
            set { SetValue(AssetsFileNameProperty, value); }
        }

        public IValueConverter Converter
        {
            get { return (IValueConverter)GetValue(ConverterProperty); }
            set { SetValue(ConverterProperty, value); }
        }
        public ICommand ScrolledEndCommand
        {
            get { return (ICommand)GetValue(ScrolledEndCommandProperty); }
            set { SetValue(ScrolledEndCommandProperty, value); }
        }

        void RequestLoadAssetsFile(string fileName)
        {
            LoadAssetsFile?.Invoke(fileName);
        }

        public void ScrolledEnd()
        {
            ScrolledEndCommand?.Execute(null);
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            // The Renderer match ignores case and repeats the request when that property changes,
            // so a name set earlier is requested again.
            if (propertyName == AssetsFileNameProperty.PropertyName || propertyName.Equals("Renderer", StringComparison.OrdinalIgnoreCase))
            {
                // A null or empty name raises no event.
                if (!String.IsNullOrEmpty(AssetsFileName))
                {
                    this.RequestLoadAssetsFile(AssetsFileName);
                }
            }
            // The event is raised before base.OnPropertyChanged, so its handlers run before
            // PropertyChanged listeners are told.
            base.OnPropertyChanged(propertyName);
        }
    }
}
