/*
 * Business-layer helpers that turn article rows fetched through ConnectDB into WinForms control
 * contents, and that insert new articles. Both display classes create a new ConnectDB on every
 * call. They refill a ListBox with the WZname column of each returned row, and they read single
 * fields or image blobs from the first row that matches a title. Image bytes go from byteImages
 * into PB, which hides the PictureBox when no image is stored. ShareButtonCS checks whether a
 * title is already used in dbo.wenzhang, and it builds an INSERT whose image columns follow the
 * file paths given.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DAL;
using System.IO;

namespace BLL
{
    /// <summary>
    /// Search-side counterpart of ShowListBox: the list is filtered by kind or by search text, and
    /// the per-title readers repeat ShowListBox's, without the time label.
    /// </summary>
    public class ShowListBoxSearch
    {
        /// <summary>
        /// Maps button choice 1–5 to a kind string. Any other value, such as 0 or 6, falls to
        /// default and keeps the initial 真空淬火, the same as choice 1. The same ListBox instance is
        /// cleared, refilled and returned.
        /// </summary>
        public ListBox LB(ListBox ListBox1,int intBTChoose)    //按搜索类型重新显示LisBox包含项
        {
            string KindStr = "真空淬火";
            switch (intBTChoose)
            {
                case 1:
                    KindStr = "真空淬火";
                    break;
                case 2:
                    KindStr = "油水淬火";
                    break;
                case 3:
                    KindStr = "其他淬火";
                    break;
                case 4:
                    KindStr = "回火";
                    break;
                case 5:
                    KindStr = "其他";
                    break;
                default:
                    break;
            }
            DataSet ds1 = new ConnectDB().DSUC3ListBox(KindStr);
            // Clearing before the loop keeps items from an earlier search out of the new result;
            // with no rows the list ends up empty.
            ListBox1.Items.Clear();
            for (int i = 0; i < ds1.Tables[0].Rows.Count; i++)
            {
                ListBox1.Items.Add(ds1.Tables[0].Rows[i]["WZname"].ToString());
            }
            return ListBox1;
        }
        /// <summary>
        /// Same refill as the kind overload, but the rows come from DSUC3ListBoxSearch with the raw
        /// search text.
        /// </summary>
        public ListBox LB(ListBox ListBox1, string StrBTChoose)    //搜索按搜索名重新显示LisBox包含项
        {
      
            DataSet ds1 = new ConnectDB().DSUC3ListBoxSearch(StrBTChoose);
            ListBox1.Items.Clear();
            for (int i = 0; i < ds1.Tables[0].Rows.Count; i++)
            {
                ListBox1.Items.Add(ds1.Tables[0].Rows[i]["WZname"].ToString());
            }
            return ListBox1;
        }

        /// <summary>
        /// Reads zuozhe from the first row returned for the title. If no row comes back, Rows[0]
        /// throws IndexOutOfRangeException, so the title should come from the list just filled.
        /// </summary>
        public string Label2Str(string TitleStr)    //按标题更新左侧作者标签
        {
            DataSet ds = new ConnectDB().DSUC2ListBox(TitleStr);
            string LB2Str = ds.Tables[0].Rows[0]["zuozhe"].ToString();
            return LB2Str;
        }
        public string Label4Str(string TitleStr)        //按标题更新左侧标题标签
        {

            DataSet ds = new ConnectDB().DSUC2ListBox(TitleStr);
            string LB4Str = ds.Tables[0].Rows[0]["WZname"].ToString();
            return LB4Str;
        }
        public string TBStr(string TitleStr)        //按标题更新左侧TextBox
        {

            DataSet ds = new ConnectDB().DSUC2ListBox(TitleStr);
            string TBstr = ds.Tables[0].Rows[0]["WZn"].ToString();
            return TBstr;
        }
        /// <summary>
        /// Builds the column name from PicNum: PicNum 3 reads Images3. A DBNull column gives ""
        /// from ToString, so an empty array is returned and the byte[] cast is skipped.
        /// </summary>
        public byte[] byteImages(string TitleStr, int PicNum)      //按标题返回图片(Byte[])
        {
            byte[] b = new byte[0];
            // Uses the two-argument DSUC2ListBox overload, unlike the text readers, and passes ""
            // as the second argument.
            DataSet ds = new ConnectDB().DSUC2ListBox(TitleStr, "");
            if (ds.Tables[0].Rows[0]["Images" + PicNum].ToString() != "")
            {
                b = (byte[])ds.Tables[0].Rows[0]["Images" + PicNum];
            }
            return b;
        }
        /// <summary>
        /// Gets its bytes through ShowListBox.byteImages rather than this class's own copy; both
        /// build the same column name from the same title and number.
        /// </summary>
        public PictureBox PB(PictureBox PB, string TitleStr, int Num)      //按标题重新显示图片(PictureBox)
        {
            MemoryStream mem = new MemoryStream(new ShowListBox().byteImages(TitleStr, Num));
            // An empty array gives a zero-length stream, so the box is hidden and FromStream is
            // never called with no data.
            if (mem.Length > 0)
            {
                // The stream is left open, which Image.FromStream needs for the life of the image;
                // true requests embedded colour management.
                PB.Image = System.Drawing.Image.FromStream(mem, true);
                PB.Visible = true;
            }
            else
            {
                PB.Visible = false;
            }
            return PB;
        }
    }
    /// <summary>
    /// Unfiltered display: LB lists every row from the parameterless DSUC2ListBox, and the readers
    /// take one field from the first row that matches a title.
    /// </summary>
    public class ShowListBox
    {
        public ListBox LB(ListBox ListBox1)    //重新显示LisBox包含项
        {
            DataSet ds1 = new ConnectDB().DSUC2ListBox();
            ListBox1.Items.Clear();
            for (int i = 0; i < ds1.Tables[0].Rows.Count; i++)
            {
                ListBox1.Items.Add(ds1.Tables[0].Rows[i]["WZname"].ToString());
            }
            return ListBox1;
        }
   
        public string Label2Str(string TitleStr)    //按标题更新左侧作者标签
        {
            DataSet ds = new ConnectDB().DSUC2ListBox(TitleStr);
            string LB2Str = ds.Tables[0].Rows[0]["zuozhe"].ToString();
            return LB2Str;
        }

        /// <summary>
        /// Reads the times column as text through ToString, so its format depends on the column's
        /// type and the current culture.
        /// </summary>
        public string Label9Str(string TitleStr)    //按标题更新左侧时间标签
        {
            DataSet ds = new ConnectDB().DSUC2ListBox(TitleStr);
            string LB9Str = ds.Tables[0].Rows[0]["times"].ToString();
            return LB9Str;
        }
        public string Label4Str(string TitleStr)        //按标题更新左侧标题标签
        {

            DataSet ds = new ConnectDB().DSUC2ListBox(TitleStr);
            string LB4Str = ds.Tables[0].Rows[0]["WZname"].ToString();
            return LB4Str;
        }
        public string TBStr(string TitleStr)        //按标题更新左侧TextBox
        {

            DataSet ds = new ConnectDB().DSUC2ListBox(TitleStr);
            string TBstr = ds.Tables[0].Rows[0]["WZn"].ToString();
            return TBstr;
        }
        public byte[] byteImages(string TitleStr, int PicNum)      //按标题返回图片(Byte[])
        {
            byte[] b = new byte[0];
            DataSet ds = new ConnectDB().DSUC2ListBox(TitleStr, "");
                if (ds.Tables[0].Rows[0]["Images" + PicNum].ToString() != "")
                {
                    b = (byte[])ds.Tables[0].Rows[0]["Images" + PicNum];
                }
            return b;
        }
        public PictureBox PB(PictureBox PB,string TitleStr, int Num)      //按标题重新显示图片(PictureBox)
        {
            MemoryStream mem = new MemoryStream(new ShowListBox().byteImages(TitleStr, Num));
            if (mem.Length > 0)
            {
                PB.Image = System.Drawing.Image.FromStream(mem, true);
                PB.Visible = true;
            }
            else
            {
                PB.Visible = false;
            }
            return PB;
        }
    }
    public class ShareButtonCS
    {
        public bool CKTitle(string TitleStr)
        {
            
            string sqlString = "Select * FROM dbo.wenzhang WHERE [WZname]=@TitleTXT";
            bool JudgeTitle = false;
            DataSet ds = new ConnectDB().DS1(sqlString, TitleStr);
            if (ds.Tables[0].Rows.Count == 0)
            {
                JudgeTitle = true;
            }
            else
            {
                JudgeTitle = false;
            }
            return JudgeTitle;
        }

        /// <summary>
        /// Each non-empty path, checked from 1 to 5, has its whole file read into a byte array and
        /// replaces sqlString with an INSERT naming Images1 up to that slot. So the last non-empty
        /// path decides the column list, and the else-if chain below chooses the DS overload by
        /// that same last path.
        /// </summary>
        public static void UpdateShare(string TitleStr, string ContentStr, string UID, string KindStr,string AddStr1,
            string AddStr2,string AddStr3,string AddStr4,string AddStr5)      //更新分享信息
        {
            byte[] b1 = new byte[0];

            byte[] b2 = new byte[0];
            byte[] b3 = new byte[0];
            byte[] b4 = new byte[0];
            byte[] b5 = new byte[0];
            // Base statement with no image columns; it stays only when all five paths are empty.
            string sqlString = "INSERT INTO dbo.wenzhang (WZname,WZn,zuozhe,leixing) values (@Title,@Content,@Maker,@Kind)";
            if (AddStr1 != "")
            {
                // The file is opened read-only with FileShare.ReadWrite, so a file that another
                // process holds open for writing can still be read.
                FileStream fs1 = new FileStream(AddStr1, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                b1 = new byte[fs1.Length];
                fs1.Read(b1, 0, (int)fs1.Length);
                sqlString = "INSERT INTO dbo.wenzhang (WZname,WZn,zuozhe,leixing,Images1) values (@Title,@Content,@Maker,@Kind,@Image1)";
            }

            if (AddStr2 != "")
            {
                FileStream fs2 = new FileStream(AddStr2, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                b2 = new byte[fs2.Length];
                fs2.Read(b2, 0, (int)fs2.Length);
                sqlString = "INSERT INTO dbo.wenzhang (WZname,WZn,zuozhe,leixing,Images1,Images2) values (@Title,@Content,@Maker,@Kind,@Image1,@Image2)";
            }
            if (AddStr3 != "")
            {
                FileStream fs3 = new FileStream(AddStr3, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                b3 = new byte[fs3.Length];
                fs3.Read(b3, 0, (int)fs3.Length);
                sqlString = "INSERT INTO dbo.wenzhang (WZname,WZn,zuozhe,leixing,Images1,Images2,Images3) values (@Title,@Content,@Maker,@Kind,@Image1,@Image2,@Image3)";
            }
            if (AddStr4 != "")
            {
                FileStream fs4 = new FileStream(AddStr4, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                b4 = new byte[fs4.Length];
                fs4.Read(b4, 0, (int)fs4.Length);
                sqlString = "INSERT INTO dbo.wenzhang (WZname,WZn,zuozhe,leixing,Images1,Images2,Images3,Images4) values (@Title,@Content,@Maker,@Kind,@Image1,@Image2,@Image3,@Image4)";
            }
            if (AddStr5 != "")
            {
                FileStream fs5 = new FileStream(AddStr5, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                b5 = new byte[fs5.Length];
                fs5.Read(b5, 0, (int)fs5.Length);
                sqlString = "INSERT INTO dbo.wenzhang (WZname,WZn,zuozhe,leixing,Images1,Images2,Images3,Images4,Images5) values (@Title,@Content,@Maker,@Kind,@Image1,@Image2,@Image3,@Image4,@Image5)";
            }
            // Example: paths 1 and 3 set, 2, 4 and 5 empty. sqlString ends with Images1..Images3.
            // The first two tests fail and AddStr4+AddStr5 is "", so DS gets b1, b2, b3, with b2
            // still the zero-length array, which stores an empty blob in Images2.
            if (AddStr1 + AddStr2 + AddStr3 + AddStr4 + AddStr5 == "")
            {
                new ConnectDB().DS(sqlString, TitleStr, ContentStr, UID, KindStr);
            }
            else if (AddStr2 + AddStr3 + AddStr4 + AddStr5 == "")
            {
                new ConnectDB().DS(sqlString, TitleStr, ContentStr, UID, KindStr, b1);
            }
            else if (AddStr3 + AddStr4 + AddStr5 == "")
            {
                new ConnectDB().DS(sqlString, TitleStr, ContentStr, UID, KindStr, b1, b2);
            }
            else if (AddStr4 + AddStr5 == "")
            {
                new ConnectDB().DS(sqlString, TitleStr, ContentStr, UID, KindStr, b1, b2, b3);

            }
            else if (AddStr5 == "")
            {
                new ConnectDB().DS(sqlString, TitleStr, ContentStr, UID, KindStr, b1, b2, b3, b4);
            }
            else
            {
                new ConnectDB().DS(sqlString, TitleStr, ContentStr, UID, KindStr, b1, b2, b3, b4, b5);
            }
        }

    }
}
