/*
 * Android renderer that turns a PopupMenuButtonComponent's Menus into a native PopupMenu anchored
 * on the view group, and shows it on click. Each Draw rewires the click handler and rebuilds the
 * popup, so menu changes appear on the next draw. CreatePopup lays items out by GroupName,
 * SetImage attaches icons without being awaited, and OnMenuItemClick maps the tapped native item
 * back to a MenuItem by its title.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;
using FFImageLoading;
using FFImageLoading.Drawables;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Svg.Platform;
using FFImageLoading.Views;
using FFImageLoading.Work;
using Java.Lang;
using Java.Lang.Reflect;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace LorleVo.Components.PopupMenuButton
{
	public class PoupMenuButtonComponentRenderer : VisualElementRenderer<ContentView>
	{
		private Context _context;

		PopupMenu popup;
		public PoupMenuButtonComponentRenderer(Context context) : base(context)
		{
			_context = context;
		}

		public override void Draw(Canvas canvas)
		{
			base.Draw(canvas);

			if (base.ViewGroup != null)
			{
				// Removing the handler before adding it keeps exactly one Click handler, however
				// often Draw runs.
				base.ViewGroup.Click -= Control_Click;
				base.ViewGroup.Click += Control_Click;

				CreatePopup();
			}
		}

		private void Control_Click(object sender, EventArgs e)
		{
			popup?.Show();
		}

		private void CreatePopup()
		{
			var formsElement = Element;
			PopupMenuButtonComponent element = formsElement as PopupMenuButtonComponent;
			// Nothing is built for another element type or for an empty menu list; popup then
			// keeps any earlier instance, and a click with no popup does nothing.
			if (element == null || element.Menus == null || !element.Menus.Any())
				return;

			popup = new PopupMenu(_context, ViewGroup);
			var groups = element.Menus.GroupBy(x => x.GroupName);

			// counter is each item's id and order across all groups, so ids stay unique.
			// groupCounter is the group id, one per distinct GroupName, in first-seen order.
			int counter = 0;
			int groupCounter = 0;

			var menuItemWithIconExists = element.Menus.FirstOrDefault(x=> !string.IsNullOrEmpty(x.IconSource));
			if(menuItemWithIconExists!=null)
				ForceIconVisible(popup);

			foreach (var menuGroups in groups)
			{
				// Unless IsPopupExapnded is set, a named group becomes a submenu titled with its
				// trimmed name. Unnamed groups, and every group when expanded, go straight into
				// the top menu.
				if (!string.IsNullOrEmpty(menuGroups.Key) && !element.IsPopupExapnded)
				{
					var submenu = popup.Menu.AddSubMenu(groupCounter, counter, counter, menuGroups.Key.Trim());
					foreach (var item in menuGroups)
					{
						// Each item's content description is "cm_" plus its text, e.g.
						// "cm_Delete". ReadOnly items stay visible but are disabled.
						var contentDescription = $"cm_{item.Text}";
						var menutItem = submenu.Add(groupCounter, counter, counter, item.Text);

						MenuItemCompat.SetContentDescription(menutItem, contentDescription);
					
						SetImage(menutItem, item, element);

						menutItem?.SetEnabled(!item.ReadOnly);

						menutItem.SetShowAsAction(ShowAsAction.Always);
						counter++;
					}
				}
				else
				{
					foreach (var item in menuGroups)
					{
						var menutItem = popup.Menu.Add(groupCounter, counter, counter, item.Text);
						menutItem.SetShowAsActionFlags(ShowAsAction.Always | ShowAsAction.WithText);

						SetImage(menutItem, item, element);

						menutItem?.SetEnabled(!item.ReadOnly);

						var contentDescription = $"cm_{item.Text}";

						MenuItemCompat.SetContentDescription(menutItem, contentDescription);
						counter++;

					}
				}
				groupCounter++;
			}

			//Workaround more icon instead of group divider.
			MenuCompat.SetGroupDividerEnabled(popup.Menu, true);

			popup.MenuItemClick += (s, e) => {

				OnMenuItemClick(e, element);
			};
		}

		

		/// <summary>
		/// Runs without being awaited, so icons can arrive after the popup is built. Any failure is
		/// written to the console, and the item is left without an icon.
		/// </summary>
		private async void SetImage(IMenuItem item, MenuItem menuItem, PopupMenuButtonComponent element)
		{
			if (!string.IsNullOrEmpty(menuItem.IconSource))
			{
				try
				{

					if (menuItem.IconSourceType == IconType.Png)
					{
						var icon = menuItem.IconSource;
						// The name is cut at the first dot, so "ic_edit.png" looks up the drawable
						// "ic_edit". GetIdentifier returns 0 when no such drawable exists, and
						// then no icon is set.
						var extension = menuItem.IconSource.IndexOf(".");
						if (extension >= 0)
						{
							icon = menuItem.IconSource.Substring(0, extension);
						}

						//ImageDrawable
						var resourceId = this.Resources.GetIdentifier(icon, "drawable", _context.PackageName);
						if (resourceId > 0)
						{
							item.SetIcon(resourceId);
						}
					}
					else if (menuItem.IconSourceType == IconType.FontIcon)
					{
						item.SetIcon(new IconDrawable(_context, menuItem.IconSource).WIthSizeDp(18));
					}
					else
					{
						string image = menuItem.IconSource;

						if (!image.Contains("resource://", StringComparison.OrdinalIgnoreCase))
						{
							var assemblyName = image.Split('.')[0];
							var assembly = System.Reflection.Assembly.Load(assemblyName);

							image = $"resource://{image}?assembly={assembly.GetName().Name}";
						}

						var convertedImage = await ImageService.Instance.LoadEmbeddedResource(image)
												  .WithCustomDataResolver(new SvgDataResolver(20, 20, true, element.GetMappedVariable(menuItem.ImageColor)))
												  .AsBitmapDrawableAsync();

						item.SetIcon(convertedImage);
					}
				}
				catch (System.Exception exception)
				{
					Console.WriteLine(exception.Message);
				}
			}
		}

		private void OnMenuItemClick(PopupMenu.MenuItemClickEventArgs e,PopupMenuButtonComponent element)
		{
			// The clicked item is matched by its title text, so repeated texts resolve to the
			// first menu with that text.
			var menuItem = element.Menus.FirstOrDefault(x => x.Text == e.Item.TitleFormatted?.ToString());
			if (menuItem != null)
			{
				element.FireMenuSelectedEvent(menuItem);

				if (element.MenuSelectedCommand != null && element.MenuSelectedCommand.CanExecute(menuItem))
				{
					element.MenuSelectedCommand.Execute(menuItem);
				}
			}
		}

		/// <summary>
		/// Reads the hidden mPopup field by reflection and calls setForceShowIcon(true) so icons
		/// appear in the menu. It is called only when some item has an IconSource.
		/// </summary>
		void ForceIconVisible(PopupMenu popupMenu)
		{
			try
			{
				var field = popupMenu.Class.GetDeclaredField("mPopup");
				field.Accessible = true;
				var obj = field.Get(popupMenu);

				obj.Class.GetDeclaredMethod("setForceShowIcon", Java.Lang.Boolean.Type)
							 .Invoke(obj, true);
			}
			catch (System.Exception)
			{
				//Ignore exceptions as this can only assist with the icon display.
			}
		}
	}
}
