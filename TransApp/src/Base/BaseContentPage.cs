/*
 * Base page for the app's screens. On construction it applies the iOS safe-area and Android
 * keyboard-resize settings and reports the concrete page type's name to analytics. Appearing and
 * disappearing events are forwarded to overridable Task-returning hooks, and a bindable flag can
 * block the back button.
 */
using System;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using BrariNor.Xamarin.Core.DependencyInjection;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace TransApp.Base
{
	public class BaseContentPage : ContentPage
	{
		public bool IsBackButtonDisabled
		{
			get => _isBackButtonDisabled;
			set
			{
				_isBackButtonDisabled = value;
				// Raising the change lets bindings on this flag update.
				OnPropertyChanged("IsBackButtonDisabled");
			}
		}

		private bool _isBackButtonDisabled;

		readonly DateTime dt;

		readonly ILogAnalytics _analyticsFactory;

		public BaseContentPage()
		{
			dt = DateTime.Now;
			_analyticsFactory = IocHelper.Resolve<ILogAnalytics>();
			
			//keep iOS 12 screens below the notch
			this.On<iOS>().SetUseSafeArea(true);

			// Android Resizing for Keyboard
			if (Xamarin.Forms.Application.Current != null)
			{
				// This is set on the application rather than the page, so the window resizes above
				// the soft keyboard; it is skipped when no application exists yet.
				Xamarin.Forms.Application.Current
					.On<Xamarin.Forms.PlatformConfiguration.Android>()
					.UseWindowSoftInputModeAdjust(
						WindowSoftInputModeAdjust.Resize);
			}

			// GetType returns the derived type, so each subclass is tracked under its own class
			// name.
			var screenName = GetType().Name;
			TrackScreen(screenName);
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			await OnAppearingAsync();
		}

		protected override async void OnDisappearing()
		{
			base.OnDisappearing();
			await OnDisappearingAsync();
		}

		/// <summary>
		/// Runs each time the page appears; pages override it for their asynchronous set-up.
		/// </summary>
		public virtual Task OnAppearingAsync()
		{
			return Task.CompletedTask;
		}

		/// <summary>
		/// Runs each time the page disappears.
		/// </summary>
		public virtual Task OnDisappearingAsync()
		{
			return Task.CompletedTask;
		}

		protected void TrackScreen(string screenName)
		{
			if (_analyticsFactory != null)
			{
				_analyticsFactory.TrackScreen(screenName);
			}
		}

		protected override bool OnBackButtonPressed()
		{
			// Returning true cancels back navigation, so a true flag blocks the back button and
			// false lets it proceed.
			return IsBackButtonDisabled;
		}
	}
}
