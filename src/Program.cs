using System;
using System.Windows.Forms;

namespace ダメージ計算機改二
{
    class Program
    {


        [STAThread]
        static void Main(string[] args)
        {
            KCDatabase kcdb = new KCDatabase();
            new DeckBuilder().ShowDialog();
        }






    }



}
