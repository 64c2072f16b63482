/*
 * Holds the app's single shared configuration and moves it between the config file and the
 * home-screen tile panel. load() reads the saved config or, on first run, builds a default app
 * list and tile layout, pins every tile through MainPage.self, and then runs the rating prompt; it
 * must run after MainPage.self and its tilePanel exist. save() reads tile positions back from the
 * panel before writing, so installApp, uninstallApp and setAccentColourBrush also persist the
 * current layout. createAppTile maps an app id to the tile class that draws it, and two helpers
 * build store catalog search and image addresses.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;

using ElleVan;
using WinPhone8.Data;
using WinPhone8.AppTile;
using System.Windows;
using Microsoft.Phone.Tasks;

namespace WinPhone8
{
    public class Common
    {
        /// <summary>
        /// Null until load() runs; every other method here reads it, so load() must come first.
        /// </summary>
        public static ConfigData CONFIG_DATA = null;

        /// <summary>
        /// The same relative path is handed to FileIoUtil for both reading and writing, so load and
        /// save always use one file.
        /// </summary>
        private static string CONFIG_DATA_FILENAME = "/config.xml";

        public static string APP_FOLDER = "/Apps";

        public static void load()
        {
            // load the basic config data
            CONFIG_DATA = FileIoUtil.loadXmlAsObj<ConfigData>(CONFIG_DATA_FILENAME, new ConfigData());
            // Reached when no usable config came back from FileIoUtil; it starts a first-run
            // config with the phone's current accent colour and the default apps.
            if (CONFIG_DATA == null)
            {
                CONFIG_DATA = new ConfigData();
                CONFIG_DATA.accentColour = ColourUtil.getPhoneAccentBrush().Color.ToString();
                loadDefaultApps();
            }
            else {
                // load the apps
                foreach (TileData tileData in CONFIG_DATA.tileList)
                {
                    // Tiles are pinned in their saved list order, and each TileData carries the
                    // row and col that save() recorded for it.
                    MainPage.self.addTileToPin(tileData);
                }

                // Forces a layout pass once all restored tiles have been added.
                MainPage.self.tilePanel.UpdateLayout();
            }

            // if don't have rated, up the app open counter
            if (CONFIG_DATA.userHasRatedApp == false)
            {
                // The count grows only while the user has not accepted the rating prompt. It
                // changes in memory only and reaches the file the next time save() runs.
                CONFIG_DATA.appOpenCount++;
            }
            // after the first open, ask user if want to rate the app
            if (CONFIG_DATA.userHasRatedApp == false && CONFIG_DATA.appOpenCount > 1)
            {
                // Trace: on the first open the count goes from 0 to 1 and no prompt shows; on the
                // second open it goes from 1 to 2 and the prompt shows. Cancel leaves
                // userHasRatedApp false, so the prompt repeats on every later open.
                MessageBoxResult result = MessageBox.Show("如果你喜欢这个程序，请给它的评分!", "评价此应用程序", MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    // This is set before the review page opens; like the counter, it is kept only
                    // once save() writes the config.
                    CONFIG_DATA.userHasRatedApp = true;
                    //launch market to rate
                    MarketplaceReviewTask review = new MarketplaceReviewTask();
                    review.Show();
                }
            }
        }

        /// <summary>
        /// Fills appList with the built-in entries, gives each one a tile, then pins them all.
        /// Empty icon paths and titles are passed to AppData as they are.
        /// </summary>
        private static void loadDefaultApps() {
            CONFIG_DATA.appList = new List<AppData>();
            CONFIG_DATA.appList.Add(new AppData(AppData.PHONE_APP_ID, "/Images/phone-icon.png", "Phone"));
            CONFIG_DATA.appList.Add(new AppData(AppData.MSG_APP_ID, "/Images/msg-medium-icon.png", "Messaging"));
            CONFIG_DATA.appList.Add(new AppData(AppData.EMAIL_APP_ID, "/Images/email-icon.png", "Mail"));
            CONFIG_DATA.appList.Add(new AppData(AppData.SETTINGS_APP_ID, "/Images/settings-icon.png", "Settings"));
            CONFIG_DATA.appList.Add(new AppData(AppData.GAMEWATCH_APP_ID, "/Images/gamewatch-icon.png", ""));
            CONFIG_DATA.appList.Add(new AppData(AppData.SWIFT_BROWSER_APP_ID, "/Images/swift-browser-icon.png", "Swift Browser"));
            CONFIG_DATA.appList.Add(new AppData(AppData.APPBUILDER_APP_ID, "/Images/appbuilder-icon.png", ""));
            CONFIG_DATA.appList.Add(new AppData(AppData.SKINERY_APP_ID, "/Images/skinery-icon.png", ""));
            CONFIG_DATA.appList.Add(new AppData(AppData.MKTPLACE_APP_ID, "/Images/marketplace-icon.png", "Marketplace"));
            CONFIG_DATA.appList.Add(new AppData(AppData.CALENDAR_APP_ID, "", "Calendar"));
            CONFIG_DATA.appList.Add(new AppData(AppData.CLEARER_APP_ID, "/Images/clearer-front-icon.png", ""));
            CONFIG_DATA.appList.Add(new AppData("82a23635-5bd9-df11-a844-00237de2db9e", "/Images/facebook-icon.png", ""));
            CONFIG_DATA.appList.Add(new AppData(AppData.XBOX_APP_ID, "/Images/xbox-icon.png", "Games"));
            CONFIG_DATA.appList.Add(new AppData(AppData.LUMIA_QUOTES_APP_ID, "", ""));
            CONFIG_DATA.appList.Add(new AppData(AppData.PERSON_APP_ID, "", ""));
            CONFIG_DATA.appList.Add(new AppData(AppData.IE_APP_ID, "/Images/ie-icon.png", "Explorer"));
            CONFIG_DATA.appList.Add(new AppData("c3f8e570-68b3-4d6a-bdbb-c0a3f4360a51", "/Images/skype-icon.png", ""));
            CONFIG_DATA.appList.Add(new AppData("0b792c7c-14dc-df11-a844-00237de2db9e", "/Images/twitter-icon.png", ""));
            CONFIG_DATA.appList.Add(new AppData("218a0ebb-1585-4c7e-a9ec-054cf4569a79", "/Images/whatsapp-icon.png", ""));

            // appIdx walks appList in step with the tile lines below. There are 19 apps and 19
            // tiles, so each app gets exactly one tile in list order, and a tile line without a
            // matching app would index past the end of appList.
            int appIdx = 0;

            CONFIG_DATA.tileList = new List<TileData>();
            CONFIG_DATA.tileList.Add(new TileData() { appData = CONFIG_DATA.appList[appIdx++], row = 0, col = 0, size = TileData.SMALL_TILE });
            CONFIG_DATA.tileList.Add(new TileData() { appData = CONFIG_DATA.appList[appIdx++], row = 0, col = 1, size = TileData.SMALL_TILE });
            CONFIG_DATA.tileList.Add(new TileData() { appData = CONFIG_DATA.appList[appIdx++], row = 0, col = 2, size = TileData.SMALL_TILE });
            CONFIG_DATA.tileList.Add(new TileData() { appData = CONFIG_DATA.appList[appIdx++], row = 0, col = 3, size = TileData.SMALL_TILE });

            // The positions fit a medium tile covering two rows and two columns. This tile at
            // (1,0) is followed by small tiles at (1,2), (1,3), (2,2) and (2,3), and nothing is
            // placed in columns 0 and 1 of row 2.
            CONFIG_DATA.tileList.Add(new TileData() { appData = CONFIG_DATA.appList[appIdx++], row = 1, col = 0, size = TileData.MEDIUM_TILE });
            CONFIG_DATA.tileList.Add(new TileData() { appData = CONFIG_DATA.appList[appIdx++], row = 1, col = 2, size = TileData.SMALL_TILE });
            CONFIG_DATA.tileList.Add(new TileData() { appData = CONFIG_DATA.appList[appIdx++], row = 1, col = 3, size = TileData.SMALL_TILE });

            CONFIG_DATA.tileList.Add(new TileData() { appData = CONFIG_DATA.appList[appIdx++], row = 2, col = 2, size = TileData.SMALL_TILE });
            CONFIG_DATA.tileList.Add(new TileData() { appData = CONFIG_DATA.appList[appIdx++], row = 2, col = 3, size = TileData.SMALL_TILE });

            // The next tile starts at row 5, so rows 3 and 4 hold only this large tile.
            CONFIG_DATA.tileList.Add(new TileData() { appData = CONFIG_DATA.appList[appIdx++], row = 3, col = 0, size = TileData.LARGE_TILE });
            CONFIG_DATA.tileList.Add(new TileData() { appData = CONFIG_DATA.appList[appIdx++], row = 5, col = 0, size = TileData.MEDIUM_TILE });
            CONFIG_DATA.tileList.Add(new TileData() { appData = CONFIG_DATA.appList[appIdx++], row = 5, col = 2, size = TileData.SMALL_TILE });
            CONFIG_DATA.tileList.Add(new TileData() { appData = CONFIG_DATA.appList[appIdx++], row = 5, col = 3, size = TileData.SMALL_TILE });

            CONFIG_DATA.tileList.Add(new TileData() { appData = CONFIG_DATA.appList[appIdx++], row = 6, col = 2, size = TileData.MEDIUM_TILE });
            CONFIG_DATA.tileList.Add(new TileData() { appData = CONFIG_DATA.appList[appIdx++], row = 7, col = 0, size = TileData.MEDIUM_TILE });

            CONFIG_DATA.tileList.Add(new TileData() { appData = CONFIG_DATA.appList[appIdx++], row = 8, col = 2, size = TileData.SMALL_TILE });
            CONFIG_DATA.tileList.Add(new TileData() { appData = CONFIG_DATA.appList[appIdx++], row = 8, col = 3, size = TileData.SMALL_TILE });
            
            CONFIG_DATA.tileList.Add(new TileData() { appData = CONFIG_DATA.appList[appIdx++], row = 9, col = 0, size = TileData.SMALL_TILE });
            CONFIG_DATA.tileList.Add(new TileData() { appData = CONFIG_DATA.appList[appIdx++], row = 9, col = 1, size = TileData.SMALL_TILE });

            // Pins every default tile in list order, the same way load() restores saved ones.
            foreach (TileData tileData in CONFIG_DATA.tileList)
            {
                MainPage.self.addTileToPin(tileData);
            }
        }

        /// <summary>
        /// Rebuilds tileList from what the tile panel currently shows, then writes the whole
        /// config, including appList, accentColour and the rating fields.
        /// </summary>
        public static void save() {
            // make a copy of the tiles data
            List<BaseAppTile[]> tilesData = MainPage.self.tilePanel.getTileLayout();
            
            // clear the old tiles data
            CONFIG_DATA.tileList.Clear();
            CONFIG_DATA.tileList = new List<TileData>();

            // copy over the tiles data to the config data
            foreach (BaseAppTile[] row in tilesData)
            {
                foreach (BaseAppTile tile in row)
                {
                    // Empty slots in the layout are null and are skipped.
                    if (tile != null)
                    {
                        TileData tileData = tile.getTileData();
                        // The same tile can appear in more than one slot of the layout; this check
                        // keeps its TileData to a single entry in tileList.
                        if (CONFIG_DATA.tileList.IndexOf(tileData) == -1)
                        {
                            // because the drag and drop turns off zindex, we have to loop through all
                            // tiles to record the index to restore layout for the tiles
                            int[] pos = MainPage.self.tilePanel.getTilePosition(tile);
                            // The position comes from the panel rather than from the layout
                            // array's indexes, and it overwrites whatever row and col the TileData
                            // held.
                            tileData.row = pos[0];
                            tileData.col = pos[1];
                            CONFIG_DATA.tileList.Add(tileData);
                        }
                    }
                }
            }

            // save config data
            FileIoUtil.saveObjAsXml(CONFIG_DATA_FILENAME, CONFIG_DATA);
        }

        /// <summary>
        /// Linear scan of appList that compares ids by string equality; installApp uses it to avoid
        /// duplicate entries.
        /// </summary>
        public static bool isAppInstalled(String id) {
            foreach (AppData appData in CONFIG_DATA.appList)
            {
                if (appData.id == id)
                {
                    return true;
                }
            }
            return false;
        }

        public static void installApp(AppData appData) {
            if (isAppInstalled(appData.id) == false)
            {
                // The title is blanked on the caller's own AppData object, which is the object
                // stored in appList.
                appData.title = "";

                CONFIG_DATA.appList.Add(appData);
                // The tile starts as a medium tile with row and col set to -1; the save() call
                // below then records the position the panel gives it.
                MainPage.self.tilePanel.pinTile(Common.createAppTile(new TileData(appData, -1, -1, TileData.MEDIUM_TILE)));
                save();
            }
        }

        /// <summary>
        /// Removes only the first appList entry whose id matches, then saves; save runs even when
        /// nothing matched.
        /// </summary>
        public static void uninstallApp(AppData appData) {
            for (int i = 0; i < CONFIG_DATA.appList.Count; i++)
            {
                if (appData.id == CONFIG_DATA.appList[i].id)
                {
                    CONFIG_DATA.appList.RemoveAt(i);
                    DebugUtil.console("uninstall app found");
                    break;
                }
            }
            save();
        }

        public static Uri getMarketplaceUrl(string appID)
        {
            return null;
        }

        public static Uri getMarketplaceSearchUrl(string search)
        {
            // The search text is appended as the q parameter exactly as given.
            return new Uri("http://catalog.zune.net/v3.2/en-US/apps/?version=latest&clientType=WinMobile%207.1&store=Zest&q=" + search);
        }
        
        public static Uri getMarketplaceImageUrl(string imgID)
        {
            // Requests the catalog image for imgID at 320 by 320 as JPEG.
            return new Uri("http://image.catalog.zune.net/v3.2/en-US/image/" + imgID + "?width=320&height=320&resize=false&contenttype=image/jpeg");
        }

        /// <summary>
        /// Chooses the tile class for a TileData by its app id; any id not listed falls through to
        /// StandardAppTile.
        /// </summary>
        public static BaseAppTile createAppTile(TileData tileData)
        {
            string appID = tileData.appData.id;

            if (appID == AppData.CLEARER_APP_ID)
            {
                return new ClearerAppTile(tileData);
            }
            else if (appID == AppData.LUMIA_QUOTES_APP_ID)
            {
                return new LumiaQuotesAppTile(tileData);
            }
            else if (appID == AppData.PERSON_APP_ID)
            {
                return new PersonAppTile(tileData);
            }
            else if (appID == AppData.MSG_APP_ID)
            {
                return new MsgAppTile(tileData);
            }
            else if (appID == AppData.EMAIL_APP_ID)
            {
                return new EmailAppTile(tileData);
            }
            else if (appID == AppData.CALENDAR_APP_ID)
            {
                return new CalendarAppTile(tileData);
            }
            else if (appID == AppData.MKTPLACE_APP_ID)
            {
                return new MktplaceAppTile(tileData);
            }
            else if (appID == AppData.SETTINGS_APP_ID)
            {
                return new SettingsAppTile(tileData);
            }
            else if (appID == AppData.PHONE_APP_ID)
            {
                return new PhoneAppTile(tileData);
            }
            // Every earlier branch returns, so this plain if still acts as the last step of the
            // chain.
            if (appID == AppData.IE_APP_ID)
            {
                return new InternetExplorerAppTile(tileData);
            }
            else
            {
                return new StandardAppTile(tileData);
            }
        }

        public static void setAccentColourBrush(SolidColorBrush brush)
        {
            // Stores the colour in its string form, the same form load() uses for the first-run
            // default; save() also rewrites the current tile layout.
            CONFIG_DATA.accentColour = brush.Color.ToString();
            save();
        }

    }
}
