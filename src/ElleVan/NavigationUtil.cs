/*
 * Static helpers that find the page shown in the application's root frame and read its
 * query-string parameters or navigate from it; overloads without a page argument act on that
 * current page.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace ElleVan {
public class NavigationUtil {
    public static PhoneApplicationPage getCurrPage(){
        // Requires the root visual to be a PhoneApplicationFrame; otherwise reading Content
        // throws.
        return (Application.Current.RootVisual as PhoneApplicationFrame).Content as PhoneApplicationPage;
    }
    public static object getParameter(string param) {
        PhoneApplicationPage currPage = getCurrPage();
        // A missing key returns null rather than throwing.
        return currPage.NavigationContext.QueryString.ContainsKey(param)
                ?currPage.NavigationContext.QueryString[param]:null;
    }

    public static void goTo(PhoneApplicationPage page, string uri) {
        page.NavigationService.Navigate(new Uri(uri, UriKind.Relative));
    }
    public static void goTo(string uri) {
        getCurrPage().NavigationService.Navigate(new Uri(uri, UriKind.Relative));
    }
    public static void goBack(PhoneApplicationPage page) {
        page.NavigationService.GoBack();
    }
    public static void goBack() {
        getCurrPage().NavigationService.GoBack();
    }
}
}
