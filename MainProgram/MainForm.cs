/*
 * Builds a three-tab window entirely in code: a latest-articles list, kind buttons plus a title
 * search, and a form for sharing a new article with up to five pictures. The lists are filled by
 * the BLL classes ShowListBox and ShowListBoxSearch, and selecting a title asks the same class for
 * the author, title, text and the five picture boxes, all looked up by title. Sharing first checks
 * the title with ShareButtonCS.CKTitle, then calls UpdateShare, clears the picture slots and
 * reloads the latest list. The paths array carries the chosen picture files from the add button to
 * the share button. Clicking a shown picture opens Enlarge, which sizes a picformgb window to the
 * image within the screen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BLL;

namespace MainProgram
{
    public class MainForm : Form    //主界面: 最新文章、分类与搜索、分享文章三页
    {
        private ListBox lbNew = new ListBox(), lbSearch = new ListBox();
        private Label lbNewAuthor, lbNewTime, lbNewTitle, lbSearchAuthor, lbSearchTitle, lbPaths;
        private TextBox tbNew, tbSearch, tbKey, tbTitle, tbContent, tbAuthor;
        private PictureBox[] pbNew, pbSearch;
        private ComboBox cbKind = new ComboBox();
        private Button btnAdd;
        /// <summary>
        /// An empty string marks a free slot; btnAdd_Click fills the first free one and
        /// btnShare_Click resets all five.
        /// </summary>
        private string[] paths = { "", "", "", "", "" };     //分享的5个图片路径, 按顺序

        public MainForm()
        {
            Text = "热处理文章分享";
            ClientSize = new Size(900, 540);
            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            TabPage p1 = new TabPage("最新文章"), p2 = new TabPage("分类与搜索"), p3 = new TabPage("分享文章");
            tabs.TabPages.AddRange(new TabPage[] { p1, p2, p3 });
            Controls.Add(tabs);

            Add(p1, lbNew, 10, 10, 250, 480).SelectedIndexChanged += lbNew_SelectedIndexChanged;     //最新文章
            lbNewAuthor = Add(p1, new Label(), 270, 10, 600, 20);
            lbNewTime = Add(p1, new Label(), 270, 35, 600, 20);
            lbNewTitle = Add(p1, new Label(), 270, 60, 600, 20);
            tbNew = Add(p1, new TextBox(), 270, 85, 600, 270);
            pbNew = Pictures(p1, tbNew);

            string[] kinds = { "真空淬火", "油水淬火", "其他淬火", "回火", "其他" };      //分类与搜索
            for (int i = 0; i < kinds.Length; i++)
            {
                // A for loop has one i for all iterations, so capturing i directly would make
                // every button pass 6 (i is 5 after the loop); kinds are numbered from 1, so 真空淬火
                // is 1 and 其他 is 5.
                int k = i + 1;
                Button btnKind = Add(p2, new Button(), 10 + i * 90, 10, 85, 26);
                btnKind.Text = kinds[i];
                btnKind.Click += (s, e) => new ShowListBoxSearch().LB(lbSearch, k);
            }
            tbKey = Add(p2, new TextBox(), 470, 12, 200, 24);
            Button btnSearch = Add(p2, new Button(), 680, 10, 80, 26);
            btnSearch.Text = "搜索";
            btnSearch.Click += (s, e) => new ShowListBoxSearch().LB(lbSearch, tbKey.Text);
            Add(p2, lbSearch, 10, 45, 250, 445).SelectedIndexChanged += lbSearch_SelectedIndexChanged;
            lbSearchAuthor = Add(p2, new Label(), 270, 45, 600, 20);
            lbSearchTitle = Add(p2, new Label(), 270, 70, 600, 20);
            tbSearch = Add(p2, new TextBox(), 270, 95, 600, 260);
            pbSearch = Pictures(p2, tbSearch);

            Add(p3, new Label(), 10, 13, 60, 20).Text = "标题";       //分享文章
            tbTitle = Add(p3, new TextBox(), 70, 10, 400, 24);
            Add(p3, new Label(), 10, 43, 60, 20).Text = "作者";
            tbAuthor = Add(p3, new TextBox(), 70, 40, 200, 24);
            Add(p3, new Label(), 290, 43, 60, 20).Text = "类型";
            // DropDownList limits the kind to the five names, and index 0 selects 真空淬火 from the
            // start, so cbKind.Text always holds one of them.
            Add(p3, cbKind, 350, 40, 120, 24).DropDownStyle = ComboBoxStyle.DropDownList;
            cbKind.Items.AddRange(kinds);
            cbKind.SelectedIndex = 0;
            Add(p3, new Label(), 10, 73, 60, 20).Text = "内容";
            tbContent = Add(p3, new TextBox(), 70, 70, 800, 250);
            tbContent.Multiline = true;
            tbContent.ScrollBars = ScrollBars.Vertical;
            btnAdd = Add(p3, new Button(), 70, 330, 100, 26);
            btnAdd.Text = "添加图片";
            btnAdd.Click += btnAdd_Click;
            lbPaths = Add(p3, new Label(), 180, 335, 690, 100);
            Button btnShare = Add(p3, new Button(), 70, 445, 100, 30);
            btnShare.Text = "分享";
            btnShare.Click += btnShare_Click;
        }

        /// <summary>
        /// Places a control at fixed pixel bounds on its parent and returns it with its own type,
        /// so callers can chain property or event setup in one statement.
        /// </summary>
        private static T Add<T>(Control parent, T c, int x, int y, int w, int h) where T : Control
        {
            c.SetBounds(x, y, w, h);
            parent.Controls.Add(c);
            return c;
        }

        private static PictureBox[] Pictures(Control page, TextBox tb)     //只读的内容框和其下的5个图片框, 点击图片放大
        {
            tb.Multiline = true;
            tb.ReadOnly = true;
            tb.ScrollBars = ScrollBars.Vertical;
            PictureBox[] pbs = new PictureBox[5];
            for (int i = 0; i < pbs.Length; i++)
            {
                // Five 112-pixel boxes at a 122-pixel stride, with x at 270, 392, 514, 636 and
                // 758, just below both text boxes, which end at y 355.
                pbs[i] = Add(page, new PictureBox(), 270 + i * 122, 370, 112, 112);
                pbs[i].SizeMode = PictureBoxSizeMode.Zoom;
                // Hidden at first; the tests expect PB to set Visible for each slot, true for a
                // stored picture and false for an empty one.
                pbs[i].Visible = false;
                // The sender is the clicked box, so one handler serves all five slots.
                pbs[i].Click += (s, e) => Enlarge((PictureBox)s);
            }
            return pbs;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Fills the latest list when the form first loads; btnShare_Click repeats this so a
            // new share shows up.
            new ShowListBox().LB(lbNew);
        }

        private void lbNew_SelectedIndexChanged(object sender, EventArgs e)     //显示所选的最新文章
        {
            // SelectedIndexChanged can also fire with no item selected, and ToString on null would
            // throw.
            if (lbNew.SelectedItem == null) return;
            // List items are the titles themselves and every lookup below goes by title, so a
            // title works as the article key.
            string title = lbNew.SelectedItem.ToString();
            ShowListBox show = new ShowListBox();
            lbNewAuthor.Text = "作者: " + show.Label2Str(title);
            lbNewTime.Text = "时间: " + show.Label9Str(title);
            lbNewTitle.Text = "标题: " + show.Label4Str(title);
            tbNew.Text = show.TBStr(title);
            // PB takes slot numbers 1 to 5, one per picture box in order.
            for (int i = 0; i < pbNew.Length; i++) show.PB(pbNew[i], title, i + 1);
        }

        private void lbSearch_SelectedIndexChanged(object sender, EventArgs e)      //显示所选的分类或搜索文章
        {
            if (lbSearch.SelectedItem == null) return;
            string title = lbSearch.SelectedItem.ToString();
            ShowListBoxSearch show = new ShowListBoxSearch();
            lbSearchAuthor.Text = "作者: " + show.Label2Str(title);
            lbSearchTitle.Text = "标题: " + show.Label4Str(title);
            tbSearch.Text = show.TBStr(title);
            for (int i = 0; i < pbSearch.Length; i++) show.PB(pbSearch[i], title, i + 1);
        }

        private void btnAdd_Click(object sender, EventArgs e)      //按顺序添加图片, 最多5张
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "图片|*.jpg;*.jpeg;*.png;*.bmp;*.gif";
            if (ofd.ShowDialog() != DialogResult.OK) return;
            // Index of the first free slot, e.g. with two pictures chosen n is 2 and the label
            // shows 图片3; IndexOf would give -1 with all five filled, but the button is disabled
            // once the fifth is chosen.
            int n = Array.IndexOf(paths, "");
            paths[n] = ofd.FileName;
            lbPaths.Text += "图片" + (n + 1) + ": " + ofd.FileName + "\n";
            // n is 4 for the fifth picture, and 4 < 4 is false, so the button stays disabled until
            // a share resets it.
            btnAdd.Enabled = n < paths.Length - 1;
        }

        private void btnShare_Click(object sender, EventArgs e)        //分享, 标题已存在则不保存
        {
            // CKTitle gives true for a free title; the tests show it turns false once an article
            // with that title is shared.
            if (!new ShareButtonCS().CKTitle(tbTitle.Text))
            {
                MessageBox.Show("标题已存在, 请换一个标题");
                return;
            }
            // Unused slots go in as empty strings, and the five paths keep their slot order.
            ShareButtonCS.UpdateShare(tbTitle.Text, tbContent.Text, tbAuthor.Text, cbKind.Text, paths[0], paths[1], paths[2], paths[3], paths[4]);
            MessageBox.Show("分享成功");
            // Only the picture slots are reset here; the title, author and content boxes keep
            // their text.
            paths = new string[] { "", "", "", "", "" };
            lbPaths.Text = "";
            btnAdd.Enabled = true;
            new ShowListBox().LB(lbNew);
        }

        internal static picformgb Enlarge(PictureBox pb)      //放大图片: 窗体大小随图片, 不超出屏幕
        {
            picformgb gb = new picformgb();
            gb.pbclose();
            gb.pb1.Image = pb.Image;
            Rectangle screen = Screen.PrimaryScreen.WorkingArea;
            // Scale factor capped at 1, and pb.Image must not be null: a 3000x1000 image on a
            // 1920x1040 working area gives min(0.64, 1.04) = 0.64, hence 1920x640, while an image
            // smaller than the screen keeps its size.
            double k = Math.Min(1.0, Math.Min((double)screen.Width / pb.Image.Width, (double)screen.Height / pb.Image.Height));
            gb.pb1.Size = new Size((int)(pb.Image.Width * k), (int)(pb.Image.Height * k));
            // The window's client area equals the scaled image, so pb1 fills it exactly.
            gb.PicMax.ClientSize = gb.pb1.Size;
            gb.pbgb.Size = gb.pbgb.Image.Size;
            // The close image keeps its natural size and sits in the top-right corner of the
            // picture.
            gb.pbgb.Location = new Point(gb.pb1.Width - gb.pbgb.Width, 0);
            // pbgb is added before pb1, so it is first in the z-order and draws on top of the
            // picture.
            gb.PicMax.Controls.Add(gb.pbgb);
            gb.PicMax.Controls.Add(gb.pb1);
            gb.PicMax.Show();
            return gb;
        }
    }
}
