/*
 * Hosts at most one popup view on top of an absolute layout. ShowPopup first clears any earlier
 * popup, then adds a full-size tap catcher and the popup, and hooks both the popup's size changes
 * and the enclosing page's size changes. Tapping either view, or a page resize, runs DismissPopup,
 * which removes both views and unhooks the handlers. When the popup's measured size changes, its
 * position is pulled back so it stays inside this layout.
 */
using System;
using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    public class AbsolutePopupLayout : AbsoluteLayout
    {
        /// <summary>
        /// The popup, its tap catcher and the watched page are set together by ShowPopup and
        /// cleared together by DismissPopup.
        /// </summary>
        View _showingPopup;
        View _popupCloser;
        bool IsShowing;
        Page _page;

        public void ShowPopup(View popup, Point position)
        {
            // Clears any previous popup and its handlers, so only one popup is shown and no
            // handler is attached twice.
            DismissPopup();

            AbsoluteLayout.SetLayoutFlags(popup, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(popup, new Rectangle(position.X, position.Y, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            popup.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(DismissPopup) });

            // Proportional bounds 0,0,1,1 make this view cover the whole layout, so a tap anywhere
            // outside the popup dismisses it.
            var popupCloser = new BoxView();
            AbsoluteLayout.SetLayoutFlags(popupCloser, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(popupCloser, new Rectangle(0, 0, 1, 1));
            popupCloser.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(DismissPopup) });

            _showingPopup = popup;
            _showingPopup.SizeChanged += ShowingPopupSizeChanged;
            _popupCloser = popupCloser;
            IsShowing = true;
            // The catcher is added before the popup so the popup is drawn above it and gets its
            // own taps.
            this.Children.Add(popupCloser);
            this.Children.Add(popup);

            _page = GetPage();
            // Null when this layout is not yet inside a page; page resizes are then not watched.
            if (_page != null)
            {
                _page.SizeChanged += PageSizeChanged;
            }
        }

        public void DismissPopup()
        {
            // With no popup shown this does nothing, so it may be called at any time.
            if (_showingPopup != null)
            {
                _showingPopup.SizeChanged -= ShowingPopupSizeChanged;
                Children.Remove(_popupCloser);
                Children.Remove(_showingPopup);
                _showingPopup = null;
                _popupCloser = null;

                IsShowing = false;
            }

            if (_page != null)
            {
                _page.SizeChanged -= PageSizeChanged;
                _page = null;
            }
        }

        /// <summary>
        /// Shifts the point left and up by however far the popup would overflow the right and
        /// bottom edges. Example: layout width 300, popup width 120, X 250 overflows by 70, so X
        /// becomes 180; X 100 gives -20, clamped to 0, so X is unchanged.
        /// </summary>
        Point FixPosition(View popup, Point position)
        {
            var newPosition = position;
            newPosition.X -= Math.Max(0, position.X + popup.Width - this.Width);
            newPosition.Y -= Math.Max(0, position.Y + popup.Height - this.Height);

            return newPosition;
        }

        public bool IsPopUpAvailable()
        {
            return IsShowing;
        }

        void ShowingPopupSizeChanged(object sender, EventArgs e)
        {
            // The popup's Width and Height are only known after layout, so the position is
            // corrected here once the size arrives.
            if (_showingPopup != null)
            {
                var currentBounds = AbsoluteLayout.GetLayoutBounds(_showingPopup);
                var newPosition = FixPosition(_showingPopup, new Point(currentBounds.X, currentBounds.Y));
                AbsoluteLayout.SetLayoutBounds(_showingPopup, new Rectangle(newPosition.X, newPosition.Y, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            }
        }

        private Page GetPage()
        {
            Element parentElement = this.Parent;
            while (parentElement != null)
            {
                if (parentElement is Page page)
                {
                    return page;
                }
                parentElement = parentElement.Parent;
            }
            return null;
        }

        void PageSizeChanged(object sender, EventArgs e)
        {
            if (_showingPopup != null)
            {
                DismissPopup();
            }
        }
    }
}
