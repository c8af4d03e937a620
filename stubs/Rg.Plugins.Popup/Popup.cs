// Stand-in for Rg.Plugins.Popup, which cannot be had here: popup pages go on a stack of their own
// over the application's main page; pushing one sends it appearing, popping one sends it
// disappearing. The animation values are kept, not played.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public IPopupAnimation Animation { get; set; }
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public interface IPopupAnimation { }

    public enum MoveAnimationOptions { Center, Left, Right, Top, Bottom }

    public class ScaleAnimation : IPopupAnimation
    {
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public Easing EasingIn { get; set; }
        public Easing EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new Stack();

        class Stack : IPopupNavigation
        {
            readonly List<PopupPage> stack = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack => stack.ToList();

            /// <summary>
            /// The animate argument is ignored here and nothing is ever animated, whereas the
            /// library plays the page's Animation on push and pop when animate is true.
            /// </summary>
            public Task PushAsync(PopupPage page, bool animate = true)
            {
                lock (stack) stack.Add(page);
                page.Parent = Application.Current?.MainPage;
                page.SendAppearing();
                return Task.CompletedTask;
            }

            public Task PopAsync(bool animate = true)
            {
                PopupPage page;
                lock (stack)
                {
                    if (stack.Count == 0) return Task.CompletedTask;
                    page = stack[stack.Count - 1];
                    stack.RemoveAt(stack.Count - 1);
                }
                page.SendDisappearing();
                page.Parent = null;
                return Task.CompletedTask;
            }

            public async Task PopAllAsync(bool animate = true)
            {
                while (stack.Count > 0) await PopAsync(animate);
            }
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PopPopupAsync(this INavigation navigation, bool animate = true) => Services.PopupNavigation.Instance.PopAsync(animate);
    }
}
