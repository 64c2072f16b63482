/*
 * Settings record marked for data-contract serialization, holding the user's app and tile lists,
 * an accent colour string, a launch count and whether the app has been rated.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Threading;
using WinPhone8.Data;
using System.Runtime.Serialization;

namespace WinPhone8.Data{
	[DataContract]
	public class ConfigData{
		
		[DataMember]
		public List<AppData> appList;
		
		[DataMember]
		public List<TileData> tileList;
		
		[DataMember]
		public string accentColour;
		
		[DataMember]
		public int appOpenCount = 0;
		
		[DataMember]
		public bool userHasRatedApp = false;
		
		public ConfigData(){
			
			appList = new List<AppData>();
			tileList = new List<TileData>();
			
			// Default accent in the #AARRGGBB form that ColourUtil.hexStringToColor reads.
			accentColour = "#FF1BA1E2";
		}
	}
}
