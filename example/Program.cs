/*
 * Builds the ProcessRecord schema from the SQL file copied beside the executable, then drives one
 * record through ProcessRepository and prints what it stored. The record is started, given a VIN
 * and a remark, then stopped, and the id from StartProcess keys every later call.
 */
using Biz.Process.Repositories;
using Microsoft.Data.Sqlite;
using System;
using System.IO;

// Records one process in the SQLite file given as the first argument (process.db by default).
var connectionString = $"Data Source={(args.Length > 0 ? args[0] : "process.db")}";
using (var connection = new SqliteConnection(connectionString))
{
    connection.Open();
    var command = connection.CreateCommand();
    // The script is found through AppContext.BaseDirectory, so ProcessRecord.sql must be copied to
    // the build output. The table must exist before the repository first queries it.
    command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ProcessRecord.sql"));
    command.ExecuteNonQuery();
}

var repository = new ProcessRepository(new SolleRa.Sugar.Sugar(connectionString));
var id = await repository.StartProcess("拧紧", "装配", "A1");
await repository.UpdateProcessVin(id, "LSVNV2182E2100001");
// With append set, the text is added after any remark already stored; without it, the remark is
// replaced.
await repository.UpdateProcessRemark(id, "扭矩合格", append: true);
await repository.StopProcess(id);

// Looks the record up by the VIN written above, which is stored as its SerialNo.
foreach (var record in await repository.GetProcessBySerialNo("LSVNV2182E2100001"))
{
    Console.WriteLine($"{record.Id} {record.ProcessName} {record.TargetModelType} VIN {record.SerialNo} " +
        $"started {record.StartTime:u} ended {record.EndTime:u} remark {record.Remark}");
}
