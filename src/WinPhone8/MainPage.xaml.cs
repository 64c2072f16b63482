/*
 * The main page publishes itself in the static self, through which tiles reach tilePanel, and runs
 * Common.load when it is constructed. Tiles queued by addTileToPin are pinned each time the page
 * is navigated to.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using ElleVan;
using WinPhone8.AppTile;
using WinPhone8.Data;

namespace WinPhone8
{
	public partial class MainPage : PhoneApplicationPage
	{
		public static MainPage self;


		/// <summary>
		/// Tiles wait here until the next navigation to the page, and the list is cleared once they
		/// have been pinned.
		/// </summary>
		List<TileData> tileToPinList = new List<TileData>();


		/// <summary>
		/// Constructor.
		/// </summary>
		public MainPage()
		{
			this.InitializeComponent();

			MainPage.self = this;

			init();
		}

		public void init(){
			Common.load();
		}

		protected override void OnNavigatedTo(NavigationEventArgs e){
			base.OnNavigatedTo(e);

			MainPage.self = this; // Just in case if it got destroyed.

			doTileToPinList();
		}

		public void addTileToPin(TileData tile){
			tileToPinList.Add(tile);
		}

		void doTileToPinList(){
			foreach(TileData tileData in tileToPinList){
				// Only when both row and col are set is the tile pinned at that cell; otherwise
				// the panel chooses the place.
				if(tileData.row != -1 && tileData.col != -1){
					tilePanel.pinTile(Common.createAppTile(tileData), tileData.row, tileData.col, false);
				}
				else{
					tilePanel.pinTile(Common.createAppTile(tileData));
				}
			}
			// The layout is updated once after all pins, and then the configured hex accent colour
			// is applied.
			tilePanel.updateTileLayout();


			tilePanel.setAccentColourBrush(new SolidColorBrush(ColourUtil.hexStringToColor(Common.CONFIG_DATA.accentColour)));


			tileToPinList.Clear();
		}

		
		
		
		
	}
}
