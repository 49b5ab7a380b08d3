/*
 * Exposes a single static, writable list of eleven item-condition strings, running from New
 * through the used and collectible grades to Refurbished and Club.
 */
using System.Collections.Generic;
using SolveTro;
using WPFClasses;
using DTOSys;
using System.Windows.Controls;
namespace LandaRex
{
    static public class Amazon
    {
        /// <summary>
        /// This is a public, non-read-only field, so a change any caller makes to it is seen
        /// everywhere for the rest of the process.
        /// </summary>
        public static List<string> Conditions = new List<string>() {
                    "New"
                , "UsedLikeNew"
                , "UsedVeryGood"
                , "UsedGood"
                , "UsedAcceptable"
                , "CollectibleLikeNew"
                , "CollectibleVeryGood"
                , "CollectibleGood"
                , "CollectibleAcceptable"
                , "Refurbished"
                , "Club" 
            };

     }
}
