/*
 * Groups the settable style values of a custom toolbar menu: cell and menu colors, row height,
 * table width, and the shadow's color, opacity, radius and offset.
 */
using Xamarin.Forms;

namespace MelmeLor.Training.App.Controls
{
    /// <summary>
    /// 自定义工具栏菜单的样式
    /// </summary>
    public interface IAddToolbarItem
    {
        Color CellBackgroundColor { get; set; }

        Color CellTextColor { get; set; }

        Color MenuBackgroundColor { get; set; }

        float RowHeight { get; set; }

        Color ShadowColor { get; set; }

        float ShadowOpacity { get; set; }

        float ShadowRadius { get; set; }

        float ShadowOffsetDimension { get; set; }

        float TableWidth { get; set; }
    }
}
