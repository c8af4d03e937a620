/*
 * Builds a popup page that lists the given toolbar items as labels, one per item, each showing the
 * icon and the menu text separated by a space.
 */
using System.Collections.Generic;
using MelmeLor.Training.App.Models;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Controls
{
    /// <summary>
    /// 弹出菜单：每个菜单项显示图标和文字
    /// </summary>
    public class PopupMenu : PopupPage
    {
        public PopupMenu(List<ToolbarItemModel> items)
        {
            // Vertical Start and horizontal End place the menu at the top end of the page, which
            // is the upper right in a left-to-right layout.
            var layout = new StackLayout { BackgroundColor = Color.White, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.End };
            foreach (var item in items)
            {
                layout.Children.Add(new Label { Text = item.Icon + " " + item.MenuText, Padding = 10 });
            }
            Content = layout;
        }
    }
}
