/*
 * Downloads the item and ship data files into the working directory under the names KCDatabase
 * reads, replacing any existing copies.
 */
namespace ダメージ計算機改二
{
    class Updater
    {
        string ItemDataURL = "http://kancolle-calc.net/data/itemdata.js";
        string ShipDataURL = "http://kancolle-calc.net/data/shipdata.js";
        public void DownloadData()
        {
            using (var wc = new System.Net.WebClient())
            {
                wc.DownloadFile(ItemDataURL, "itemdata.js");
                wc.DownloadFile(ShipDataURL, "shipdata.js");
            }
        }
    }
}
