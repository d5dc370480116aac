/*
 * Runs SQL Server statements for the data layer and hands each result back as a DataSet. Every
 * method takes a new connection from wtlbs.Class1().Msqlcon() and binds its inputs as named
 * parameters. It then opens the connection and fills a fresh DataSet through a SqlDataAdapter, and
 * finally disposes the command and closes and disposes the connection before returning. The DS1
 * and DS overloads run caller-supplied SQL with title, maker, kind, content and zero to five image
 * parameters. The DSUC methods carry fixed queries against wenzhang that list recent titles, fetch
 * one title's fields or images, filter by leixing, or search titles by substring. No state
 * survives a call, so the methods can be called in any order.
 */
using System;
using System.Data.SqlClient;
using System.Data;
namespace DAL
{
    /// <summary>
    /// Holds no fields; every method builds and releases its own connection, command and adapter.
    /// </summary>
    public class ConnectDB
    {
        public DataSet DS1(String Sqlstr, String TitleStr)
        {
            SqlConnection con = new wtlbs.Class1().Msqlcon();
            SqlCommand cmd = new SqlCommand(Sqlstr, con);
            // The declared size is the title's length, e.g. "Hello" gives a varchar of size 5; a
            // null TitleStr throws NullReferenceException here, before the connection is opened.
            cmd.Parameters.Add("@TitleTXT", SqlDbType.VarChar, TitleStr.Length);
            cmd.Parameters["@TitleTXT"].Value = TitleStr;
            // Because the connection is already open when Fill runs, Fill leaves it open, and the
            // Close below is what releases it.
            con.Open();

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet();
            // Fill adds one DataTable per result set that Sqlstr returns, named Table, Table1 and
            // so on.
            da.Fill(ds);
            cmd.Dispose();
            con.Close();
            con.Dispose();
            return ds;
        }

        public DataSet DS(String Sqlstr, String TitleStr, String ContentStr, String UID, String KindStr)
        {
            SqlConnection con = new wtlbs.Class1().Msqlcon();
            SqlCommand cmd = new SqlCommand(Sqlstr, con);
            // TitleStr, KindStr and ContentStr are each read for .Length, so a null in any of them
            // throws before the query runs.
            cmd.Parameters.Add("@Title", SqlDbType.VarChar, TitleStr.Length).Value =TitleStr;
            // @Maker is added without a size, so SqlParameter infers the size from UID's value at
            // execution.
            cmd.Parameters.Add("@Maker", SqlDbType.VarChar).Value = UID;
            cmd.Parameters.Add("@Kind", SqlDbType.VarChar, KindStr.Length).Value = KindStr;
            // Content is bound as the Text type with its size taken from the string length, e.g. a
            // 300-character body gives size 300.
            cmd.Parameters.Add("@Content", SqlDbType.Text, ContentStr.Length).Value = ContentStr;
            
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            con.Open();
            DataSet ds = new DataSet();
            // If Sqlstr only writes, such as a plain INSERT, no result set comes back and the
            // returned DataSet holds no tables.
            da.Fill(ds);
            da.Dispose();
            cmd.Dispose();
            con.Close();
            con.Dispose();
            return ds;
        }

        public DataSet DS(String Sqlstr, String TitleStr, String ContentStr, String UID, String KindStr, byte[] byteImage1)
        {
            SqlConnection con = new wtlbs.Class1().Msqlcon();
            SqlCommand cmd = new SqlCommand(Sqlstr, con);
              
            cmd.Parameters.Add("@Title", SqlDbType.VarChar, TitleStr.Length).Value = TitleStr;
            cmd.Parameters.Add("@Maker", SqlDbType.VarChar).Value = UID;
            cmd.Parameters.Add("@Kind", SqlDbType.VarChar, KindStr.Length).Value = KindStr;
            cmd.Parameters.Add("@Content", SqlDbType.Text, ContentStr.Length).Value = ContentStr;
            // Binary is sized to the array length, e.g. a 2048-byte image gives size 2048; a null
            // array throws NullReferenceException at .Length.
            cmd.Parameters.Add("@Image1", SqlDbType.Binary, byteImage1.Length).Value = byteImage1;

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            con.Open();
            DataSet ds = new DataSet();
            da.Fill(ds);
            da.Dispose();
            cmd.Dispose();
            con.Close();
            con.Dispose();
            return ds;
        }

