using System.IO;
using LabelDesigner.DAL;

namespace LabelDesigner.Infrastructure
{
    /// <summary>
    /// The connections the library works through.
    /// </summary>
    public class GConn
    {
        /// <summary>
        /// The data layer over the local SQLite database; set by SetLocalConn.
        /// </summary>
        public static SqliteDal LocalDal;

        /// <summary>
        /// Opens the local database file, creates its tables when they are absent, and sets
        /// LocalDal.
        /// </summary>
        public static void SetLocalConn(string dbFile)
        {
            SqliteHelper sqlHelper = new SqliteHelper(dbFile);
            using (Stream stream = typeof(GConn).Assembly.GetManifestResourceStream("LabelDesigner.Infrastructure.LocalSchema.sql"))
            using (StreamReader reader = new StreamReader(stream))
            {
                sqlHelper.ExecuteSql(reader.ReadToEnd());
            }
            LocalDal = new SqliteDal(sqlHelper);
        }
    }
}
