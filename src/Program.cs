/*
 * Loads the data first, downloading it if missing, then shows the fleet editor modally.
 */
using System;
using System.Windows.Forms;

namespace ダメージ計算機改二
{
    class Program
    {


        [STAThread]
        static void Main(string[] args)
        {
            new KCDatabase();
            new DeckBuilder().ShowDialog();
        }






    }



}
