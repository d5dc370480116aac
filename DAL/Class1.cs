/*
 * Builds a SqlConnection, not yet opened, from the connection string named wenzhang in the
 * application configuration.
 */
using System.Configuration;
using System.Data.SqlClient;

namespace wtlbs
{
    public class Class1
    {
        public SqlConnection Msqlcon()      //按App.config中的连接字符串生成数据库连接(未打开)
        {
            return new SqlConnection(ConfigurationManager.ConnectionStrings["wenzhang"].ConnectionString);
        }
    }
}
