/*
 * Hosts a gear shape whose fill can be recolored at runtime through ColorChange.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DorveTra.MCE.UserControls
{
    /// <summary>
    /// SpinnerGear.xaml 的互動邏輯
    /// </summary>
    public partial class SpinnerGear : UserControl
    {
        public SpinnerGear()
        {
            InitializeComponent();
        }

        //顏色改變，參數為RGB色階
        public void ColorChange(Color c)
        {
            // The gradient runs vertically, from white at the top edge to c at the bottom, in
            // coordinates relative to the shape's bounds.
            LinearGradientBrush lin = new LinearGradientBrush(Colors.White, c, new Point(0.5, 0), new Point(0.5, 1));

            gearPath.Fill = lin;
        }
 
    }

}
