/*
 * Page that searches the marketplace, lists matching apps and records a tapped app as installed. A
 * search locks the box, shows the loading panel and downloads the result feed as a string. The
 * completion handler restores the UI, parses entries into SearchResult values and builds one
 * tappable row for each. Each row carries its SearchResult in Tag, so the tap handler can download
 * the app's icon, save it under the app folder and register the app with Common.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml;

using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;

using ElleVan;
using WinPhone8.Data;

namespace WinPhone8
{
public partial class MarketplaceApp : PhoneApplicationPage
{
    /// <summary>
    /// Fields filled from one feed entry; any field the entry lacks stays null.
    /// </summary>
    struct SearchResult {
        public string id, title, appIcon, publisher;
    }

    public MarketplaceApp()
    {
        InitializeComponent();
    }

    private void onKeyUp(object sender, KeyEventArgs e) {
        if (e.Key == Key.Enter && searchBox.Text != "") {
            doSearch(searchBox.Text);
        }
    }

    private void doSearch(string search) {
        // The box stays read-only until getSearchResultCompleted runs, which blocks editing while
        // the request is pending.
        searchBox.IsReadOnly = true;
        loadingPanel.setVisible(true);
        listBox.Items.Clear();

        WebClient client = new System.Net.WebClient();
        client.DownloadStringCompleted += getSearchResultCompleted;
        client.DownloadStringAsync(Common.getMarketplaceSearchUrl(search));
    }
    
    private void getSearchResultCompleted(object sender, DownloadStringCompletedEventArgs e) {
        try {
            // UI state is restored first so it is reset even when the code below throws.
            searchBox.IsReadOnly = false;
            loadingPanel.setVisible(false);
            listBox.Focus();

            // Reading Result on a failed download throws, so network errors also end in the catch
            // and its message box.
            if (string.IsNullOrEmpty(e.Result)) {
                throw new Exception("null result");
            }
            List<SearchResult> result = parseGameDataXML(e.Result);
            if (result != null) {
                showSearchResult(result);
            } else {
                throw new Exception("invalid result");
            }
        } catch (Exception ex) {
            MessageBox.Show("An error has occured. Please try again. " + ex.Message);
        }
    }

    /// <summary>
    /// Returns the entries found, an empty list when there are none, or null if the reader throws
    /// on malformed XML.
    /// </summary>
    private List<SearchResult> parseGameDataXML(string xml) {
        try {
            List<SearchResult> resultList = new List<SearchResult>();
            XmlReader xmlReader = XmlReader.Create(new StringReader(xml));
            xmlReader.MoveToContent();
            do {
                // Inside an entry, the inner loop walks nodes until the closing a:entry tag,
                // picking up the title, id, publisher id and image id.
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "a:entry") {
                    SearchResult result = new SearchResult();
                    while (true) {
                        if (xmlReader.Name == "a:title") {
                            result.title = xmlReader.ReadInnerXml();
                        } else if (xmlReader.Name == "a:id") {
                            // An id like urn:uuid:abc becomes abc.
                            result.id = xmlReader.ReadInnerXml().Replace("urn:uuid:", "");
                        } else {
                            // publisher and image are matched by their unprefixed names, and their
                            // id is read only when the very next node is an id element.
                            if (xmlReader.Name == "publisher") {
                                xmlReader.Read();
                                if (xmlReader.Name == "id") {
                                    result.publisher = xmlReader.ReadInnerXml();
                                    // ReadInnerXml already moved past the id element, so the loop
                                    // re-examines the current node without another Read.
                                    continue;
                                }
                            }
                            if (xmlReader.Name == "image") {
                                xmlReader.Read();
                                if (xmlReader.Name == "id") {
                                    result.appIcon = xmlReader.ReadInnerXml().Replace("urn:uuid:", "");
                                    continue;
                                }
                            }
                            // The entry is added only on its end tag; if the reader runs out
                            // first, the partial entry is dropped.
                            if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "a:entry") {
                                resultList.Add(result);
                                break;
                            }
                            if (!xmlReader.Read()) {
                                break;
                            }
                        }
                    }
                }
            } while (xmlReader.Read());
            xmlReader.Close();
            return resultList;
        } catch (Exception ) {
            return null;
        }
    }

    private void showSearchResult(List<SearchResult> resultList) {
        listBox.Items.Clear();
        foreach (SearchResult entry in resultList) {
            listBox.addChild(createResultPanel(entry));
        }
        // Empty results still clear the list and then show a hint.
        if (resultList.Count == 0) {
            MessageBox.Show("No apps found. Try another search term");
        }
    }

    private Grid createResultPanel(SearchResult result) {
        Grid grid = new Grid();
        grid.HorizontalAlignment =  System.Windows.HorizontalAlignment.Stretch;
        grid.Height = 120.0;
        // The struct is boxed into Tag and unboxed in onTap_SearchResult.
        grid.Tag = result;
        grid.Tap += onTap_SearchResult;

        Image appIcon = new Image();

        BitmapImage bitmap = new BitmapImage(Common.getMarketplaceImageUrl(result.appIcon));
        appIcon.Source = bitmap;
        appIcon.Height = 100.0;
        appIcon.Width = 100.0;
        appIcon.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
        appIcon.VerticalAlignment = System.Windows.VerticalAlignment.Center;
        grid.addChild(appIcon);
        appIcon.setMargin(left:10.0);

        TextBlock title = new TextBlock();
        title.Text = result.title;
        title.FontSize = 40.0;
        title.FontFamily = FontUtil.getFont("Segoe WP");
        title.Foreground = new SolidColorBrush(Colors.White);
        title.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
        title.VerticalAlignment = System.Windows.VerticalAlignment.Top;
        grid.addChild(title);
         // Text starts at left 130, past the icon's margin of 10 plus its width of 100.
         title.setMargin(left:130.0,top:15.0);

        TextBlock publisher = new TextBlock();
        publisher.Text = result.publisher;
        publisher.FontSize = 18.0;
        publisher.FontFamily = FontUtil.getFont("Segoe WP");
        publisher.Foreground = new SolidColorBrush(Colors.LightGray);
        publisher.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
        publisher.VerticalAlignment = System.Windows.VerticalAlignment.Top;
        grid.addChild(publisher);
        publisher.setMargin(left:130.0,top:65.0);

        return grid;
    }

    private void onTap_SearchResult(object sender, System.Windows.Input.GestureEventArgs e) {
        SearchResult result = (SearchResult)((Grid)sender).Tag;
        // Apps already recorded in Common are not installed twice.
        if (Common.isAppInstalled(result.id)) {
            MessageBox.Show("App is already installed");
            return;
        }
        installLoadingPanel.setVisible(true);
        Uri uri = Common.getMarketplaceImageUrl(result.appIcon);
        // The callback receives null on download failure, which hides the panel and reports the
        // error.
        FileDownloadUtil.download(uri, data => {
            if (data == null) {
                MessageBox.Show("Could not install app. Please try again.");
                installLoadingPanel.setVisible(false);
            } else {
                // For id abc the icon is saved as APP_FOLDER/abc.png, and that path is stored in
                // the AppData with the id and title.
                string filename = Common.APP_FOLDER + "/" + result.id + ".png";
                FileIoUtil.createDirectory(Common.APP_FOLDER);
                FileIoUtil.saveByteArray(data, filename);
                Common.installApp(new AppData(result.id, filename, result.title));
                installLoadingPanel.setVisible(false);
                MessageBox.Show("App installed! Press back to see it.");
            }
        });
    }
}
}
