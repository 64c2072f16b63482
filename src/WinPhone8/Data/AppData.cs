/*
 * Describes one app entry as a data contract: its id, image file name, title and which tile sizes
 * it supports. Both constructors and deserialization start from the same size defaults, which
 * enable small and medium tiles and disable large ones. The static strings are the ids for
 * built-in and store apps that entries are created with.
 */
using System;
using ElleVan;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.Serialization;

namespace WinPhone8.Data
{
    [DataContract]
    public class AppData
    {
        public static String SETTINGS_APP_ID = "1";
        public static String MSG_APP_ID = "2";
        public static String EMAIL_APP_ID = "3";
        public static String IE_APP_ID = "4";
        public static String MKTPLACE_APP_ID = "5";
        public static String PHONE_APP_ID = "6";
        public static String XBOX_APP_ID = "7";
        public static String PEOPLE_APP_ID = "8";
        public static String PERSON_APP_ID = "9";
        public static String CALENDAR_APP_ID = "10";

        public static String APPBUILDER_APP_ID = "YOUR_APPBUILDER_STORE_APP_ID";
        public static String CLEARER_APP_ID = "YOUR_CLEARER_STORE_APP_ID";
        public static String GAMEWATCH_APP_ID = "YOUR_GAMEWATCH_STORE_APP_ID";
        public static String SWIFT_BROWSER_APP_ID = "YOUR_SWIFT_BROWSER_STORE_APP_ID";
        public static String SKINERY_APP_ID = "YOUR_SKINERY_STORE_APP_ID";
        public static String LUMIA_QUOTES_APP_ID = "YOUR_LUMIA_QUOTES_STORE_APP_ID";
        
        [DataMember]
        public String id;
        [DataMember]
        public String imgFilename;
        [DataMember]
        public String title;
        [DataMember]
        public bool supportSmallTile;
        [DataMember]
        public bool supportMediumTile;
        [DataMember]
        public bool supportLargeTile;

     

        /// <summary>
        /// The parameterless constructor gives null text fields and the default tile-size flags.
        /// </summary>
        public AppData()
        {
            initDefaultValues();
        }

        /// <summary>
        /// Repeats the default size flags instead of calling initDefaultValues, so both
        /// constructors end with small and medium enabled and large disabled.
        /// </summary>
        public AppData(String id, String imgFilename, String title)
        {
            this.id = id;
            this.imgFilename = imgFilename;
            this.title = title;

            this.supportSmallTile = true;
            this.supportMediumTile = true;
            this.supportLargeTile = false;
        }

        /// <summary>
        /// DataContractSerializer does not run constructors, and this callback runs before members
        /// are read, so any member absent from the stored data keeps its default value.
        /// </summary>
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            initDefaultValues();
        }

        private void initDefaultValues()
        {
            id = null;
            imgFilename = null;
            title = null;
            this.supportSmallTile = true;
            this.supportMediumTile = true;
            this.supportLargeTile = false;
        }

    }
}
