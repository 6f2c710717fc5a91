/*
 * Lists each distinct ship type string. Choosing a type opens ShipSelectDialog for it and forwards
 * the ship name it returns, or "" if none was picked, to this dialog's callback, then closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ダメージ計算機改二
{
    public class ShipTypeSelectDialog : Form
    {
        private Action<string> nameCallBack;
        private System.Windows.Forms.ListBox listBox1;
        KCDatabase kcdb = new KCDatabase();
        private System.ComponentModel.IContainer components = null;
        public ShipTypeSelectDialog(Action<string> nameCallBack)
        {
            this.nameCallBack = nameCallBack;

            InitializeComponent();
            // The selection handler is attached here, after InitializeComponent, not in the
            // designer code.
            listBox1.SelectedIndexChanged += ListBox1_SelectedIndexChanged;
        }

        private void ListBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = "";
            using (var dialog = new ShipSelectDialog((string)listBox1.SelectedItem, (s) => { name = s; })) dialog.ShowDialog();
            nameCallBack(name);
            this.Close();
        }

        private void ShipTypeSelectDialog_Load(object sender, EventArgs e)
        {
            // The HashSet reduces the type strings of all ships to one entry per distinct type.
            string[] all = kcdb.ships.Select(x => x.type).ToArray();

            listBox1.Items.AddRange(new HashSet<string>(all).ToArray());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.ItemHeight = 12;
            this.listBox1.Location = new System.Drawing.Point(12, 12);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(294, 208);
            this.listBox1.TabIndex = 0;
            // 
            // ShipTypeSelectDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(318, 226);
            this.Controls.Add(this.listBox1);
            this.Name = "ShipTypeSelectDialog";
            this.Text = "ShipSelectDialog";
            this.Load += new System.EventHandler(this.ShipTypeSelectDialog_Load);
            this.ResumeLayout(false);
        }
    }
}