        public DataSet DS(String Sqlstr, String TitleStr, String ContentStr, String UID, String KindStr, byte[] byteImage1, byte[] byteImage2)
        {
            SqlConnection con = new wtlbs.Class1().Msqlcon();
            SqlCommand cmd = new SqlCommand(Sqlstr, con);
            cmd.Parameters.Add("@Title", SqlDbType.VarChar, TitleStr.Length).Value = TitleStr;
            cmd.Parameters.Add("@Maker", SqlDbType.VarChar).Value = UID;
            cmd.Parameters.Add("@Kind", SqlDbType.VarChar, KindStr.Length).Value = KindStr;
            cmd.Parameters.Add("@Content", SqlDbType.Text, ContentStr.Length).Value = ContentStr;
            cmd.Parameters.Add("@Image1", SqlDbType.Binary, byteImage1.Length).Value = byteImage1;
            cmd.Parameters.Add("@Image2", SqlDbType.Binary, byteImage2.Length).Value = byteImage2;

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            con.Open();
            DataSet ds = new DataSet();
            da.Fill(ds);
            da.Dispose();
            cmd.Dispose();
            con.Close();
            con.Dispose();
            return ds;
        }

        public DataSet DS(String Sqlstr, String TitleStr, String ContentStr, String UID, String KindStr, byte[] byteImage1, byte[] byteImage2, byte[] byteImage3)
        {
            SqlConnection con = new wtlbs.Class1().Msqlcon();
            SqlCommand cmd = new SqlCommand(Sqlstr, con);
           
            cmd.Parameters.Add("@Title", SqlDbType.VarChar, TitleStr.Length).Value = TitleStr;
            cmd.Parameters.Add("@Maker", SqlDbType.VarChar).Value = UID;
            cmd.Parameters.Add("@Kind", SqlDbType.VarChar, KindStr.Length).Value = KindStr;
            cmd.Parameters.Add("@Content", SqlDbType.Text, ContentStr.Length).Value = ContentStr;
            cmd.Parameters.Add("@Image1", SqlDbType.Binary, byteImage1.Length).Value = byteImage1;
            cmd.Parameters.Add("@Image2", SqlDbType.Binary, byteImage2.Length).Value = byteImage2;
            cmd.Parameters.Add("@Image3", SqlDbType.Binary, byteImage3.Length).Value = byteImage3;

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            con.Open();
            DataSet ds = new DataSet();
            da.Fill(ds);
            da.Dispose();
            cmd.Dispose();
            con.Close();
            con.Dispose();
            return ds;
        }

        public DataSet DS(String Sqlstr, String TitleStr, String ContentStr, String UID, String KindStr, byte[] byteImage1, byte[] byteImage2, byte[] byteImage3, byte[] byteImage4)
        {
            SqlConnection con = new wtlbs.Class1().Msqlcon();
            SqlCommand cmd = new SqlCommand(Sqlstr, con);
           
            cmd.Parameters.Add("@Title", SqlDbType.VarChar, TitleStr.Length).Value = TitleStr;
            cmd.Parameters.Add("@Maker", SqlDbType.VarChar).Value = UID;
            cmd.Parameters.Add("@Kind", SqlDbType.VarChar, KindStr.Length).Value = KindStr;
            cmd.Parameters.Add("@Content", SqlDbType.Text, ContentStr.Length).Value = ContentStr;
            cmd.Parameters.Add("@Image1", SqlDbType.Binary, byteImage1.Length).Value = byteImage1;
            cmd.Parameters.Add("@Image2", SqlDbType.Binary, byteImage2.Length).Value = byteImage2;
            cmd.Parameters.Add("@Image3", SqlDbType.Binary, byteImage3.Length).Value = byteImage3;
            cmd.Parameters.Add("@Image4", SqlDbType.Binary, byteImage4.Length).Value = byteImage4;

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            con.Open();

            DataSet ds = new DataSet();
            da.Fill(ds);
            da.Dispose();
            cmd.Dispose();
            con.Close();
            con.Dispose();
            return ds;

        }

        public DataSet DS(String Sqlstr, String TitleStr, String ContentStr, String UID, String KindStr, byte[] byteImage1, byte[] byteImage2, byte[] byteImage3, byte[] byteImage4, byte[] byteImage5)
        {
            SqlConnection con = new wtlbs.Class1().Msqlcon();
            SqlCommand cmd = new SqlCommand(Sqlstr, con);
            
            cmd.Parameters.Add("@Title", SqlDbType.VarChar, TitleStr.Length).Value = TitleStr;
            cmd.Parameters.Add("@Maker", SqlDbType.VarChar).Value = UID;
            cmd.Parameters.Add("@Kind", SqlDbType.VarChar, KindStr.Length).Value = KindStr;
            cmd.Parameters.Add("@Content", SqlDbType.Text, ContentStr.Length).Value = ContentStr;
            cmd.Parameters.Add("@Image1", SqlDbType.Binary, byteImage1.Length).Value = byteImage1;
            cmd.Parameters.Add("@Image2", SqlDbType.Binary, byteImage2.Length).Value = byteImage2;
            cmd.Parameters.Add("@Image3", SqlDbType.Binary, byteImage3.Length).Value = byteImage3;
            cmd.Parameters.Add("@Image4", SqlDbType.Binary, byteImage4.Length).Value = byteImage4;
            cmd.Parameters.Add("@Image5", SqlDbType.Binary, byteImage5.Length).Value = byteImage5;

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            con.Open();

            DataSet ds = new DataSet();
            da.Fill(ds);
            da.Dispose();
            cmd.Dispose();
            con.Close();
            con.Dispose();
            return ds;
        }

