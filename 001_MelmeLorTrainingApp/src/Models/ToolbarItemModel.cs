/*
 * Pairs an icon string with a menu label for a toolbar entry.
 */
namespace MelmeLor.Training.App.Models
{
    public class ToolbarItemModel
    {
        public string Icon { get; set; }
        public string MenuText { get; set; }
    }
}
