/*
 * Base page that builds one popup menu with a single scan entry at construction. When AddBar is
 * called, it replaces the toolbar with two secondary items, and the second item pushes that same
 * menu instance each time it is tapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.Views;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Controls
{
	public class ContentPageExt : ContentPage
	{
        PopupMenu _popupMenu;

        public ContentPageExt()
        {
            CreateMenu();
        }

        public void CreateMenu()
        {
            var items = new List<ToolbarItemModel>
            {
                new ToolbarItemModel {Icon="\uF465",MenuText="扫一扫"},
            };
            _popupMenu = new PopupMenu(items);
        }

        /// <summary>
        /// The constructor never calls this, so a derived page must call it for the items to
        /// appear; clearing first keeps repeated calls from adding duplicates.
        /// </summary>
        public void AddBar()
        {
            ToolbarItems.Clear();
            foreach (ToolbarItem item in GetToolBarItems().ToList())
            {
                ToolbarItems.Add(item);
            }
        }

        public IList<ToolbarItem> GetToolBarItems()
        {
            /*
             * ToolbarItemOrder.Primary 在导航栏右边  建议用于最重要条目
             * ToolbarItemOrder.Secondary  在工具栏上 建议用于经常使用的条目
            */

            var items = new List<ToolbarItem>();
            //列表图标
            items.Add(new ToolbarItem("\uF0C7", "", () =>
            {
                // The first item only shows a notice alert, posted to the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("提示", "抱歉,功能稍后开放...", "取消");
                    return;
                });

            }, ToolbarItemOrder.Secondary, 0));
            //扫一扫
            items.Add(new ToolbarItem("", "icon_scan.png", () =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(_popupMenu);
                    return;
                });
            }, ToolbarItemOrder.Secondary, 1));

            return items;
        }
    }
}
