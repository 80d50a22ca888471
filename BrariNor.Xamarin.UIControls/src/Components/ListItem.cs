/*
 * Describes one list entry: its text, optional icon sources, ordinary and selected colours and a
 * selection flag.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace LorleVo.Components
{
  public class ListItem
    {
        public string LeadingIconSource { get; set; }
        public string Text { get; set; }
        public string TrailingIconSource { get; set; }
        public bool IsSelected { get; set; }
        public Color TextColor { get; set; }
        public Color BackgroundColor { get; set; }
        public Color SelectedItemTextColor { get; set; }
        public Color SelectedItemBGColor { get; set; }
        public bool ShowLeadingContent { get; set; }
        /// <summary>
        /// Holds entries of this same type, so entries can nest to any depth; it may be null.
        /// </summary>
        public IEnumerable<ListItem> SubMenuItems { get; set; }
    }
}
