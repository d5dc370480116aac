/*
 * Builds a borderless, centered popup form with a close button: pbclose styles both and wires the
 * button, whose hover swaps its two images and whose click empties and closes the form.
 */
using System;
using BLL;
using DAL;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace MainProgram
{
    class picformgb
    {
        public PictureBox pbgb = new PictureBox();//定义__窗体关闭按钮picture
        public Frm1 PicMax = new Frm1();//生成大窗体
        public PictureBox pb1 = new PictureBox();//克隆主界面中图片Picturebox

        private void pbgb_Click(object sender, EventArgs e)//关闭按钮事件
        {
            // Emptying the form first detaches pbgb and pb1, so closing it does not dispose them
            // as its children.
            PicMax.Controls.Clear();
            PicMax.Close();
        }

        private void pbgb_MouseEnter(object sender, EventArgs e)
        {
            pbgb.Image = MainProgram.Properties.Resources.关闭按键2;
        }

        private void pbgb_MouseLeave(object sender, EventArgs e)
        {
            pbgb.Image = MainProgram.Properties.Resources.关闭按键1;
        }

        public void pbclose()//生成关闭按钮
        {
            pb1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            pb1.SizeMode = PictureBoxSizeMode.StretchImage;
            pbgb.Click += new System.EventHandler(pbgb_Click);
            pbgb.MouseEnter += new System.EventHandler(this.pbgb_MouseEnter);
            pbgb.MouseLeave+= new System.EventHandler(this.pbgb_MouseLeave);

            // Sets the idle image, the one MouseLeave restores, so the button shows before any
            // hover.
            pbgb.Image = MainProgram.Properties.Resources.关闭按键1;

            // With the transparency key equal to the back colour, every silver pixel, bare
            // background included, shows through.
            PicMax.TransparencyKey = Color.Silver;
            PicMax.BackColor = Color.Silver;
            PicMax.StartPosition = FormStartPosition.CenterScreen;
            PicMax.BackgroundImageLayout = ImageLayout.None;
            PicMax.FormBorderStyle = FormBorderStyle.None;
        }

    }
}
