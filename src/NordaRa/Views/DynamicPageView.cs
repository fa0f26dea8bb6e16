using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using NordaRa.Models;

namespace NordaRa.Views
{
    /// <summary>
    /// A tab that shows one of the vendor's web pages; App.config's appSettings hold its URL
    /// under the name of its DynamicServerPageKeysEnum value.
    /// </summary>
    public class DynamicPageView : UserControl
    {
        #region Data Members

        private readonly WebBrowser _browser = new WebBrowser();
        private readonly DynamicServerPageKeysEnum _pageKey;
        private bool _makeVisible = false;

        #endregion

        protected DynamicPageView(DynamicServerPageKeysEnum pageKey)
        {
            _pageKey = pageKey;
            Content = _browser;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the page is shown.
        /// </summary>
        public bool MakeVisible
        {
            get
            {
                return this._makeVisible;
            }

            set
            {
                this._makeVisible = value;
                this.Visibility = this._makeVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Loads the page again.
        /// </summary>
        public void ReloadPage()
        {
            _browser.Navigate(ConfigurationManager.AppSettings[_pageKey.ToString()]);
        }
    }
}
