  namespace TransApp.ViewModels
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using TransApp.Base;
    using TransApp.DataManager.Interfaces;
    using TransApp.Model;

    /// <summary>
    /// This view model supplies the URL, title and request cookies for a web view page.
    /// </summary>
    public class WebViewViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// This stays null until GetCookies runs.
        /// </summary>
        private List<PeldavikCookie> cookies;

        private string url;

        private string title;

        private readonly IWebViewDataAccess dataAccess;

        private readonly ILogWriter log;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the cookies that will be put into the header of each request from the web view.
        /// </summary>
        /// <value>The cookies that will be put into the header of each request from the web view.</value>
        public List<PeldavikCookie> Cookies
        {
            get
            {
                return this.cookies;
            }

            set
            {
                this.SetProperty(ref this.cookies, value);
            }
        }

        /// <summary>
        /// Gets or sets the title of the page that the url points to.
        /// </summary>
        /// <value>The title of the page that the url points to.</value>
        public string Title
        {
            get
            {
                return this.title;
            }

            set
            {
                this.SetProperty(ref this.title, value);
            }
        }

        /// <summary>
        /// Gets or sets the url of the web page that will be displayed in the web view.
        /// </summary>
        /// <value>The url of the web page that will be displayed in the web view.</value>
        public string Url
        {
            get
            {
                return this.url;
            }

            set
            {
                this.SetProperty(ref this.url, value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebViewViewModel"/> class.
        /// </summary>
        public WebViewViewModel(
            IWebViewDataAccess dataAccess,
            ILogWriter log)
        {
            this.dataAccess = dataAccess;
            this.log = log;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the cookies.
        /// </summary>
        /// <returns>The cookies task.</returns>
        public async Task GetCookies()
        {
            // This always assigns a new empty list, so the web view gets zero cookies. Nothing is
            // awaited, so the returned task has already completed.
            Cookies = new List<PeldavikCookie>();
        }

        #endregion
    }
}
