/*
 * Shows a calendar in a popup page and reports the chosen date range to subscribers of OnSelected,
 * closing the popup on either button.
 */
using System;
using System.Collections.Generic;
using Syncfusion.SfCalendar.XForms;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CalendarView : PopupPage
	{
        public delegate void CalendarCallbackArgs(string text, SelectionRange value);

		/// <summary>
		/// 定义回调事件
		/// </summary>
		public event CalendarCallbackArgs OnSelected;

		public CalendarView()
		{
			InitializeComponent();
		}

        async void OnCancelClicked(object sender, EventArgs e)
		{
			await PopupNavigation.Instance.PopAsync();
		}

        /// <summary>
        /// Raises OnSelected only when there is a subscriber and the calendar's SelectedRange is a
        /// SelectionRange. The text passed along is the start and end dates in yyyy-MM-dd form,
        /// joined by a fixed separator. The popup is closed in every case, even when nothing was
        /// raised.
        /// </summary>
        async void OnOKClicked(object sender, EventArgs e)
        {
            if (OnSelected != null)
            {
                //获取选择的时间
                if (calendar.SelectedRange is SelectionRange sel)
                {
                    List<string> lst = new List<String>
                    {
                        sel.StartDate.ToString("yyyy-MM-dd"),
                        sel.EndDate.ToString("yyyy-MM-dd"),
                    };
                    OnSelected(string.Join("  至  ", lst), sel);
                }
            }
            await PopupNavigation.Instance.PopAsync();
        }
	}
}
