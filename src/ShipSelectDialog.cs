/*
 * Lists the ships of one type with their banner images, downloading any banner not yet saved
 * locally. The text box rebuilds the list from names or pron fields containing its text. Clicking
 * a ship passes its name to the callback and closes. The dialog keeps its own parsed KCDatabase
 * for all of these steps.
 */
using System;
using System.Drawing;
using System.Linq;

using System.Windows.Forms;

namespace ダメージ計算機改二
{
    public class ShipSelectDialog : Form
    {
        private System.Windows.Forms.ImageList ImageList = new ImageList();
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.TextBox textBox1;
        private System.ComponentModel.IContainer components = null;

        string type = "";

        Action<string> callBack;

        /// <summary>
        /// Built when the dialog is created, so both data files are parsed once per dialog.
        /// </summary>
        KCDatabase kcdb = new KCDatabase();

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            string shipname = listView1.SelectedItems[0].Text;

            callBack(shipname);
            Close();

        }

        public ShipSelectDialog(string type,Action<string> a)
        {
            
            InitializeComponent();
            this.callBack = a;
            this.type = type;
        }



        private void ShipSelectDialog_Load(object sender, EventArgs e)
        {
            ImageList.ImageSize = new System.Drawing.Size(160, 40);
            this.listView1.LargeImageList = ImageList;
            // Selects ids by exact type text. Each id's name is then looked up again by id, and
            // the first match is used.
            var idmem = from d in kcdb.ships where d.type == type select d.id;
            foreach (string id in idmem)
            {
                string name = kcdb.ships.Where(x => x.id == id).Select(x => x.name).ToArray()[0];
                // This check and the five below skip a ship whose name equals a fixed placeholder
                // or contains any of the listed markers. textBox1_TextChanged repeats the same
                // list.
                if (name == "なし") continue;
                if (name.ToUpper().IndexOf("XMAS") != -1) continue;
                if (name.ToUpper().IndexOf("年末") != -1) continue;
                if (name.ToUpper().IndexOf("正月") != -1) continue;
                if (name.IndexOf("Valentine") != -1) continue;
                if (name.IndexOf("梅雨") != -1) continue;

                System.Console.WriteLine(id);
                // The banner is cached in the working directory as `<id>.jpg`, the same file
                // DeckBuilder loads. An existing file is never downloaded again.
                if (!System.IO.File.Exists(id + ".jpg"))
                {
                    using (var wc = new System.Net.WebClient())
                        wc.DownloadFile("http://kancolle-calc.net/img/banner/" + id + ".jpg", id + ".jpg");
                }
                using (var image = Image.FromFile(id + ".jpg"))
                    ImageList.Images.Add(id, new Bitmap(image));

                listView1.Items.Add(name, id);
                // Pumping messages lets the list draw entries as each banner arrives instead of
                // only when loading ends.
                Application.DoEvents();
                Invalidate();
                
            }

        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            // The list is rebuilt on every keystroke. The banners loaded at startup stay in the
            // image list under their ids, so nothing is downloaded here.
            listView1.Items.Clear();
            // An empty text matches every ship of the type, because IndexOf("") returns 0.
            var idmem = from d in kcdb.ships where d.type == type where d.name.IndexOf(textBox1.Text) != -1 || d.pron.IndexOf(textBox1.Text) != -1 select d.id;
            foreach (string id in idmem)
            {
                string name = kcdb.ships.Where(x => x.type == type).Where(x => x.id == id).Select(x => x.name).ToArray()[0];
                if ( name == "なし") continue;
                if (name.ToUpper().IndexOf("XMAS") != -1) continue;
                if (name.ToUpper().IndexOf("年末") != -1) continue;
                if (name.ToUpper().IndexOf("正月") != -1) continue;
                if (name.IndexOf("Valentine") != -1) continue;
                if (name.IndexOf("梅雨") != -1) continue;
                listView1.Items.Add(name, id);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing) ImageList.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listView1 = new System.Windows.Forms.ListView();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView1.Location = new System.Drawing.Point(1, 24);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(481, 303);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox1.Location = new System.Drawing.Point(1, 1);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(481, 19);
            this.textBox1.TabIndex = 1;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // ShipSelectDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(483, 331);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.listView1);
            this.Name = "ShipSelectDialog";
            this.Text = "ShipSelectDialogs";
            this.Load += new System.EventHandler(this.ShipSelectDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
