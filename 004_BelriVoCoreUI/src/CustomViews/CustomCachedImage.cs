/*
 * A CachedImage that catches any exception raised while the base class handles a Source change, so
 * a failing source does not throw to the caller. Changes to other properties pass straight
 * through.
 */
using System;

using FFImageLoading.Forms;

using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    public class CustomCachedImage : CachedImage
    {
        protected override void OnPropertyChanged(string propertyName = null)
        {
            if(propertyName == "Source"){
                try {
                    base.OnPropertyChanged(propertyName);
                } catch (Exception){
                    if(Source != null){
                        Source.SetValue(CachedImage.SourceProperty, null);
                    }
                }
            } else {
                base.OnPropertyChanged(propertyName);
            }
        }
    }
}
