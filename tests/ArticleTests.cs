/*
 * xUnit tests that call the BLL classes MainForm uses, plus MainForm.Enlarge, against a live
 * database. Each test shares its own articles through UpdateShare with titles made distinct by a
 * random suffix, then reads them back through the list and detail methods and checks order, text
 * and picture slots. The pictures are random-noise PNG files in the temp folder whose widths show
 * which file ended up in which slot.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BLL;
using MainProgram;
using Xunit;

// 各项功能的测试, 经由主界面所用的BLL/DAL类, 连接stubs/中的SQL Server替身
public class ArticleTests
{
    /// <summary>
    /// Same names in the same order as MainForm, so position plus 1 is the kind number passed to
    /// ShowListBoxSearch.LB.
    /// </summary>
    static readonly string[] Kinds = { "真空淬火", "油水淬火", "其他淬火", "回火", "其他" };

    /// <summary>
    /// Eight hex characters of a new GUID, appended to titles so runs and tests sharing one
    /// database get different titles.
    /// </summary>
    static string Id()
    {
        return Guid.NewGuid().ToString("N").Substring(0, 8);
    }

    /// <summary>
    /// Pixels come from a generator seeded by the width, so PNG compression can't shrink the file
    /// much, and the width alone tells which file was read back.
    /// </summary>
    static string Picture(int width)      //宽度不同的图片文件, 宽的超过8000字节
    {
        Bitmap bmp = new Bitmap(width, 40);
        Random random = new Random(width);
        for (int x = 0; x < width; x++)
            for (int y = 0; y < 40; y++) bmp.SetPixel(x, y, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
        string path = Path.Combine(Path.GetTempPath(), Id() + ".png");
        bmp.Save(path, ImageFormat.Png);
        return path;
    }

    /// <summary>
    /// Pads the pictures to the five slots UpdateShare takes, using empty strings for the rest;
    /// more than five would make CopyTo throw. Content and author are built from the title so the
    /// read-back tests can predict them.
    /// </summary>
    static void Share(string title, string kind, params string[] pictures)
    {
        string[] p = { "", "", "", "", "" };
        pictures.CopyTo(p, 0);
        ShareButtonCS.UpdateShare(title, "内容:" + title + "\r\n第二行", "作者" + title, kind, p[0], p[1], p[2], p[3], p[4]);
    }

    [Fact]
    public void LatestListsThe27NewestFirst()
    {
        string id = Id();
        for (int i = 0; i < 28; i++) Share("最新" + i + id, "其他");
        ListBox lb = new ShowListBox().LB(new ListBox());
        Assert.Equal(27, lb.Items.Count);
        Assert.Equal("最新27" + id, lb.Items[0]);
        Assert.Equal("最新1" + id, lb.Items[26]);
    }

    [Fact]
    public void ReadLatestArticleShowsItsTextAndPictures()
    {
        string title = "淬火工艺" + Id();
        Share(title, "回火", Picture(120), Picture(30));
        ShowListBox show = new ShowListBox();
        Assert.Equal("作者" + title, show.Label2Str(title));
        // Only requires the time text to start with the current four-digit year, so the exact time
        // format isn't checked.
        Assert.StartsWith(DateTime.Now.ToString("yyyy"), show.Label9Str(title));
        Assert.Equal(title, show.Label4Str(title));
        Assert.Equal("内容:" + title + "\r\n第二行", show.TBStr(title));
        Assert.Equal(120, show.PB(new PictureBox(), title, 1).Image.Width);
        Assert.Equal(30, show.PB(new PictureBox(), title, 2).Image.Width);
        // The box starts visible and must come back hidden for the empty third slot, so PB has to
        // set Visible both ways.
        Assert.False(show.PB(new PictureBox { Visible = true }, title, 3).Visible);
    }

    [Fact]
    public void BrowseByKindListsThatKindNewestFirst()
    {
        string id = Id();
        // Kinds 1 to 5 each get one article; the later extra article of kind 5 must top list 5 and
        // appear in none of lists 1 to 4.
        for (int k = 1; k <= 5; k++) Share("分类" + k + id, Kinds[k - 1]);
        Share("分类新" + id, Kinds[4]);
        ShowListBoxSearch search = new ShowListBoxSearch();
        for (int k = 1; k <= 4; k++)
        {
            ListBox lb = search.LB(new ListBox(), k);
            Assert.Equal("分类" + k + id, lb.Items[0]);
            Assert.DoesNotContain("分类新" + id, lb.Items.Cast<object>());
        }
        ListBox other = search.LB(new ListBox(), 5);
        Assert.Equal(new object[] { "分类新" + id, "分类5" + id }, new[] { other.Items[0], other.Items[1] });
    }

    [Fact]
    public void SearchListsEveryTitleContainingThePartNewestFirst()
    {
        string id = Id();
        Share("甲" + id + "真空淬火", "真空淬火");
        Share("乙" + id + "回火", "回火");
        Share("丙" + id + "真空淬火要点", "真空淬火");
        // The search text spans the random id and 真空, so the 回火 article is left out and only the
        // two matching titles return, newest first.
        ListBox lb = new ShowListBoxSearch().LB(new ListBox(), id + "真空");
        Assert.Equal(new object[] { "丙" + id + "真空淬火要点", "甲" + id + "真空淬火" }, lb.Items.Cast<object>().ToArray());
    }

    [Fact]
    public void ReadSearchedArticleShowsItsTextAndPictures()
    {
        string title = "油冷" + Id();
        Share(title, "油水淬火", Picture(50));
        ShowListBoxSearch show = new ShowListBoxSearch();
        Assert.Equal("作者" + title, show.Label2Str(title));
        Assert.Equal(title, show.Label4Str(title));
        Assert.Equal("内容:" + title + "\r\n第二行", show.TBStr(title));
        Assert.Equal(50, show.PB(new PictureBox(), title, 1).Image.Width);
        Assert.False(show.PB(new PictureBox { Visible = true }, title, 2).Visible);
    }

    [Fact]
    public void ShareStoresUpToFivePicturesInOrderAndRefusesATakenTitle()
    {
        int[] widths = { 200, 20, 30, 40, 50 };
        string[] files = Array.ConvertAll(widths, Picture);
        // n runs from 0 to 5: each round shares the first n files, then expects slots 1 to n
        // visible with widths 200, 20, 30, 40, 50 in order and the remaining slots hidden.
        for (int n = 0; n <= 5; n++)
        {
            string title = "分享" + n + Id();
            Assert.True(new ShareButtonCS().CKTitle(title));
            Share(title, "其他淬火", files.Take(n).ToArray());
            Assert.False(new ShareButtonCS().CKTitle(title));
            for (int i = 1; i <= 5; i++)
            {
                PictureBox pb = new ShowListBox().PB(new PictureBox(), title, i);
                Assert.Equal(i <= n, pb.Visible);
                if (i <= n) Assert.Equal(widths[i - 1], pb.Image.Width);
            }
            // The title holds a random id, so exactly one hit shows the article was stored once.
            Assert.Single(new ShowListBoxSearch().LB(new ListBox(), title).Items);
        }
        string gaps = "空位" + Id();      //前面的图片路径留空, 后面的填上
        Share(gaps, "其他淬火", "", files[1], "", files[3]);
        // Expected width per slot, with 0 for a hidden slot: only slots 2 and 4 hold files, widths
        // 20 and 40.
        int[] shown = { 0, 20, 0, 40, 0 };
        for (int i = 1; i <= 5; i++)
        {
            PictureBox pb = new ShowListBox().PB(new PictureBox(), gaps, i);
            Assert.Equal(shown[i - 1], pb.Visible ? pb.Image.Width : 0);
        }
    }

    [Fact]
    public void EnlargedPictureSwapsAndClosesWithItsButton()
    {
        // A 300x200 image fits any working area at least that large, so the scale factor stays 1
        // and the client size equals the image size.
        picformgb gb = MainForm.Enlarge(new PictureBox { Image = new Bitmap(300, 200) });
        Assert.True(gb.PicMax.Visible);
        Assert.Equal(new Size(300, 200), gb.PicMax.ClientSize);
        Assert.Same(gb.PicMax, gb.pbgb.Parent);
        Assert.Same(gb.PicMax, gb.pb1.Parent);
        // Resources builds a new Bitmap on each read, so images are compared by their top-left
        // pixel instead of by reference.
        Assert.Equal(MainProgram.Properties.Resources.关闭按键1.GetPixel(0, 0), ((Bitmap)gb.pbgb.Image).GetPixel(0, 0));
        Raise(gb.pbgb, "OnMouseEnter");
        Assert.Equal(MainProgram.Properties.Resources.关闭按键2.GetPixel(0, 0), ((Bitmap)gb.pbgb.Image).GetPixel(0, 0));
        Raise(gb.pbgb, "OnMouseLeave");
        Assert.Equal(MainProgram.Properties.Resources.关闭按键1.GetPixel(0, 0), ((Bitmap)gb.pbgb.Image).GetPixel(0, 0));
        Raise(gb.pbgb, "OnClick");
        Assert.True(gb.PicMax.IsDisposed);
    }

    /// <summary>
    /// Calls a protected Control On... method through reflection to raise the event as if the mouse
    /// or a click had done it, with no message loop needed.
    /// </summary>
    static void Raise(Control c, string method)
    {
        typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty });
    }
}