        public DataSet DSUC2ListBox()
        {
            // Takes at most 27 WZname values, highest ID first, so the result has one table with a
            // single column, or zero rows when wenzhang is empty.
            String Sqlstring = "select top 27 WZname from dbo.wenzhang order by ID desc";
            SqlConnection con = new wtlbs.Class1().Msqlcon();
            SqlCommand cmd = new SqlCommand(Sqlstring, con);
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            con.Open();
            DataSet ds = new DataSet();
            da.Fill(ds);
            da.Dispose();
            cmd.Dispose();
            con.Close();
            con.Dispose();

            return ds;

        }

        /// <summary>
        /// Looks up a title by exact WZname match; if several rows share the title, all are
        /// returned, and none match yields an empty table.
        /// </summary>
        public DataSet DSUC2ListBox(String SelectedStr)
        {
            String Sqlstring = "select WZname,WZn,zuozhe,times from dbo.wenzhang where WZname=@Title1";
            SqlConnection con = new wtlbs.Class1().Msqlcon();
            SqlCommand cmd = new SqlCommand(Sqlstring, con);
            // SelectedStr.Length sets the parameter size, so a null selection throws here.
            cmd.Parameters.Add("@Title1", SqlDbType.VarChar, SelectedStr.Length).Value = SelectedStr;

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            con.Open();
          
            DataSet ds = new DataSet();
            da.Fill(ds);
            da.Dispose();
            cmd.Dispose();
            con.Close();
            con.Dispose();

            return ds;

        }

        /// <summary>
        /// Returns the five image columns of every row whose WZname equals SelectedStr.
        /// </summary>
        public DataSet DSUC2ListBox(String SelectedStr, String ImageStr)
        {
            String Sqlstring = "select Images1,Images2,Images3,Images4,Images5 from dbo.wenzhang where WZname=@Title1";
            SqlConnection con = new wtlbs.Class1().Msqlcon();
            SqlCommand cmd = new SqlCommand(Sqlstring, con);
            // The size comes from SelectedStr.Length, so a null SelectedStr throws before the
            // query runs.
            cmd.Parameters.Add("@Title1", SqlDbType.VarChar, SelectedStr.Length).Value = SelectedStr;

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            con.Open();

            DataSet ds = new DataSet();
            da.Fill(ds);
            da.Dispose();
            cmd.Dispose();
            con.Close();
            con.Dispose();

            return ds;

        }

        public DataSet DSUC3ListBox(String KindStr)
        {
            // Returns every column of the rows whose leixing equals the given kind, newest ID
            // first.
            String Sqlstring = "select * from wenzhang where leixing=@Kind order by ID desc";

            
            SqlConnection con = new wtlbs.Class1().Msqlcon();
            SqlCommand cmd = new SqlCommand(Sqlstring, con);
            // A null KindStr is replaced by an empty string so the parameter always carries a
            // value; the query then matches only rows whose leixing equals that empty value.
            cmd.Parameters.Add("@Kind", SqlDbType.VarChar).Value = KindStr ?? String.Empty;
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            con.Open();           
            DataSet ds = new DataSet();
            da.Fill(ds);
            da.Dispose();
            cmd.Dispose();
            con.Close();
            con.Dispose();

            return ds;

        }

        public DataSet DSUC3ListBoxSearch(String SearchStr)
        {
            // The pattern is built inside SQL, so "net" becomes '%net%' and matches any title
            // containing it; % or _ typed by the user still act as wildcards.
            string Sqlstring = "select * from wenzhang where WZname like '%' + @Search + '%' order by ID desc";

            SqlConnection con = new wtlbs.Class1().Msqlcon();
            SqlCommand cmd = new SqlCommand(Sqlstring, con);
            // A null or empty search gives the pattern '%%', which returns every row with a
            // non-null WZname, newest first.
            cmd.Parameters.Add("@Search", SqlDbType.VarChar).Value = SearchStr ?? String.Empty;
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            con.Open();
            DataSet ds = new DataSet();
            da.Fill(ds);
            da.Dispose();
            cmd.Dispose();
            con.Close();
            con.Dispose();

            return ds;

        }

    }
}
