using System;
using System.IO;
using LabelDesigner.Infrastructure;
using Xunit;

// GConn and LabelXUserContext.Current are static: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LabelDesigner.Tests
{
    /// <summary>
    /// Opens a fresh temporary database through GConn.SetLocalConn for each test, and puts rows in
    /// through a helper of its own.
    /// </summary>
    public abstract class LocalDbTest : IDisposable
    {
        private readonly string _dbFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
        protected readonly SqliteHelper Db;

        protected LocalDbTest()
        {
            GConn.SetLocalConn(_dbFile);
            Db = new SqliteHelper(_dbFile);
            LabelXUserContext.Current.HasSelfCode = false;
        }

        protected void AddItem(long tenantId, long id, string code, string name, string mnemonic = "", string firstWord = "", string selfCode = "")
        {
            Db.ExecuteSql("INSERT INTO Items(TenantId,Id,CategoryId,Code,Name,Mnemonic,FirstWord,SelfCode,SalePrice,VipPrice) VALUES({0},{1},1,{2},{3},{4},{5},{6},{7},{8})",
                tenantId, id, code, name, mnemonic, firstWord, selfCode, 9.9, 8.5);
        }

        public void Dispose()
        {
            File.Delete(_dbFile);
        }
    }
}
