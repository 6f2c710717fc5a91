/*
 * Loads item and ship records from two local text files. If either file is missing, both are
 * downloaded first. A hand-written character scanner splits each file into records and fields, and
 * reflection writes each field into the same-named property of item or ship. Every instance reads
 * and parses the files on its own, and the dialogs and rows each create fresh ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ダメージ計算機改二
{
    class KCDatabase
    {
        public item[] items;
        public ship[] ships;
        public KCDatabase()
        {
            // These file names match the ones Updater writes.
            string itempath = "itemdata.js", shippath = "shipdata.js";
            if (!File.Exists(shippath)||!File.Exists(itempath))
            {
                new Updater().DownloadData();
            }
            DeSerializeJson(LoadFile(itempath), "items");
            DeSerializeJson(LoadFile(shippath), "ships");
        }
        public string LoadFile(string path)
        {
            // The file is read whole with StreamReader's default encoding, and the reader is
            // disposed before returning.
            var sr = new StreamReader(path);
            var text =  sr.ReadToEnd();
            sr.Dispose();
            return text;
        
        }

        /// <summary>
        /// Prints each public property of the first ship with this name as "name=value" to the
        /// console. If no ship matches, indexing the empty array throws.
        /// </summary>
        public void ViewShipData(string name)
        {
            var shipdata = ships.Where(x => x.name == name).ToArray()[0];
            foreach (PropertyInfo prop in shipdata.GetType().GetProperties())
            {

                string output=prop.Name + "=" + prop.GetValue(shipdata);
                Console.WriteLine(output);
            }
        }

        public void ViewItemData(string name)
        {
            var itemdata = items.Where(x => x.name == name).ToArray()[0];
            foreach (PropertyInfo prop in itemdata.GetType().GetProperties())
            {
                string output = prop.Name + "=" + prop.GetValue(itemdata);
                Console.WriteLine(output);
            }
        }

        /// <summary>
        /// Fills items or ships from raw file text. Any other type value leaves both arrays
        /// unchanged. The scanner does not treat quotes specially: braces mark records, commas
        /// outside square brackets mark fields, and the first colon splits key from value.
        /// </summary>
        private void DeSerializeJson(string str, string type)
        {
            if (type == "items")
            {
                var isDic = false;
                var dic = new List<string>();
                var sb = "";
                // A record collects the characters from a '{' up to the next '}'. The '{' is kept
                // and the '}' is not, so "{a:1}" yields "{a:1". Each '}' adds one record, so the
                // array length below is the number of closing braces.
                foreach (char c in str)
                {
                    if (c == '{')
                    {
                        sb = "";
                        isDic = true;
                    }
                    if (c == '}')
                    {
                        isDic = false;
                        dic.Add(sb);

                    }
                    if (isDic)
                    {
                        sb += c;
                    }

                }


                items = new item[dic.Count];


                isDic = true;
                int index = -1;
                foreach (string d in dic)
                {
                    index++;
                    var data = new List<string>();
                    sb = "";
                    // Here isDic is reused to mean "outside brackets". Each character is appended
                    // before the comma test, so every chunk but the last ends with its separating
                    // comma. For example, "{a:1,b:[2,3]," splits into "{a:1," and "b:[2,3],",
                    // because the comma inside the brackets does not split.
                    foreach (char c in d)
                    {

                        if (c == '[') isDic = false;
                        if (c == ']') isDic = true;
                        sb += c;
                        if (isDic)
                        {
                            if (c == ',')
                            {

                                data.Add(sb);
                                sb = "";
                            }
                        }

                    }
                    data.Add(sb);
                    items[index] = new item();
                    foreach (var da in data)
                    {


                        // The first and last characters of the key are dropped, and one more
                        // leading character is dropped if a quote remains. For the chunk {"id":1,
                        // the key goes "{\"id\"" → "\"id\"" → "\"id" → "id". For a later chunk
                        // "name":"x", it goes "\"name\"" → "name\"" → "name".
                        string name = da.Split(':')[0].Remove(0, 1);
                        name = name.Remove(name.Length - 1);
                        if (name.IndexOf("\"") != -1) name = name.Remove(0, 1);
                        // The last character of the value is dropped, which for most chunks is the
                        // trailing comma. For example, "1," becomes "1".
                        string value = da.Split(':')[1];
                        value = value.Remove(value.Length - 1);

                        var p = items[index].GetType().GetProperties();

                        for (int i = 0; i < p.Length; i++)
                        {
                            if (p[i].Name == name)
                            {
                                // For a bracketed value, a leading quote and the '[' are dropped,
                                // then the ']' if present. For example, "[1,2,3,4]" becomes
                                // "1,2,3,4".
                                if (value.IndexOf('[') != -1)
                                {
                                    if (value.IndexOf("\"") != -1) value = value.Remove(0, 1);
                                    value = value.Remove(0, 1);
                                    if (value.IndexOf(']') != -1)
                                    {
                                        value = value.Remove(value.Length - 1, 1);
                                    }
                                    if (value == "") p[i].SetValue(items[index], new int[0]);
                                    else
                                    {
                                        // Only the type key is parsed into an int array. Any other
                                        // bracketed value is stored as its inner text, which suits
                                        // a string property such as dismantle.
                                        if (name == "type")
                                            p[i].SetValue(items[index], value.Split(',').Select(x => int.Parse(x)).ToArray());
                                        else
                                            p[i].SetValue(items[index], value);
                                    }
                                }
                                else
                                {

                                    
                                    // An int property is parsed directly. A string property has
                                    // its first and last characters dropped, which removes the
                                    // surrounding quotes: "\"abc\"" becomes "abc".
                                    if (p[i].PropertyType == typeof(int)) p[i].SetValue(items[index], int.Parse(value));
                                    if (p[i].PropertyType == typeof(string))
                                    {
                                        value = value.Remove(0, 1);
                                        value = value.Remove(value.Length - 1, 1);
                                        p[i].SetValue(items[index], value);
                                    }
                                        
                                }
                            }
                        }


                    }
                }
            }
            // Ship records are split exactly as item records. They differ in that every bracketed
            // value becomes an int?[] array, and there is no quote stripping before the '['.
            if (type == "ships")
            {
                var isDic = false;
                var dic = new List<string>();
                var sb = "";
                foreach (char c in str)
                {
                    if (c == '{')
                    {
                        sb = "";
                        isDic = true;
                    }
                    if (c == '}')
                    {
                        isDic = false;
                        dic.Add(sb);

                    }
                    if (isDic)
                    {
                        sb += c;
                    }

                }


                ships = new ship[dic.Count];


                isDic = true;
                int index = -1;
                foreach (string d in dic)
                {
                    index++;
                    var data = new List<string>();
                    sb = "";
                    foreach (char c in d)
                    {

                        if (c == '[') isDic = false;
                        if (c == ']') isDic = true;
                        sb += c;
                        if (isDic)
                        {
                            if (c == ',')
                            {

                                data.Add(sb);
                                sb = "";
                            }
                        }

                    }
                    data.Add(sb);
                    ships[index] = new ship();
                    foreach (var da in data)
                    {


                        string name = da.Split(':')[0].Remove(0, 1);
                        name = name.Remove(name.Length - 1);
                        if (name.IndexOf('"') != -1) name = name.Remove(0, 1);
                        string value = da.Split(':')[1];
                        value = value.Remove(value.Length - 1);

                        var p = ships[index].GetType().GetProperties();

                        for (int i = 0; i < p.Length; i++)
                        {
                            if (p[i].Name == name)
                            {
                                if (value.IndexOf('[') != -1)
                                {
                                    value = value.Remove(0, 1);
                                    if (value.IndexOf(']') != -1)
                                    {
                                        value = value.Remove(value.Length - 1, 1);
                                    }
                                    if (value == "") p[i].SetValue(ships[index], new int?[0]);
                                    else p[i].SetValue(ships[index], value.Split(',').Select(x => (int?)int.Parse(x)).ToArray());

                                }
                                // There is no else here, but an int?[] property is neither int nor
                                // string, so a bracketed value skips both checks after it has been
                                // set.
                                if (p[i].PropertyType == typeof(int)) p[i].SetValue(ships[index], int.Parse(value));
                                if (p[i].PropertyType == typeof(string))
                                {
                                    value = value.Remove(0, 1);
                                    value = value.Remove(value.Length - 1, 1);
                                    p[i].SetValue(ships[index], value);
                                }
                            }
                        }


                    }
                }
            }
        }

    }

    /// <summary>
    /// Property names must equal the keys in the data file exactly, including case, because
    /// reflection matches them by name. Keys with no matching property are ignored, and missing
    /// keys leave default values.
    /// </summary>
    public class item
    {
        public int id { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Element 3 is the category used for item grouping and icon file names, so it must be
        /// present for every item those dialogs touch.
        /// </summary>
        public int[] type { get; set; }
        public int armor { get; set; }
        public int fire { get; set; }
        public int torpedo { get; set; }
        public int bomb { get; set; }
        public int aac { get; set; }
        public int ass { get; set; }
        public int hit { get; set; }
        public int evasion { get; set; }
        public int seek { get; set; }
        public int range { get; set; }
        public int rarity { get; set; }
        public string dismantle { get; set; }
    }

    public class ship
    {
        /// <summary>
        /// The id is kept as text and used as the banner file name and as the image-list key.
        /// </summary>
        public string id { get; set; }
        public string no { get; set; }
        public string name { get; set; }
        public string pron { get; set; }
        /// <summary>
        /// The type text is what ShipTypeSelectDialog lists and ShipSelectDialog filters on.
        /// </summary>
        public string type { get; set; }
        public string next { get; set; }
        public int nextlv { get; set; }
        public int hp { get; set; }
        public int max_hp { get; set; }
        public int armor { get; set; }
        public int fire { get; set; }
        public int torpedo { get; set; }
        public int aac { get; set; }
        public int ass { get; set; }
        public int evasion { get; set; }
        public int seek { get; set; }
        public int luck { get; set; }
        public int max_armor { get; set; }
        public int max_fire { get; set; }
        public int max_torpedo { get; set; }
        public int max_aac { get; set; }
        public int max_ass { get; set; }
        public int max_evasion { get; set; }
        public int max_seek { get; set; }
        public int max_luck { get; set; }
        public int speed { get; set; }
        public int range { get; set; }
        /// <summary>
        /// The slot count sets how many equipment boxes DeckBuilder creates for the ship.
        /// </summary>
        public int slot { get; set; }
        public int fuel { get; set; }
        public int bullet { get; set; }
        public int?[] carry { get; set; }
        public int?[] equip { get; set; }
    }
}
