/*
 * A data-contract record of one pinned tile: its app, grid row and column, and size code (1 to 3).
 * A row or column of -1 means no position has been assigned.
 */
using System.Runtime.Serialization;


namespace WinPhone8.Data
{
	[DataContract]
	public class TileData
	{
		public static int SMALL_TILE = 1;
		public static int MEDIUM_TILE = 2;
		public static int LARGE_TILE = 3;



		[DataMember]
		public AppData appData;
		[DataMember]
		public int row;
		[DataMember]
		public int col;
		[DataMember]
		public int size;

		public TileData(){
			initDefaultValues();
		}

		public TileData(AppData appData, int row, int col, int size){
			this.appData = appData;
			this.row = row;
			this.col = col;
			this.size = size;
		}

		/// <summary>
		/// DataContractSerializer does not run constructors, so defaults are set here, and stored
		/// data that lacks a member keeps -1 or MEDIUM_TILE.
		/// </summary>
		[OnDeserializing]
		public void OnDeserializing(StreamingContext context){
			initDefaultValues();
		}

		void initDefaultValues(){
			appData = null;
			row = -1;
			col = -1;
			size = MEDIUM_TILE;
		}
		
	}
}
