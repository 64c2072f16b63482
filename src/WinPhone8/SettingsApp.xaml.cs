/*
 * Lets the user pick an accent colour: tapping a swatch Rectangle takes its SolidColorBrush fill,
 * passes it to Common.setAccentColourBrush, and then navigates back to the previous page.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;
using ElleVan;

namespace WinPhone8 {
public partial class SettingsApp : PhoneApplicationPage {
    public SettingsApp() {
        InitializeComponent();
    }

    private void onTap(object sender, System.Windows.Input.GestureEventArgs e) {
        SolidColorBrush brush = (sender as Rectangle).Fill as SolidColorBrush;
        Common.setAccentColourBrush(brush);
        NavigationUtil.goBack();
    }
}
}
